/*
 * Drives the competition pages end to end through the harness. Each test starts the app against
 * the in-process server and taps menu entries and rows on the main thread. It then checks what
 * lists, labels and view models show, or waits for lines the server and host print. Some tests
 * edit the server's data in place and then pull a list or call SyncAll so the app fetches the
 * change. Others write rows straight into the app's store to set up a state before a tap. Tests
 * never run in parallel, and each Harness.Start first waits for the previous test's downloads to
 * finish.
 */
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.Utils;
using TelviLix.ViewModels;
using TelviLix.Views;
using TelviLix.Views.CustomRenderers;
using Xamarin.Forms;
using Xunit;
using static TelviLix.Tests.TestData;

namespace TelviLix.Tests
{
    /// <summary>
    /// J8-J15, J20: the competition's pages.
    /// </summary>
    public class CompetitionTests
    {
        /// <summary>
        /// Asks the file helper for the local path of a cached file, so that expectations match the
        /// paths the app puts in viewer lines, image sources and HTML. The info page test passes
        /// null and uses the result as the folder prefix.
        /// </summary>
        static string AssetPath(string file) => DependencyService.Get<IFileHelper>().GetAssetPath(file);

        [Fact]
        public async Task J8_SchedulesListsPublishedSchedulesAndOpensThem()
        {
            var h = await Harness.Start();
            await h.TapMenu("Schedules");
            var page = await h.WaitForPage<Schedules>();
            var list = Harness.List(page, "schedulesOutputList");
            // The list fills after the page appears, so the row count is polled until both
            // published schedules are shown rather than read once.
            await h.WaitFor(() => Harness.Rows(list).Length == 2);
            Assert.Equal(new[] { "Event schedule", "Full schedule (PDF)" }, Harness.Rows(list).Cast<Schedule>().Select(s => s.Title));
            Assert.False(page.FindByName<Label>("emptyMessage").IsVisible);

            // Waits until no file is left uncached, so the PDF tap below opens a local asset path
            // instead of racing a download.
            await h.FilesCached();
            await h.Tap<Schedule>(list, s => s.ScheduleType == "PDF");
            await h.WaitForLine($"pdf viewer: {AssetPath(SchedulePdf + ".pdf")}");
            // Adds a third PDF schedule on the server without a FileItemID, stamped with ServerNow
            // like every server edit in these tests before a pull or sync. The pull below then
            // brings it into the list.
            h.Server.Data.Schedules[Key(604)] = new Shared.Models.Schedule { ScheduleID = Id(604), CompetitionID = Comp1, Title = "PDF to come", ScheduleType = "PDF", StatusCode = "Published", SortOrder = 3, LastActionDate = ServerNow };
            await h.Pull(list);
            // The fileless PDF is tapped first, then the filed one. The viewer line must appear a
            // second time, and the second appearance comes only from the filed tap.
            await h.Tap<Schedule>(list, s => s.Title == "PDF to come");
            await h.Tap<Schedule>(list, s => s.ScheduleType == "PDF" && s.FileItemID != null);
            await h.WaitForLine($"pdf viewer: {AssetPath(SchedulePdf + ".pdf")}", 2);
            // Checked only after the viewer line has appeared twice, so it covers all three PDF
            // taps.
            Assert.DoesNotContain(h.Lines, l => l.StartsWith("main thread:") && l.Contains("Schedule"));
            // A smart schedule is not a file: tapping it pushes the details page, seen in the
            // host's push line with the schedule's title.
            await h.Tap<Schedule>(list, s => s.IsSmartSchedule());
            await h.WaitForLine("push: ScheduleDetails \"Event schedule\"");
        }

