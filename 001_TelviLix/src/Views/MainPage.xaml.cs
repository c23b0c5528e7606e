/*
 * Builds the app shell: a side menu and a detail navigation stack rooted at the news feed. A tap
 * clears the list selection, dispatches on the item's ResourceType to pop to root, replace the
 * shown page, open a modal, open an external link or mark everything read, then closes the menu
 * and logs an analytics event. PushOrReplacePage leaves the root plus one page after menu
 * navigation.
 */
using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.ViewModels;
using Xamarin.Forms;

namespace TelviLix.Views
{
    public class MainPage : Xamarin.Forms.MasterDetailPage
    {
        private NavigationPage DetailNavigationPage;
        public MainPage()
        {
            this.Title = SeriesGlobals.SeriesGroupName;

            // HomeNavigationPage hides the logo once anything is pushed above the news feed.
            this.DetailNavigationPage = new HomeNavigationPage(new NewsFeed());
            this.Detail = this.DetailNavigationPage;

            MenuList ml = new MenuList();
            ml.GetListView().ItemTapped += MenuItem_ItemTapped;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Use Burger menu on iOS platform only.
                ml.Icon = (FileImageSource)ImageSource.FromFile("hamburger_menu.png");
            }
            this.Master = ml;
        }
        // works with ItemTapped on the ListView.
        private void MenuItem_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // set selection to unselected.
            ((ListView)sender).SelectedItem = null;

            Models.MenuItem mi = (e.Item as Models.MenuItem);
            if (mi == null) return;
            string rType = mi.ResourceType;
            // A missing ResourceID is replaced so the ToString calls below never run on null.
            var rID = mi.ResourceID ?? System.Guid.Empty;
            switch (rType)
            {
                case "NewsFeed":
                    this.DetailNavigationPage.PopToRootAsync();
                    break;
                case "Schedules":
                    this.PushOrReplacePage(new Schedules());
                    break;
                case "MapList":
                    this.PushOrReplacePage(new Maps());
                    break;
                case "PaddockLocations":
                    this.PushOrReplacePage(new PaddockList());
                    break;
                case "CompetitionTeams":
                    this.PushOrReplacePage(new CompetitionTeamList());
                    break;
                case "Feedback":
                    // Feedback opens modally in its own NavigationPage, so it leaves the detail
                    // stack untouched and gets its own bar.
                    this.DetailNavigationPage.Navigation.PushModalAsync(new NavigationPage(new Feedback()));
                    break;
                case "CarActivityFeed":
                    this.PushOrReplacePage(new CarActivityFeed());
                    break;
                case "InfoPage":
                    this.PushOrReplacePage(new InfoPageViewer(rID.ToString()));
                    break;
                case "URL":
                    if (mi.ExternalUrl != null)
                    {
                        // The Uri constructor needs an absolute address string; null is skipped
                        // above.
                        System.Uri uri = new System.Uri(mi.ExternalUrl);
                        Device.OpenUri(uri);
                    }
                    break;
                case "MarkAllAsRead":
                    App.Instance.Database.MarkAllRead();
                    break;
                default:
                    break;
            }
            // Closes the menu after every tap, including unmatched types.
            IsPresented = false;

            // Log Marker
            var parameters = new System.Collections.Generic.Dictionary<string, object>() { { "ResourceType", rType }, { "ResourceID", rID.ToString() }, { "ExternalUrl", mi.ExternalUrl } };
            // Logged for every non-null item, even types that did nothing.
            FIRInstance.Get().LogAnalyticsEvent("MenuItem_Click", parameters);
        }

        private async void PushOrReplacePage(Page page)
        {
            // Count above 1 means a page sits over the news feed; popping first without animation
            // makes the new page replace it, so Schedules then Maps leaves root plus Maps.
            if (this.DetailNavigationPage.Navigation.NavigationStack.Count > 1)
            {
                await this.DetailNavigationPage.Navigation.PopToRootAsync(false);
            }
            await this.DetailNavigationPage.Navigation.PushAsync(page);
        }
    }
}
