/*
 * Covers start-up and keeping the app in step with the fake server. This spans first registration
 * and full sync, waiting while the server is down, an unreadable store, incremental syncs keyed on
 * the last sync time, the cleanup after the series new year, menu refetch on a new version, and
 * periodic and resume syncs. Restarts keep the stored data, so they stand in for later launches.
 * Results are judged from the store, the server's records and the logged request lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Models;
using TelviLix.Utils;
using TelviLix.Views;
using Xamarin.Forms;
using Xunit;
using static TelviLix.Tests.TestData;

namespace TelviLix.Tests
{
    /// <summary>
    /// J1, J2, J22: starting the app and keeping it in step with the server.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public async Task J1_FirstStartRegistersSyncsSelectsAndShowsTheNewsFeed()
        {
            // Not waiting for the main page lets the test capture the loading page before it is
            // replaced.
            var h = await Harness.Start(waitForMain: false);
            var loading = (LoadingPage)h.App.MainPage;
            await h.WaitFor(() => h.App.MainPage is MainPage);

            Assert.Equal(SeriesGlobals.SeriesLoadingScreen, loading.FindByName<Label>("logo").Text);
            Assert.Equal("Loading Content...", loading.FindByName<Label>("status").Text);
            var config = await ClientConfig.GetAsync();
            // One registration is sent, carrying the device's Uuid, and the returned user id and
            // token are stored.
            Assert.Equal(config.Uuid, Assert.Single(h.Server.Registrations).AppInstanceID);
            Assert.False(string.IsNullOrEmpty(config.AppUserGuid) || string.IsNullOrEmpty(config.AuthToken));
            // All six posts are synced, and none counts as unread after a first start.
            Assert.Equal(6, (await NewsItem.GetAll()).Count);
            Assert.Empty(await NewsItem.GetAllUnread());
            Assert.Equal(Comp1, h.App.SelectedCompetitionID);
            Assert.Equal(Comp1, (await Competition.GetSelectedAsync()).CompetitionID);
            // The device subscribes to both the series topic and the selected competition's topic.
            Assert.Contains(FcmTopicBuilder.SeriesNewsItems(SeriesGlobals.SeriesGroupName), h.Host.Firebase.Topics);
            Assert.Contains(FcmTopicBuilder.CompetitionNewsItems(SeriesGlobals.SeriesGroupName, Comp1.ToString()), h.Host.Firebase.Topics);
            Assert.IsType<NewsFeed>(h.Detail.RootPage);
            await h.FilesCached();
        }

        [Fact]
        public async Task J1_ServerDownShowsConnectionErrorUntilItAnswers()
        {
            var h = await Harness.Start(serverUp: false, waitForMain: false);
            // While the server is down the app shows a connection error offering Try Again and
            // stays on the loading page.
            await h.WaitForLine("alert: Connection Error | Connection refused", 2);
            Assert.Contains(h.Lines, l => l.Contains("We could not establish a connection") && l.EndsWith("[Try Again] -> Try Again"));
            Assert.IsType<LoadingPage>(h.App.MainPage);

            // Once the server answers at the same address the app reaches the main page, still
            // with only one registration.
            h.Server.Start(h.Url);
            await h.WaitFor(() => h.App.MainPage is MainPage);
            Assert.Single(h.Server.Registrations);
        }

        [Fact]
        public async Task J1_AStoreThatCannotBeReadIsReportedInsteadOfLoadingForever()
        {
            var h = await Harness.Start();
            // A separate home folder holds a store file whose contents are not SQLite, and a
            // second host is started on it.
            var home = Directory.CreateTempSubdirectory("telvilix").FullName;
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            File.WriteAllText(Path.Combine(home, "Documents", "TelviLix.db3"), "not a database");
            await TelviLix.Host.Host.Start("FSAE", null, home, h.Lines.Enqueue);
            // The SQLite error must be reported from App.Init on the main thread, not left as a
            // loading screen. The restart in finally brings the harness back even if the wait
            // fails.
            try { await h.WaitFor(() => h.Lines.Any(l => l.StartsWith("main thread: SQLite.SQLiteException: file is not a database") && l.Contains("TelviLix.App.Init"))); }
            finally { await h.Restart(); }
        }

        [Fact]
        public async Task J2_LaterStartSyncsOnlyWhatChangedSinceTheLastSync()
        {
            var h = await Harness.Start();
            var lastSync = (await ClientConfig.GetAsync()).LastSyncAt;
            Post(h.Server.Data, Id(250), null, "While the app was closed", ServerNow);

            await h.Restart();
            // The later start asks only for changes since the stored last-sync time, sent in
            // round-trip ("o") format and URL-escaped.
            Assert.Contains(h.Lines, l => l.Contains("/Sync?since=" + Uri.EscapeDataString(lastSync.ToString("o"))));
            Assert.Single(h.Server.Registrations);
            Assert.NotNull(await NewsItem.GetAsync(Key(250)));
            // No cleanup runs because no series new year has passed since the last one.
            Assert.DoesNotContain("Removing Old Resources...", h.Lines);
        }

        [Fact]
        public async Task J2_StartAfterTheNewYearRemovesEarlierSeasonsAndSyncsEverything()
        {
            var h = await Harness.Start();
            var config = await ClientConfig.GetAsync();
            // Dating the last cleanup a day before the most recent new year makes the next start
            // run the cleanup.
            config.LastCleanupAt = SeriesGlobals.GetMostRecentNewYear().AddDays(-1);
            await h.App.Database.Upsert(config, false);
            var old = new Competition { CompetitionID = Id(3), OfficialTitle = "Last season", SeasonYear = Season - 1 };
            await h.App.Database.Upsert(old, false);
            await h.App.Database.Upsert(new NewsItem { NewsItemID = Id(260), CompetitionID = Id(3), StatusCode = "Published" }, false);
            // The schedule item belongs to the old competition only through its schedule, so
            // removal follows that link.
            await h.App.Database.Upsert(new ScheduleItem { ScheduleItemID = Id(261), ScheduleID = Id(262) }, false);
            await h.App.Database.Upsert(new Schedule { ScheduleID = Id(262), CompetitionID = Id(3) }, false);
            var syncs = h.Lines.Count(l => l.Contains("/Sync -> 200"));

            await h.Restart(waitForMain: false);
            var loading = (LoadingPage)h.App.MainPage;
            await h.WaitFor(() => h.App.MainPage is MainPage);
            Assert.Equal("Loading Content...", loading.FindByName<Label>("status").Text);
            // Data from the earlier season is removed, while the current competition remains.
            Assert.Null(await Competition.GetAsync(Id(3).ToString()));
            Assert.Null(await NewsItem.GetAsync(Key(260)));
            Assert.Null(await ScheduleItem.GetAsync(Key(261)));
            Assert.NotNull(await Competition.GetAsync(Comp1.ToString()));
            // Exactly one more full sync (no since parameter) ran after the cleanup.
            Assert.Equal(syncs + 1, h.Lines.Count(l => l.Contains("/Sync -> 200")));
            Assert.True((await ClientConfig.GetAsync()).LastCleanupAt > SeriesGlobals.GetMostRecentNewYear());
        }

        [Fact]
        public async Task J2_FirstLaunchOfANewVersionFetchesTheMenuAgain()
        {
            var h = await Harness.Start();
            await h.App.Database.Upsert(new Models.MenuItem { MenuItemID = Id(499), Title = "Stale", IsVisible = true }, false);
            // A normal restart keeps the locally added menu item.
            await h.Restart();
            Assert.NotNull(await Models.MenuItem.GetAsync(Key(499)));

            // Listing only an older version as seen makes the next start count as the first launch
            // of a new version.
            File.WriteAllText(Path.Combine(h.Home, "app", "Documents", "versions_seen.txt"), "0.9.0.0\n");
            var fetches = h.Lines.Count(l => l.Contains("/MenuItems -> 200"));
            await h.Restart();
            // The menu is fetched once more and replaces the local menu, so the stale item is gone
            // and twelve items remain.
            Assert.Null(await Models.MenuItem.GetAsync(Key(499)));
            Assert.Equal(fetches + 1, h.Lines.Count(l => l.Contains("/MenuItems -> 200")));
            Assert.Equal(12, (await h.App.Database.Connection.Table<Models.MenuItem>().ToListAsync()).Count);
        }

        [Fact]
        public async Task J22_HeartbeatAndResumeSyncAndRefreshTheOpenFeed()
        {
            // A one-second sync interval makes the heartbeat pick up new posts and refresh the
            // open feed without any user action.
            var h = await Harness.Start(edit: d => d.BackgroundSyncIntervalSeconds = 1);
            var feed = Harness.List(h.Detail.RootPage, "newsItemOutputList");
            Post(h.Server.Data, Id(250), null, "Heartbeat news", ServerNow.AddMinutes(-1));
            await h.WaitFor(() => Harness.Rows(feed).OfType<NewsItem>().Any(n => n.Title == "Heartbeat news"));

            h.Server.Data.BackgroundSyncIntervalSeconds = 600;
            // The new interval reaches the client through a sync and is stored as SyncRefreshSecs.
            await h.WaitFor(async () => (await ClientConfig.GetAsync()).SyncRefreshSecs == 600);
            // Waits out any tick already due under the one-second interval, so the next post can
            // arrive only through the resume.
            await Task.Delay(1500);
            Post(h.Server.Data, Id(251), null, "Resume news", ServerNow.AddMinutes(-1));
            await h.OnMain(() => h.App.SendResume());
            await h.WaitFor(() => Harness.Rows(feed).OfType<NewsItem>().Any(n => n.Title == "Resume news"));
        }
    }
}