        [Fact]
        public async Task J8_J10_WithoutSchedulesOrMapsTheEmptyMessageShows()
        {
            // The edit runs on the built data before the server starts, so even the app's first
            // sync sees no schedules or maps.
            var h = await Harness.Start(edit: d => { d.Schedules.Clear(); d.Maps.Clear(); });
            await h.TapMenu("Schedules");
            var schedules = await h.WaitForPage<Schedules>();
            // Both parts are polled together, so the wait ends only when the message shows and the
            // list is hidden at the same time.
            await h.WaitFor(() => schedules.FindByName<Label>("emptyMessage").IsVisible && !Harness.List(schedules, "schedulesOutputList").IsVisible);
            await h.TapMenu("Maps");
            var maps = await h.WaitForPage<Maps>();
            await h.WaitFor(() => maps.FindByName<Label>("emptyMessage").IsVisible && !Harness.List(maps, "MapList").IsVisible);
        }

        [Fact]
        public async Task J9_ScheduleDetailsGroupsByDayAndOpensADayWithItsNotes()
        {
            var h = await Harness.Start();
            // Start-up leaves the smart schedule seen. The upsert then writes a fresh row without
            // setting Seen, so the later wait checks that opening the details leaves it seen.
            Assert.True((await Schedule.GetAsync(SmartSchedule.ToString())).Seen);
            await h.App.Database.Upsert(new Schedule { ScheduleID = SmartSchedule, CompetitionID = Comp1, Title = "Event schedule", ScheduleType = "Smart", StatusCode = "Published" });
            await h.TapMenu("Schedules");
            var list = Harness.List(await h.WaitForPage<Schedules>(), "schedulesOutputList");
            await h.Tap<Schedule>(list, s => s.IsSmartSchedule());
            var page = await h.WaitForPage<ScheduleDetails>();
            var grouped = Harness.List(page, "groupedScheduleItems");
            var vm = (ScheduleViewModel)grouped.BindingContext;
            // Two day groups are expected, and both are empty while collapsed, since items are
            // only added to a group once its header opens it.
            await h.WaitFor(() => vm.ScheduleGroupings?.Count == 2);
            Assert.Equal(new[] { "Thursday", "Friday" }, vm.ScheduleGroupings.Select(g => g.DayTitle));
            Assert.All(vm.ScheduleGroupings, g => Assert.Empty(g));
            await h.WaitFor(async () => (await Schedule.GetAsync(SmartSchedule.ToString())).Seen);

            // Taps a group header the way a finger does. It waits until the list has built that
            // group's ScheduleGroupHeader, then fires the first tap recognizer of its slContent
            // layout on the main thread.
            async Task TapHeader(int group)
            {
                await h.WaitFor(() => ((ITemplatedItemsList<Cell>)grouped.TemplatedItems).GetGroup(group).HeaderContent is ScheduleGroupHeader);
                await h.OnMain(() =>
                {
                    var layout = ((ScheduleGroupHeader)((ITemplatedItemsList<Cell>)grouped.TemplatedItems).GetGroup(group).HeaderContent).FindByName<StackLayout>("slContent");
                    ((TapGestureRecognizer)layout.GestureRecognizers[0]).SendTapped(layout);
                });
            }
            // Reads the glyph of a group's caret image: CaretUp while the group is open, CaretDown
            // while it is closed, as the checks below show.
            string Caret(int group) => ((FontImageSource)((ScheduleGroupHeader)((ITemplatedItemsList<Cell>)grouped.TemplatedItems).GetGroup(group).HeaderContent).FindByName<Image>("imgCaret").Source).Glyph;
            await TapHeader(0);
            await h.WaitFor(() => vm.ScheduleGroupings[0].Expanded);
            await h.WaitFor(() => Caret(0) == IconFont.CaretUp && Caret(1) == IconFont.CaretDown);
            // The open Thursday group starts with a note row whose first column reads 'Note:' and
            // whose second column holds the note text, followed by the timed items in order.
            Assert.Equal(new[] { "Note:", "08:00", "10:00" }, vm.ScheduleGroupings[0].Select(i => i.ColumnData1));
            Assert.Equal("Gates open at 7:00", vm.ScheduleGroupings[0][0].ColumnData2);
            // Opening one group leaves the other group still empty.
            Assert.Empty(vm.ScheduleGroupings[1]);
            await TapHeader(1);
            await h.WaitFor(() => vm.ScheduleGroupings[1].Expanded);
            Assert.Equal(new[] { "Endurance", "Awards follow the last run" }, vm.ScheduleGroupings[1].Select(i => i.ColumnData2));
            // Tapping an open header closes it and removes its items again.
            await TapHeader(0);
            await h.WaitFor(() => !vm.ScheduleGroupings[0].Expanded && vm.ScheduleGroupings[0].Count == 0);

            // Changes an item on the server and stamps both the item and its schedule with
            // ServerNow. SyncAll then carries the change into the page that is already open,
            // without any further tap.
            var item = h.Server.Data.ScheduleItems[Key(623)];
            item.ColumnData2 = "Endurance (moved)";
            item.LastActionDate = ServerNow;
            h.Server.Data.Schedules[SmartSchedule.ToString()].LastActionDate = ServerNow;
            await h.App.RestClient.SyncAll(false);
            await h.WaitFor(() => vm.ScheduleGroupings[1].Any(i => i.ColumnData2 == "Endurance (moved)"));
            // Syncing a changed schedule while its details are open does not make it unread.
            Assert.True((await Schedule.GetAsync(SmartSchedule.ToString())).Seen);
        }

