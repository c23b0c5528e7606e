using System;
using System.Threading.Tasks;
using TelviLix.ViewModels;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.Views
{
    public partial class CompetitionTeamList : FenvavelContentPage
    {
        CompetitionTeamViewModel CompetitionTeamVM;

        /// <summary>
        /// The VM is different between pages because 2 teamlists may exist on the tab bar at once.
        /// </summary>
        static readonly string ViewModelKey = typeof(CompetitionTeam).Name;
		public CompetitionTeamList ()
		{
			InitializeComponent ();

            CompetitionTeamVM = new CompetitionTeamViewModel();

            // Populate a data source
            // Populate the picker control with data from our data series
            foreach (var sortMethod in Enum.GetNames(typeof(CompetitionTeamViewModel.SortingMethod)))
            {
                sortingPicker.Items.Add(System.Text.RegularExpressions.Regex.Replace(sortMethod, @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1"));
            }

            // Set the default selected item to the first item in our data set
            sortingPicker.SelectedIndex = 0;
            sortingPicker.SelectedIndexChanged += SortingPicker_SelectedIndexChanged;

            competitionTeamOutputList.BindingContext = CompetitionTeamVM;
            competitionTeamOutputList.SetBinding(ListView.ItemsSourceProperty, "CompetitionTeams");
            competitionTeamOutputList.ItemTapped += CompetitionTeamOutputList_ItemTapped;

            // PTR
            competitionTeamOutputList.IsPullToRefreshEnabled = true;
            competitionTeamOutputList.Refreshing += async (sender, e) =>
            {
                await App.Instance.RestClient.SyncAll(false, false);
                competitionTeamOutputList.EndRefresh();
            };
        }

        private async void CompetitionTeamOutputList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Navigation.PushAsync(new TeamDetails((CompetitionTeam)e.Item));
        }

        private void SortingPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Gets the string of the selected item and removes spaces to make it compatible with the enum
            string selector = sortingPicker.Items[sortingPicker.SelectedIndex].Replace(" ", "");

            // Parse the string to get the corresponding SortingMethod
            CompetitionTeamViewModel.SortingMethod selectedMethod;
            Enum.TryParse(selector, out selectedMethod);

            // Perform the sort with the selected SortingMethod
            CompetitionTeamVM.SortTeams(selectedMethod);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Instance.ViewModelManager.AddViewModel(ViewModelKey, CompetitionTeamVM);
            Task.Run(() => CompetitionTeamVM.Refresh());
            FIRInstance.Get().SetCurrentScreen("Teams", nameof(CompetitionTeamList)); // Not localized intentionally for now.
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Instance.ViewModelManager.RemoveViewModel(ViewModelKey, CompetitionTeamVM);
        }

    }
}
