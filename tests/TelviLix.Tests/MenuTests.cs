/*
 * Checks the side menu through the harness: its header row, its entries and their unread badges,
 * switching competitions, the diagnostics page reached through the logo, and entries that act
 * instead of opening a page. The header row is the selected competition, or null with its own cell
 * when there are no competitions. Tests read rows and cells from the menu's list view and make
 * items unread by posting on the server or writing to the store. They then wait for badge text or
 * for lines the host prints.
 */
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Models;
using TelviLix.Utils;
using TelviLix.Views;
using TelviLix.Views.CustomCells;
using Xamarin.Forms;
using Xunit;
using static TelviLix.Tests.TestData;

namespace TelviLix.Tests
{
    /// <summary>
    /// J3, J4, J17, J18: the menu, its header and its entries.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Keeps only the menu entries: OfType drops the header row at index 0, which is a
        /// Competition or null.
        /// </summary>
        static Models.MenuItem[] Entries(Harness h) => Harness.Rows(h.Menu.GetListView()).OfType<Models.MenuItem>().ToArray();

        [Fact]
        public async Task J3_MenuShowsTheCompetitionHeaderAndItsVisibleEntriesWithUnreadCounts()
        {
            var h = await Harness.Start();
            var list = h.Menu.GetListView();
            // The header row becomes the selected competition once loading has finished.
            await h.WaitFor(() => Harness.Rows(list).FirstOrDefault() is Competition);
            var header = (MenuHeaderCell)list.TemplatedItems[0];
            Assert.Equal("Michigan", header.FindByName<Label>("CompetitionName").Text);
            Assert.Equal(((Competition)Harness.Rows(list)[0]).ActiveDate, header.FindByName<Label>("CompetitionDate").Text);
            Assert.False(header.FindByName<Label>("IsLiveBadge").IsVisible);
            Assert.Equal(new[] { "News", "Schedules", "Maps", "Paddock", "Teams", "Car Activity", "Visitors", "Website", "Mark All Read", "Feedback" }, Entries(h).Select(m => m.Title));
            // The News entry's cell is at templated index 1, because the header takes index 0.
            var cell = (MenuItemCell)list.TemplatedItems[1];
            Assert.Equal(Color.FromHex("#f3f3f3"), cell.FindByName<StackLayout>("stackLayout").BackgroundColor);
            Assert.False(cell.FindByName<Frame>("badgeFrame").IsVisible);

            // Posts a news item for competition 1 a minute before ServerNow. After a pull, the
            // News badge reads 1 and its frame shows in red.
            Post(h.Server.Data, Id(250), Comp1, "New for Michigan", ServerNow.AddMinutes(-1));
            await h.Pull(list);
            await h.WaitFor(() => Entries(h).First().BadgeText == "1");
            cell = (MenuItemCell)list.TemplatedItems[1];
            Assert.True(cell.FindByName<Frame>("badgeFrame").IsVisible);
            Assert.Equal(Color.FromHex("#dc291e"), cell.FindByName<Frame>("badgeFrame").BackgroundColor);
        }

        [Fact]
        public async Task J3_WithoutCompetitionsTheMenuShowsTheSeriesHeaderAndGeneralEntries()
        {
            // With no competitions, the header row is null and uses the no-competitions cell, and
            // only the general entries remain.
            var h = await Harness.Start(edit: d => d.Competitions.Clear());
            var list = h.Menu.GetListView();
            await h.WaitFor(() => Entries(h).Length > 0);
            Assert.Null(Harness.Rows(list)[0]);
            Assert.IsType<MenuHeaderNoCompsCell>(list.TemplatedItems[0]);
            Assert.Equal(new[] { "News", "Visitors", "Website", "Mark All Read", "Feedback" }, Entries(h).Select(m => m.Title));
        }

        [Fact]
        public async Task J4_SwitchingCompetitionSelectsItAndMovesTheNewsTopic()
        {
            var h = await Harness.Start();
            var list = h.Menu.GetListView();
            await h.WaitFor(() => Harness.Rows(list).FirstOrDefault() is Competition);
            Button switcher() => ((MenuHeaderCell)list.TemplatedItems[0]).FindByName<Button>("CompSwitcher");
            var topic1 = FcmTopicBuilder.CompetitionNewsItems(SeriesGlobals.SeriesGroupName, Comp1.ToString());
            var topic2 = FcmTopicBuilder.CompetitionNewsItems(SeriesGlobals.SeriesGroupName, Comp2.ToString());

            // Cancelling the sheet keeps competition 1 selected. The printed line lists both
            // choices and the answer.
            h.Host.AnswerActionSheet = args => Task.FromResult(args.Cancel);
            await h.OnMain(() => switcher().SendClicked());
            await h.WaitForLine("action sheet: Competition Selection [Formula SOLSANEX Michigan, Formula SOLSANEX California/Cancel] -> Cancel");
            Assert.Equal(Comp1, h.App.SelectedCompetitionID);

            // Picking California selects competition 2, shows its name in the competition entries,
            // and moves the news topic subscription from one competition to the other.
            h.Host.AnswerActionSheet = args => Task.FromResult("Formula SOLSANEX California");
            await h.OnMain(() => switcher().SendClicked());
            await h.WaitFor(() => Entries(h).Any(m => m.Title == "California Maps"));
            Assert.Equal(Comp2, h.App.SelectedCompetitionID);
            Assert.Equal(Comp2, (await Competition.GetSelectedAsync()).CompetitionID);
            Assert.Contains(topic2, h.Host.Firebase.Topics);
            Assert.DoesNotContain(topic1, h.Host.Firebase.Topics);
            // The news feed on the detail's root page then shows competition 2's post.
            var feed = Harness.List(h.Detail.RootPage, "newsItemOutputList");
            await h.WaitFor(() => Harness.Rows(feed).OfType<NewsItem>().Any(n => n.NewsItemID == OtherCompPost));
        }