        [Fact]
        public async Task J10_MapsShowThumbnailsAndOpenImagesOrPdfs()
        {
            var h = await Harness.Start();
            // Files are cached first, so the thumbnail and the image page point at local asset
            // paths.
            await h.FilesCached();
            await h.TapMenu("Maps");
            var page = await h.WaitForPage<Maps>();
            var list = Harness.List(page, "MapList");
            await h.WaitFor(() => Harness.Rows(list).Length == 2);
            var cell = (MapCell)list.TemplatedItems[0];
            Assert.Equal("Site map", cell.FindByName<Label>("title").Text);
            // The thumbnail is the map file's '-sq' PNG under the asset folder.
            Assert.Equal(AssetPath(MapImage + "-sq.png"), ((FileImageSource)cell.FindByName<Image>("thumbnail").Source).File);
            // The expected text is built from the server row's LastActionDate with the same
            // format, so it holds on any clock and culture the test runs under.
            Assert.Equal(h.Server.Data.Maps[Key(501)].LastActionDate.ToString("MMM dd, yyyy h:mm:ss tt"), cell.FindByName<Label>("date").Text);

            // Rewrites the stored Site map without setting Seen, so the check after opening it
            // shows that the tap marks it seen.
            await h.App.Database.Upsert(new Map { MapID = Id(501), CompetitionID = Comp1, MapTitle = "Site map", StatusCode = "Published", SortOrder = 1, FileItemID = MapImage });
            await h.Tap<Map>(list, m => m.MapTitle == "Site map");
            // An image map opens as a ContentPage titled after the map, whose content is a
            // ZoomableWebView embedding the full-size PNG.
            await h.WaitFor(() => h.Top is ContentPage { Content: ZoomableWebView, Title: "Site map" });
            Assert.Contains(AssetPath(MapImage + ".png"), ((HtmlWebViewSource)((ZoomableWebView)((ContentPage)h.Top).Content).Source).Html);
            Assert.True((await Map.GetAsync(Key(501))).Seen);
            // A server change to a map that is already seen, once synced, must leave it seen.
            h.Server.Data.Maps[Key(501)].LastActionDate = ServerNow;
            await h.App.RestClient.SyncAll(false);
            Assert.True((await Map.GetAsync(Key(501))).Seen);
            // Pops the image page so that the Maps list is in front again for the next tap.
            await h.OnMain(() => h.Detail.PopAsync());
            await h.Tap<Map>(list, m => m.MapTitle == "Paddock map");
            // A PDF map goes to the PDF viewer instead of opening a page.
            await h.WaitForLine($"pdf viewer: {AssetPath(MapPdf + ".pdf")}");
        }

