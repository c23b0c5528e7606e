/*
 * Starts the Xamarin.Forms app. The constructor sets a navigation bar style and shows a loading
 * page, then runs an asynchronous initialisation that opens the local SQLite store, creates the
 * REST, cache and view-model clients, and syncs content. The kind of sync depends on the stored
 * client config. A first launch retries until the API connects. A config last cleaned up before
 * the most recent new year gets a cleanup and a full sync. Otherwise an incremental sync runs.
 * Initialisation then picks the competition, subscribes to FCM topics, starts background work and
 * swaps in the main page on the UI thread, which notification handling waits for.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using TelviLix.Models;
using TelviLix.Framework;
using TelviLix.Views;
using TelviLix.ViewModels;
using Xamarin.Essentials;
using TelviLix.Injections;
using TelviLix.Utils;

namespace TelviLix
{
    public class App : Application
    {
        #region Props
        SQLiteClient database;
        RestClient restClient;
        CacheClient cacheClient;
        ViewModelManager viewModelManager;
        /// <summary>
        /// Stays null until Init finishes building the main page, so OpenResourceFromNotif polls it
        /// before navigating.
        /// </summary>
        MainPage MainPageInstance; // Not the app's MainPage, this is a reference to page in the window

        /// <summary>
        /// These return null until Init assigns the fields, so code running during loading, such as
        /// OnResume, must check for null.
        /// </summary>
        public SQLiteClient Database { get { return database; } }
        public RestClient RestClient { get { return restClient; } }
        public CacheClient CacheClient { get { return cacheClient; } }
        public ViewModelManager ViewModelManager { get { return viewModelManager; } }

        /// <summary>
        /// Guid.Empty when no competition could be found or auto-selected.
        /// </summary>
        public Guid SelectedCompetitionID { get; set; }

        public static App Instance { get { return (App)Application.Current; } }
        #endregion

        #region Constructor
        public App ()
        {
            VersionTracking.Track();

            // App styles
            var navBarStyle = new Style(typeof(NavigationPage))
            {
                Setters = {
                    new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = SeriesGlobals.PrimaryColor },
                    new Setter { Property = NavigationPage.BarTextColorProperty, Value = Xamarin.Forms.Color.White }
                }
            };

            Resources = new ResourceDictionary();
            Resources.Add(navBarStyle);
            MainPage = new LoadingPage(); // Loading page shown while "init..." continues 

            // A failed start-up is thrown again on the main thread, where the platform reports it.
            Init().ContinueWith(t => Device.BeginInvokeOnMainThread(() => t.GetAwaiter().GetResult()), TaskContinuationOptions.OnlyOnFaulted);
        }
        #endregion

        #region Methods
        async Task Init()
        {
            database = new SQLiteClient();
            // A database init failure is logged and reported to analytics but not rethrown, so
            // start-up carries on with the same client.
            try { await database.Init(); }
            catch (Exception e) {
                Debug.WriteLine(e);
                FIRInstance.Get().LogAnalyticsEvent("ERR_DatabaseInit", new Dictionary<string, object> { ["Exception"] = e.ToString() });
            }
            restClient = new RestClient();
            cacheClient = new CacheClient();
            viewModelManager = new ViewModelManager();
            ClientConfig config = await ClientConfig.GetAsync();

            // Sync all rest endpoints
            if (config.IsInit() == false)
            {
                (MainPage as LoadingPage).SetMessage("Loading Content...");
                // Each failed attempt shows an alert and waits for the user to press "Try Again",
                // so the user paces these retries. Every failure is logged before the next
                // attempt.
                while (await AttemptFirstSync(config) == false)
                    FIRInstance.Get().LogAnalyticsEvent("AppInit_Failed", new Dictionary<string, object> { ["AppInstanceID"] = config.Uuid });
            }
            else if (config.LastCleanupAt < SeriesGlobals.GetMostRecentNewYear())
            {
                (MainPage as LoadingPage).SetMessage("Removing Old Resources...");
                await database.AnnualCleanup();
                // Recording the cleanup time keeps this branch to once per year, because later
                // launches compare against the same new-year boundary.
                config.LastCleanupAt = DateTime.Now;
                await Database.Upsert(config, true, true);

                (MainPage as LoadingPage).SetMessage("Loading Content...");
                await restClient.SyncAll(true, true); // Sync ALL if we are doing annual cleanup
            }
            else
            {
                (MainPage as LoadingPage).SetMessage("Loading Content...");
                await restClient.SyncAll(false, false);
            }

            // Runs after the sync above, on the first launch of each installed version, so stored
            // data can be cleared for schema changes.
            if (VersionTracking.IsFirstLaunchForCurrentVersion)
            {
                await Database.ClearDataForSchemaChanges();

                // The following lines sync the menu items. Do this again here to ensure menu items sync schema migrations
                await RestClient.GetEndpoint(Models.MenuItem.MenuItemRestEndpoint, true);
            }

            await SetSelectedCompetition();
            // Relies on SetSelectedCompetition having just set SelectedCompetitionID.
            string topic = FcmTopicBuilder.CompetitionNewsItems(SeriesGlobals.SeriesGroupName, SelectedCompetitionID.ToString(), 0);
            DependencyService.Get<IFirebase>().SetSubscriptionToFcmTopic(topic, true);
            topic = FcmTopicBuilder.SeriesNewsItems(SeriesGlobals.SeriesGroupName);
            DependencyService.Get<IFirebase>().SetSubscriptionToFcmTopic(topic, true);

            // Start heartbeat
            restClient.StartHeartbeat();

            // Start cacheClient process queue
            cacheClient.ProcessQueue();

            // Build main page
            Device.BeginInvokeOnMainThread(() => {
                // Assigned on the main thread together with MainPage; this assignment is what
                // releases any waiting OpenResourceFromNotif call.
                MainPageInstance = new MainPage();
                MainPage = MainPageInstance;
            });

            FIRInstance.Get().LogAnalyticsEvent("AppInit", null);
        }

        public async Task SetSelectedCompetition()
        {
            Competition comp = await Competition.GetSelectedAsync();
            // Auto-selects when nothing is stored or when the stored competition's end date has
            // already passed.
            if (comp == null || comp.EndDate < DateTime.Now)
            {
                comp = await Competition.AutoSelectCompetition();
            }
            SelectedCompetitionID = comp == null ? Guid.Empty : comp.CompetitionID;
        }

        private async Task<bool> AttemptFirstSync(ClientConfig config)
        {
            FIRInstance.Get().SetAnalyticsUserProperty("AppInstanceID", config.Uuid);
            // The returned message is only shown in the alert. Success is judged by the connection
            // flag below.
            string errorMessage = await restClient.SyncAll(true, true);

            // Since this is the first launch, lets mark all feed items as read before we begin interactions with the user
            await database.MarkAllRead();

            // Connectivity is read from the client's flag after the sync, not from the sync's
            // return value.
            if (restClient.FenvavelApiConnected == false)
            {
                await MainPage.DisplayAlert(
                    "Connection Error",
                    errorMessage + "\n\nWe could not establish a connection to our servers. For the first app launch you MUST have an internet connection to download initial competition information. Please check your connection and try again.",
                    "Try Again");
                return false;
            }
            else
            {
                // The config is read again from storage so that the user GUID sent to analytics
                // reflects what the sync stored.
                config = await ClientConfig.GetAsync();
                FIRInstance.Get().SetAnalyticsUserProperty("AppUserGuid", config.AppUserGuid);
                return true;
            }
        }

        /// <summary>
        /// An async void method whose callers cannot await it. It waits in 100 ms steps for the
        /// main page to exist. For example, "CarActivity" with "12" pushes TeamDetails(12). Unknown
        /// types, or car ids that are not integers, push nothing.
        /// </summary>
        public async void OpenResourceFromNotif(string resourceType, string resourceId)
        {
            while (MainPageInstance == null) await Task.Delay(100);

            Page page = null;
            switch (resourceType)
            {
                case "NewsItem":
                    page = new NewsItemDetails(resourceId);
                    break;
                case "CompetitionTeam":
                case "CarActivity":
                    int carNum;
                    if(int.TryParse(resourceId, out carNum)) page = new TeamDetails(carNum);
                    break;
            }

            if (page != null)
            {
                // The cast assumes the main page's Detail is a NavigationPage.
                NavigationPage navPage = (NavigationPage)MainPageInstance.Detail;
                await navPage.PushAsync(page);
            }
        }
        #endregion

        #region EventRunners
        protected override void OnResume()
        {
            base.OnResume();
            // The sync is fire-and-forget on a background thread. It is skipped if Init has not
            // yet created the client.
            if (RestClient != null) Task.Run(() => RestClient.SyncAll(false, false));
        }
        #endregion
    }

    public static class BuildEnv
    {
        /// <summary>
        /// Resolved through DependencyService on every read.
        /// </summary>
        public static bool IsDev { get { return DependencyService.Get<IBuildEnv>().IsDev(); } }
    }

    public static class FIRInstance
    {
        /// <summary>
        /// Returns the platform's registered IFirebase implementation each time it is called.
        /// </summary>
        public static IFirebase Get() { return DependencyService.Get<IFirebase>(); }
    }
}