        [Fact]
        public async Task J17_FiveLogoTapsOpenDiagnosticsWhichUploadsTheDetails()
        {
            var h = await Harness.Start();
            var list = h.Menu.GetListView();
            await h.WaitFor(() => Harness.Rows(list).FirstOrDefault() is Competition);
            // Only the fifth logo tap opens diagnostics; four taps leave no modal page.
            var logo = ((MenuHeaderCell)list.TemplatedItems[0]).FindByName<Label>("SeriesLogo");
            var tap = (TapGestureRecognizer)logo.GestureRecognizers[0];
            await h.OnMain(() => { for (int i = 0; i < 4; i++) tap.SendTapped(logo); });
            Assert.Empty(h.App.NavigationProxy.ModalStack);
            var setOffMain = false;
            // The fifth tap runs while the harness holds the store, so the page cannot read the
            // store before the watcher is attached. The watcher records whether the output text is
            // ever set off the main thread.
            await h.OnMainHoldingStore(() =>
            {
                tap.SendTapped(logo);
                ((Diagnostics)h.Top).FindByName<Label>("output").PropertyChanged += (s, e) => setOffMain |= e.PropertyName == nameof(Label.Text) && Device.IsInvokeRequired;
            });

            var diagnostics = await h.WaitForPage<Diagnostics>();
            var output = diagnostics.FindByName<Label>("output");
            // The expected lines come from the stored config, so they match whatever instance id
            // and token this run got.
            var config = await ClientConfig.GetAsync();
            await h.WaitFor(() => output.Text != null);
            Assert.False(setOffMain);
            foreach (var line in new[] { "Platform: Android", "Series: " + SeriesGlobals.SeriesGroupName, $"Selected Competition: {Comp1}", "App Instance ID: " + config.Uuid, "Auth Token: " + config.AuthToken, "Sync Refresh Secs: 600" })
                Assert.Contains(line, output.Text);

            // The notes typed into the page end the comments of the single feedback the server
            // receives.
            await h.OnMain(() => diagnostics.FindByName<Entry>("notes").Text = "menu looks odd");
            await h.OnMain(() => diagnostics.FindByName<Button>("upload").SendClicked());
            await h.WaitForLine("alert: Success!");
            Assert.EndsWith("Notes: menu looks odd", Assert.Single(h.Server.Feedback).Comments);

            // Done closes the modal diagnostics page.
            await h.OnMain(() => ((IMenuItemController)diagnostics.ToolbarItems.Single(t => t.Text == "Done")).Activate());
            await h.WaitFor(() => h.App.NavigationProxy.ModalStack.Count == 0);
        }

        [Fact]
        public async Task J18_UrlOpensTheBrowserAndMarkAllReadClearsTheBadges()
        {
            var h = await Harness.Start();
            // Website opens the browser instead of a page.
            await h.TapMenu("Website");
            await h.WaitForLine("open: http://www.series.example/");

            // A news item posted with no competition also raises the News badge after a pull.
            Post(h.Server.Data, Id(250), null, "Unread", ServerNow.AddMinutes(-1));
            await h.Pull(h.Menu.GetListView());
            await h.WaitFor(() => Entries(h).First().BadgeText == "1");
            // A map written straight into the store without setting Seen raises the Maps badge
            // without any sync.
            await h.App.Database.Upsert(new Map { MapID = Id(550), CompetitionID = Comp1, StatusCode = "Published" });
            await h.WaitFor(() => Entries(h).Single(m => m.Title == "Maps").BadgeText == "1");

            // Mark All Read clears every badge and leaves no unread news, map or schedule in the
            // store.
            await h.TapMenu("Mark All Read");
            await h.WaitFor(() => Entries(h).All(m => m.BadgeText == null));
            Assert.Empty(await NewsItem.GetAllUnread());
            Assert.Empty(await Map.GetAllUnread());
            Assert.Empty(await Schedule.GetAllUnread());
        }
    }
}