        [Fact]
        public async Task J11_PaddockListSearchesByNumberOrSchoolAndOpensAssignedTeams()
        {
            var h = await Harness.Start();
            await h.TapMenu("Paddock");
            var page = await h.WaitForPage<PaddockList>();
            var list = Harness.List(page, "paddockListOutputList");
            await h.WaitFor(() => Harness.Rows(list).Length == 4);
            // Rows with a team read '#' plus the car number padded to three digits, an en dash and
            // the school. Spots without a team show other text instead.
            Assert.Equal(new[] { "#007 – North State University", "#012 – Lakeside College", "Available", "Near the fuel station" }, Harness.Rows(list).Cast<PaddockLocation>().Select(p => p.CarAndSchool));
            Assert.Equal("A1", ((PaddockListCell)list.TemplatedItems[0]).FindByName<Label>("location").Text);

            var filter = page.FindByName<SearchBar>("TeamFilter");
            // '12Lake' leaves only A2, the spot of car 12 at Lakeside College. Yet '#007' matches
            // nothing even though a row displays that text, so the search does not match against
            // the displayed row text.
            await h.OnMain(() => filter.Text = "12Lake");
            await h.WaitFor(() => Harness.Rows(list).Cast<PaddockLocation>().Select(p => p.LocationTitle).SequenceEqual(new[] { "A2" }));
            await h.OnMain(() => filter.Text = "#007");
            await h.WaitFor(() => Harness.Rows(list).Length == 0);
            Assert.True(page.FindByName<Label>("emptyMessage").IsVisible);
            Assert.Equal("Nothing matches your search criteria", page.FindByName<Label>("emptyMessage").Text);
            // Clearing the filter brings all four rows back.
            await h.OnMain(() => filter.Text = "");
            await h.WaitFor(() => Harness.Rows(list).Length == 4);

            // Tapping a spot with no team does nothing. The short delay gives any navigation time
            // to start before the check that the Paddock page is still in front.
            await h.Tap<PaddockLocation>(list, p => p.StatusCode == "Available");
            await Task.Delay(300);
            Assert.Same(page, h.Top);
            // Tapping a spot with a team opens that team's details.
            await h.Tap<PaddockLocation>(list, p => p.CarNum == 7);
            var team = await h.WaitForPage<TeamDetails>();
            await h.WaitFor(() => (team.BindingContext as TeamDetailsViewModel)?.Team?.SchoolName == "North State University");
        }

        [Fact]
        public async Task J11_WithoutPaddockSpotsTheEmptyMessageSaysSo()
        {
            // With no spots, the page shows its own message, which differs from the search's
            // no-match text.
            var h = await Harness.Start(edit: d => d.PaddockLocations.Clear());
            await h.TapMenu("Paddock");
            var page = await h.WaitForPage<PaddockList>();
            await h.WaitFor(() => page.FindByName<Label>("emptyMessage").IsVisible);
            Assert.StartsWith("No paddock assignments have been added", page.FindByName<Label>("emptyMessage").Text);
        }

