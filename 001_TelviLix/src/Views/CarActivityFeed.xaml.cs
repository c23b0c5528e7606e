/*
 * Shows car activity in a grouped list bound to a CarActivityFeedViewModel, and opens the team
 * details page when a tapped entry's car number maps to a competition team. Pull-to-refresh runs a
 * full REST sync, and the view model is registered with the app's ViewModelManager only while the
 * page is on screen.
 */
using System;
using TelviLix.ViewModels;
using TelviLix.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarActivityFeed : FenvavelContentPage
    {
        CarActivityFeedViewModel CarActivityVm;

        static readonly string ViewModelKey = typeof(CarActivity).Name;
		public CarActivityFeed()
		{
			InitializeComponent();

            CarActivityVm = new CarActivityFeedViewModel();
            carActivityOutputList.BindingContext = CarActivityVm;

            // Group listview
            carActivityOutputList.IsGroupingEnabled = true;
            // The binding path names the view model property that supplies the groups, so renaming
            // that property silently empties the list.
            carActivityOutputList.SetBinding(ListView.ItemsSourceProperty, "CarActivityGroupings");
            carActivityOutputList.ItemTapped += CarActivityOutputList_ItemTapped;

            // PTR
            carActivityOutputList.IsPullToRefreshEnabled = true;
            // EndRefresh is called only after the sync completes, which is what hides the list's
            // refresh spinner.
            carActivityOutputList.Refreshing += async (sender, e) =>
            {
                await App.Instance.RestClient.SyncAll(false, false);
                carActivityOutputList.EndRefresh();
            };
        }

        /// <summary>
        /// The selection is cleared first so the row does not stay highlighted; when no team
        /// matches the car number, nothing happens.
        /// </summary>
        private async void CarActivityOutputList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            if (e.Item is CarActivity carActivity)
            {
                var compTeam = await CompetitionTeam.GetByCarNumAsync(carActivity.CarNum);
                if (compTeam != null)
                    await Navigation.PushAsync(new TeamDetails(compTeam));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing removes the view model under this same key, so it is registered only
            // while the page is on screen.
            App.Instance.ViewModelManager.AddViewModel(ViewModelKey, CarActivityVm);
            FIRInstance.Get().SetCurrentScreen("Car Activity Feed", nameof(CarActivityFeed)); // Not localized intentionally for now.
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Instance.ViewModelManager.RemoveViewModel(ViewModelKey, CarActivityVm);
        }

    }
}
