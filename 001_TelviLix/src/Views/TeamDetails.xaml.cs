/*
 * Shows a team profile as a list page, built from a CompetitionTeam passed in or looked up by id
 * or car number. Lookups run off the main thread behind a loading label, fall back to the network
 * when the local store lacks the team, then return to the main thread to restore the list and bind
 * it. The view model is refreshed and registered with the view-model manager under the team's Uuid
 * while the page is visible, and each successful attach logs a Team_View analytics event. When a
 * scoring route is configured, a toolbar button toggles the favorite after the user confirms.
 */
using TelviLix.Converters;
using TelviLix.Models;
using TelviLix.Utils;
using TelviLix.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamDetails : FenvavelContentPage
    {
        /// <summary>
        /// Stays null until InitWithTeam receives a non-null team; AttachViewModel returns early
        /// while it is null.
        /// </summary>
        TeamDetailsViewModel teamDetailsViewModel;

        public TeamDetails()
        {
            InitializeComponent();
            Title = "Team Profile";
        }

        public TeamDetails(string teamId) : this()
        {
            // The placeholder replaces the list until the fetch puts listView back as Content.
            this.Content = UIHelper.PlaceholderLabel("Loading...");
            Task.Run(() => FetchTeamWithId(teamId));
        }

        public TeamDetails(int carNum) : this()
        {
            this.Content = UIHelper.PlaceholderLabel("Loading...");

            Task.Run(() => FetchTeamWithCarNum(carNum));
        }

        /// <summary>
        /// Binds synchronously, so the team is in place before the page appears.
        /// </summary>
        public TeamDetails(CompetitionTeam team) : this()
        {
            InitWithTeam(team);
        }

        private void InitWithTeam(CompetitionTeam team)
        {
            // A lookup that still found nothing arrives here as null and leaves this message as
            // the page content.
            if (team == null)
            {
                this.Content = UIHelper.PlaceholderLabel("Error loading team. Back out and try to open this page again.");
                return;
            }

            teamDetailsViewModel = new TeamDetailsViewModel(team);
            this.BindingContext = teamDetailsViewModel;

            listView.ItemTemplate = new TeamDetailsDataTemplateSelector();
            listView.BindingContext = teamDetailsViewModel;
            listView.SetBinding(ListView.ItemsSourceProperty, "Items");
            listView.ItemTapped += ItemTapped;
            listView.IsPullToRefreshEnabled = true;
            // Pull-to-refresh runs a full sync and then stops the refresh indicator.
            listView.Refreshing += async (sender, e) =>
            {
                await App.Instance.RestClient.SyncAll(false);
                listView.EndRefresh();
            };

            // The Favorite button appears only when a scoring route is set; its icon follows
            // Team.Favorite through the converter.
            if (SeriesGlobals.ScoringAPIRoute != "")
            {
                var favToolbarItem = new ToolbarItem("Favorite", null, this.OnFavToggled);
                favToolbarItem.SetBinding(ToolbarItem.IconProperty, "Team.Favorite", converter: new FavIconConverter(false));
                this.ToolbarItems.Add(favToolbarItem);
            }

            // Runs off the main thread; OnAppearing attaches a page that is not showing yet.
            if (Visible) Task.Run(AttachViewModel);
        }

        async Task FetchTeamWithCarNum(int carNum)
        {
            var team = await CompetitionTeam.GetByCarNumAsync(carNum);
            if (team == null)
            {
                // A car number not found locally triggers a full sync and one retry; a second miss
                // passes null to InitWithTeam.
                await App.Instance.RestClient.SyncAll(false);
                team = await CompetitionTeam.GetByCarNumAsync(carNum);
            }

            // Content and bindings are set on the main thread because this method runs under
            // Task.Run.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.Content = listView;
                InitWithTeam(team);
            });
        }

        async Task FetchTeamWithId(string teamId)
        {
            var team = await CompetitionTeam.GetAsync(teamId);
            if (team == null)
            {
                // An id not found locally fetches only that team's endpoint, then reads the store
                // once more.
                await App.Instance.RestClient.GetEndpoint(CompetitionTeam.RestEndpoint(teamId), true);
                team = await CompetitionTeam.GetAsync(teamId);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                this.Content = listView;
                InitWithTeam(team);
            });
        }

        /// <summary>
        /// Clearing the selection stops a tapped row from staying selected.
        /// </summary>
        private void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private async void OnFavToggled()
        {
            var team = teamDetailsViewModel.Team;
            // The favorite is set to the opposite of its current value, and only if the user
            // confirms.
            if (await UIHelper.ConfirmToggleTeamFavorite(team.SchoolName, team.Favorite, this))
                await team.SetFavorite(!team.Favorite);
        }

        /// <summary>
        /// Refreshes first, then registers and logs only if the refreshed view model has a team.
        /// </summary>
        private async Task AttachViewModel()
        {
            if (teamDetailsViewModel == null)
                return;

            await teamDetailsViewModel.Refresh();

            if (teamDetailsViewModel.Team != null)
            {
                App.Instance.ViewModelManager.AddViewModel(teamDetailsViewModel.Team.Uuid, teamDetailsViewModel);
                FIRInstance.Get().LogAnalyticsEvent("Team_View", new Dictionary<string, object>
                {
                    { "TeamID", teamDetailsViewModel.Team.Uuid },
                    { "CarNum", teamDetailsViewModel.Team.CarNum },
                    { "SchoolName", teamDetailsViewModel.Team.SchoolName }
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Task.Run(AttachViewModel);
            FIRInstance.Get().SetCurrentScreen("TeamDetails", "TeamDetails");
        }

        /// <summary>
        /// Unregisters under the same Uuid used for registration, skipping this when there is no
        /// team.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (teamDetailsViewModel?.Team != null)
            {
                App.Instance.ViewModelManager.RemoveViewModel(teamDetailsViewModel.Team.Uuid, teamDetailsViewModel);
            }

        }
    }
}