        [Fact]
        public async Task J12_TeamsSortWithFavouritesFirstAndTheStarTogglesAfterConfirming()
        {
            var h = await Harness.Start();
            await h.TapMenu("Teams");
            var page = await h.WaitForPage<CompetitionTeamList>();
            var list = Harness.List(page, "competitionTeamOutputList");
            int[] Cars() => Harness.Rows(list).Cast<CompetitionTeam>().Select(t => t.CarNum).ToArray();
            // The first order is by car number.
            await h.WaitFor(() => Cars().SequenceEqual(new[] { 7, 12, 21 }));
            var picker = page.FindByName<Picker>("sortingPicker");
            Assert.Equal(new[] { "Team Number", "School Name" }, picker.Items);
            // Index 1 sorts by school name, which turns the order into 21, 12, 7.
            await h.OnMain(() => picker.SelectedIndex = 1);
            await h.WaitFor(() => Cars().SequenceEqual(new[] { 21, 12, 7 }));

            // Under school-name order, row 1 is Lakeside College, car 12.
            var lakeside = (CompetitionTeamCell)list.TemplatedItems[1];
            var star = lakeside.FindByName<Button>("FavButton");
            Assert.Equal(IconFont.StarO, star.Text);
            // The alert answer is set before the click. Declining must print the question with
            // 'No' and leave the team not a favorite.
            h.Host.AnswerAlert = args => Task.FromResult(false);
            await h.OnMain(() => star.SendClicked());
            await h.WaitForLine("alert: Add Lakeside College to your favorites? | This will subscribe you to scoring push notifications for this team. [Yes/No] -> No");
            Assert.False((await CompetitionTeam.GetByCarNumAsync(12)).Favorite);

            // Accepting marks car 12 as a favorite and subscribes to its activities topic. It also
            // moves the team to the top even under school-name order, where the other rows keep
            // that order (21, 7).
            h.Host.AnswerAlert = args => Task.FromResult(true);
            await h.OnMain(() => star.SendClicked());
            await h.WaitFor(() => Cars().SequenceEqual(new[] { 12, 21, 7 }));
            Assert.True((await CompetitionTeam.GetByCarNumAsync(12)).Favorite);
            Assert.Contains(FcmTopicBuilder.TeamActivities(SeriesGlobals.SeriesGroupName, Comp1.ToString(), 12), h.Host.Firebase.Topics);
            Assert.Equal(IconFont.Star, ((CompetitionTeamCell)list.TemplatedItems[0]).FindByName<Button>("FavButton").Text);
            // Back on number order the favorite still comes first, and the rest follow by number:
            // 12, 7, 21.
            await h.OnMain(() => picker.SelectedIndex = 0);
            await h.WaitFor(() => Cars().SequenceEqual(new[] { 12, 7, 21 }));

            // Tapping a row pushes the team's profile page.
            await h.Tap<CompetitionTeam>(list, t => t.CarNum == 21);
            await h.WaitForLine("push: TeamDetails \"Team Profile\"");
        }

        [Fact]
        public async Task J12_SeriesWithoutScoringHasNoFavouriteStar()
        {
            // In the AERO series the team cells hide the favorite star.
            var h = await Harness.Start("AERO");
            await h.TapMenu("Teams");
            var list = Harness.List(await h.WaitForPage<CompetitionTeamList>(), "competitionTeamOutputList");
            await h.WaitFor(() => Harness.Rows(list).Length == 3);
            Assert.False(((CompetitionTeamCell)list.TemplatedItems[0]).FindByName<Button>("FavButton").IsVisible);
        }

        [Fact]
        public async Task J13_TeamDetailsShowsTheHeaderAndItsActivitiesNewestFirst()
        {
            var h = await Harness.Start();
            var team = await CompetitionTeam.GetByCarNumAsync(7);
            // Opens the details straight from the team's Uuid, with no list in between.
            await h.OnMain(() => h.Detail.PushAsync(new TeamDetails(team.Uuid)));
            var page = await h.WaitForPage<TeamDetails>();
            var list = Harness.List(page, "listView");
            // Three rows: the team header first, then the two activities, newest first.
            await h.WaitFor(() => Harness.Rows(list).Length == 3);
            var rows = Harness.Rows(list);
            Assert.Equal(new[] { "Finished endurance", "Passed technical inspection" }, rows.OfType<CarActivity>().Select(a => a.Descr));
            var header = (TeamDetailsHeaderCell)list.TemplatedItems[0];
            Assert.Equal("007", header.FindByName<Label>("carNumber").Text);
            Assert.Equal("North State University", header.FindByName<Label>("schoolName").Text);
            Assert.Equal("North Racing", header.FindByName<Label>("teamName").Text);
            Assert.Equal("Paddock Location: A1", header.FindByName<Label>("paddockLocation").Text);
            var follow = header.FindByName<Button>("followThisTeamButton");
            Assert.Equal("Follow This Team", follow.Text);
            // The page's single toolbar item shows the empty-star icon while the team is not
            // followed.
            Assert.Equal("ic_action_star_border", ((FileImageSource)page.ToolbarItems.Single().IconImageSource).File);

            // The view model's first rows come before the page registers it for the team's changes.
            await h.WaitForLine("event Team_View");
            // Following from the header makes the first row a favorite team. The button is looked
            // up again afterwards, because the new header row comes from a fresh cell.
            await h.OnMain(() => follow.SendClicked());
            await h.WaitFor(() => Harness.Rows(list).FirstOrDefault() is CompetitionTeam { Favorite: true });
            await h.WaitFor(() => ((TeamDetailsHeaderCell)list.TemplatedItems[0]).FindByName<Button>("followThisTeamButton").Text == "Unfollow This Team");
            // The toolbar item undoes the follow.
            await h.OnMain(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
            await h.WaitFor(() => Harness.Rows(list).FirstOrDefault() is CompetitionTeam { Favorite: false });

            // An id the server lacks gets a 404, and the page replaces its content with an error
            // label.
            await h.OnMain(() => h.Detail.PushAsync(new TeamDetails(Key(799))));
            await h.WaitFor(() => (h.Top as TeamDetails)?.Content is Label label && label.Text.StartsWith("Error loading team"));
            Assert.Contains(h.Lines, l => l.Contains($"GET /api/CompetitionTeam/{Key(799)} -> 404"));
        }

        [Fact]
        public async Task J13_TeamWithoutASpotShowsItHasNone()
        {
            // Opens the details by the number 21 instead of a Uuid string. In this series the team
            // has no paddock spot.
            var h = await Harness.Start("AERO");
            await h.OnMain(() => h.Detail.PushAsync(new TeamDetails(21)));
            var list = Harness.List(await h.WaitForPage<TeamDetails>(), "listView");
            await h.WaitFor(() => list.TemplatedItems.FirstOrDefault() is TeamDetailsHeaderCell);
            var header = (TeamDetailsHeaderCell)list.TemplatedItems[0];
            Assert.Equal("Paddock Location: Not Assigned", header.FindByName<Label>("paddockLocation").Text);
            // Both the follow button and the toolbar star are absent in this series.
            Assert.False(header.FindByName<Button>("followThisTeamButton").IsVisible);
            Assert.Empty(h.Top.ToolbarItems);
        }

        [Fact]
        public async Task J14_CarActivityFeedGroupsTheScoringServersActivitiesByDate()
        {
            var h = await Harness.Start();
            await h.TapMenu("Car Activity");
            var page = await h.WaitForPage<CarActivityFeed>();
            var list = Harness.List(page, "carActivityOutputList");
            var vm = (CarActivityFeedViewModel)list.BindingContext;
            // Activities come from the scoring server and are grouped by date: a group of one,
            // then a group of two.
            await h.WaitFor(() => vm.CarActivityGroupings?.Count == 2);
            Assert.Equal(new[] { 1, 2 }, vm.CarActivityGroupings.Select(g => g.Count));
            Assert.Equal("#012 – Lakeside College", vm.CarActivityGroupings[1][0].CarAndSchool);
            // A group's title is its first activity's CreationDate in MM/dd/yyyy form. It is
            // computed from the row, so the check holds on any day.
            Assert.Equal(vm.CarActivityGroupings[0][0].CreationDate.ToString("MM/dd/yyyy"), vm.CarActivityGroupings[0].CarActivityDate);

            // Tapping an activity opens the team with that car number.
            await h.Tap<CarActivity>(list, a => a.CarNum == 12);
            var team = await h.WaitForPage<TeamDetails>();
            await h.WaitFor(() => (team.BindingContext as TeamDetailsViewModel)?.Team?.CarNum == 12);
        }

        [Fact]
        public async Task J15_InfoPageShowsItsHtmlWithLocalAssetsAndIsFetchedWhenMissing()
        {
            var h = await Harness.Start();
            await h.TapMenu("Visitors");
            var page = await h.WaitForPage<InfoPageViewer>();
            await h.WaitFor(() => page.Title == "Visitor information");
            var vm = (InfoPageViewModel)page.BindingContext;
            // Image references in the page's HTML point at the local '-md' PNG under the asset
            // folder, and the web view shows exactly that computed HTML.
            Assert.Contains($"<img src=\"{AssetPath(null)}/{MapImage}-md.png\"/>", vm.ComputedBodyHtml);
            Assert.Equal(vm.ComputedBodyHtml, ((HtmlWebViewSource)page.FindByName<WebView>("webView").Source).Html);
            // A navigation to an outside address is handed to the browser, which shows up as the
            // host's open line.
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "http://outside.example/");
            await h.OnMain(() => page.FindByName<WebView>("webView").SendNavigating(navigating));
            await h.WaitForLine("open: http://outside.example/");

            // A page added on the server after start-up is not in the store yet. Pushing its
            // viewer fetches it, and the title appears.
            h.Server.Data.InfoPages[Key(302)] = new Shared.Models.InfoPage { InfoPageID = Id(302), Title = "Late page", BodyHtml = "<p>Late</p>" };
            await h.OnMain(() => h.Detail.PushAsync(new InfoPageViewer(Key(302))));
            await h.WaitFor(() => h.Top is InfoPageViewer { Title: "Late page" });
            // An id the server lacks makes the viewer show an error label.
            await h.OnMain(() => h.Detail.PushAsync(new InfoPageViewer(Key(399))));
            await h.WaitFor(() => (h.Top as InfoPageViewer)?.Content is Label label && label.Text.StartsWith("Error loading info page"));
        }

        [Fact]
        public async Task J20_CloudFlashesWhileTheScoringServerIsUnreachable()
        {
            var h = await Harness.Start();
            // Points the scoring server setting at an address where the connection is refused, as
            // the alert text below shows, so the sync leaves the client not connected.
            await h.App.Database.Upsert(new AppSetting { SettingName = AppSetting.Names.ScoringApiServerPath, StringValue = "http://127.0.0.1:9/" }, false);
            await h.App.RestClient.SyncAll(false);
            Assert.False(h.App.RestClient.Connected);
            var feed = h.Detail.RootPage;
            // While disconnected, the root page carries one toolbar item.
            await h.WaitFor(() => feed.ToolbarItems.Count == 1);

            // Activating that item explains the disconnection with the scoring server's error.
            await h.OnMain(() => ((IMenuItemController)feed.ToolbarItems[0]).Activate());
            await h.WaitForLine("alert: You Are Disconnected | Could not reach the scoring server: Connection refused");

            // Restoring the harness Url and syncing removes the item again.
            await h.App.Database.Upsert(new AppSetting { SettingName = AppSetting.Names.ScoringApiServerPath, StringValue = h.Url }, false);
            await h.App.RestClient.SyncAll(false);
            await h.WaitFor(() => feed.ToolbarItems.Count == 0);

            // Offline: neither server answers, and the cloud comes back with the scoring server's error.
            await h.FilesCached();
            // Content and scoring are both served at the harness Url, so stopping the server cuts
            // off both.
            h.Server.Stop();
            await h.App.RestClient.SyncAll(false);
            await h.WaitFor(() => feed.ToolbarItems.Count == 1);
            await h.OnMain(() => ((IMenuItemController)feed.ToolbarItems[0]).Activate());
            // A count of two is needed, because the first alert's line is already printed.
            await h.WaitForLine("alert: You Are Disconnected | Could not reach the scoring server: Connection refused", 2);
        }
    }
}
