/*
 * Drives the running app through a test harness and a fake server to check the news feed, article
 * pages, attachments, the feedback form, notification routing, file downloads and the web page
 * screen. Each test starts a fresh harness, edits the server's data where it needs to, and then
 * triggers a pull, sync or tap so the app picks the change up. It then waits for the screen or the
 * local store to settle before asserting. Assertions read named controls, store records and the
 * lines the harness logs for alerts, navigation, opened addresses and HTTP calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.ViewModels;
using TelviLix.Views;
using TelviLix.Views.CustomRenderers;
using Xamarin.Forms;
using Xunit;
using static TelviLix.Tests.TestData;

namespace TelviLix.Tests
{
    /// <summary>
    /// J5-J7, J16, J19, J21, J23: news, attachments, feedback, notifications, files and web pages.
    /// </summary>
    public class NewsTests
    {
        /// <summary>
        /// Finds the feed's list view by its control name on the root page of the detail navigation
        /// stack.
        /// </summary>
        static ListView Feed(Harness h) => Harness.List(h.Detail.RootPage, "newsItemOutputList");

        [Fact]
        public async Task J5_FeedListsPublishedPostsOfTheCompetitionNewestFirst()
        {
            var h = await Harness.Start();
            var feed = Feed(h);
            // The seeded data yields three visible posts, so the assertions below run only after
            // the list has been filled.
            await h.WaitFor(() => Harness.Rows(feed).Length == 3);
            // Newest first: the sponsored post, then the competition post, then the general post.
            Assert.Equal(new[] { SponsorPost, CompPost, GeneralPost }, Harness.Rows(feed).Cast<NewsItem>().Select(n => n.NewsItemID));
            // The header names the selected competition.
            Assert.Equal("Michigan", h.Detail.RootPage.FindByName<Label>("CompetitionTitle").Text);

            var sponsored = (NewsItemCell)feed.TemplatedItems[0];
            Assert.Equal("Sponsor offer", sponsored.FindByName<Label>("title").Text);
            Assert.Equal("Sponsor offer summary", sponsored.FindByName<Label>("summary").Text);
            // The server stores post dates in US Eastern time, and the cell shows them converted
            // to the device's local zone. The expected text is built the same way so the test
            // holds in any time zone.
            var localDate = TimeZoneInfo.ConvertTime(h.Server.Data.NewsItems[SponsorPost.ToString()].PostDate.Value, TimeZoneInfo.FindSystemTimeZoneById("US/Eastern"), TimeZoneInfo.Local);
            Assert.Equal(localDate.ToString("ddd, MM/dd/yy hh:mm tt"), sponsored.FindByName<Label>("date").Text);
            // Only sponsored posts show the sponsor frame, and seeded posts keep the default
            // background.
            Assert.True(sponsored.FindByName<Frame>("sponsorFrame").IsVisible);
            Assert.False(((NewsItemCell)feed.TemplatedItems[1]).FindByName<Frame>("sponsorFrame").IsVisible);
            Assert.Equal(Color.Default, sponsored.FindByName<Grid>("grid").BackgroundColor);

            // A general post dated a minute before server time appears only after a pull. It sorts
            // to the top and gets the highlight colour that the seeded posts lack.
            Post(h.Server.Data, Id(250), null, "Fresh", ServerNow.AddMinutes(-1));
            await h.Pull(feed);
            await h.WaitFor(() => Harness.Rows(feed).Length == 4);
            var fresh = (NewsItemCell)feed.TemplatedItems[0];
            Assert.Equal("Fresh", fresh.FindByName<Label>("title").Text);
            Assert.Equal(SeriesGlobals.HighlightColor, fresh.FindByName<Grid>("grid").BackgroundColor);
        }

        [Fact]
        public async Task J6_TappingAPostShowsTheArticleAndMarksItSeen()
        {
            var h = await Harness.Start();
            // Giving the post a main image makes the article body embed the image's medium-size
            // local asset.
            Post(h.Server.Data, Id(250), null, "Just posted", ServerNow.AddMinutes(-1)).MainImageFileID = PostImage;
            await h.Pull(Feed(h));
            await h.Tap<NewsItem>(Feed(h), n => n.Title == "Just posted");

            var details = await h.WaitForPage<NewsItemDetails>();
            var vm = (NewsItemDetailsViewModel)details.BindingContext;
            // The body HTML is built asynchronously, so the test waits for it before reading it.
            await h.WaitFor(() => vm.ComputedBodyHtml != null);
            Assert.Contains("<h1>Just posted</h1><p>Just posted body", vm.ComputedBodyHtml);
            Assert.Contains($"src='{DependencyService.Get<IFileHelper>().GetAssetPath(PostImage + "-md.png")}'", vm.ComputedBodyHtml);
            // A height of 0 hides the attachments button, because this post has none (compare -1
            // in the attachments test).
            await h.WaitFor(() => details.FindByName<Button>("ViewAttachments").HeightRequest == 0);
            // Opening the article marks it seen in the store, which clears the badge on the first
            // menu row.
            await h.WaitFor(async () => (await NewsItem.GetAsync(Key(250))).Seen);
            var menu = h.Menu.GetListView();
            await h.WaitFor(() => Harness.Rows(menu).OfType<Models.MenuItem>().First().BadgeText == null);
            // A later server change to the post must not reset the local Seen flag during a sync.
            h.Server.Data.NewsItems[Key(250)].LastActionDate = ServerNow;
            await h.App.RestClient.SyncAll(false);
            Assert.True((await NewsItem.GetAsync(Key(250))).Seen);

            // A link followed inside the article body is handed to the system, which the harness
            // logs as an "open:" line.
            await h.OnMain(() => details.FindByName<WebView>("BodyWebView").SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "http://outside.example/")));
            await h.WaitForLine("open: http://outside.example/");
            await h.OnMain(() => h.Detail.PopAsync());
            // After going back, the feed still lists the post.
            await h.WaitFor(() => Harness.Rows(Feed(h)).OfType<NewsItem>().Any(n => n.Title == "Just posted"));
        }

        [Fact]
        public async Task J6_ArticleByIdIsFetchedWhenMissingAndAnUnknownIdShowsAnError()
        {
            var h = await Harness.Start();
            // The post exists only on the server, so opening it by key forces a single-item fetch.
            Post(h.Server.Data, Id(250), null, "Not synced yet", ServerNow.AddMinutes(-1));
            await h.OnMain(() => h.Detail.PushAsync(new NewsItemDetails(Key(250))));
            var details = await h.WaitForPage<NewsItemDetails>();
            await h.WaitFor(() => (details.BindingContext as NewsItemDetailsViewModel)?.ComputedBodyHtml?.Contains("Not synced yet") == true);
            Assert.Contains(h.Lines, l => l.Contains($"GET /api/News/{Key(250)} -> 200"));
            // Viewing the article also records a page view on the server for that resource.
            await h.WaitFor(() => h.Server.PageViews.Any(v => v.ResourceID == Key(250)));

            // A key the server does not know replaces the page content with an error label instead
            // of an article.
            await h.OnMain(() => h.Detail.PushAsync(new NewsItemDetails(Key(299))));
            await h.WaitFor(() => (h.Top as NewsItemDetails)?.Content is Label label && label.Text.StartsWith("Error loading news item"));
        }

        [Fact]
        public async Task J7_AttachmentsPreviewPdfsAndImagesAndRefuseOtherTypes()
        {
            var h = await Harness.Start();
            // Records whether the attachments button's height was ever changed off the main
            // thread.
            var setOffMain = false;
            await h.WaitFor(() => Harness.Rows(Feed(h)).Length == 3);
            // The tap and the subscription run together in one main-thread call while the store is
            // held, so the handler is attached before the new page can load its attachments.
            await h.OnMainHoldingStore(() =>
            {
                Feed(h).NotifyRowTapped(Harness.Rows(Feed(h)).Cast<NewsItem>().ToList().FindIndex(n => n.NewsItemID == CompPost));
                ((NewsItemDetails)h.Top).FindByName<Button>("ViewAttachments").PropertyChanged += (s, e) => setOffMain |= e.PropertyName == nameof(Button.HeightRequest) && Device.IsInvokeRequired;
            });
            var details = await h.WaitForPage<NewsItemDetails>();
            var button = details.FindByName<Button>("ViewAttachments");
            // -1 restores the default height, making the button visible because this post has
            // attachments.
            await h.WaitFor(() => button.HeightRequest == -1);
            Assert.False(setOffMain);
            await h.OnMain(() => button.SendClicked());

            var attachments = await h.WaitForPage<NewsItemAttachments>();
            // The attachments page title is the post title followed by " Attachments".
            Assert.Equal("Michigan briefing Attachments", attachments.Title);
            var list = Harness.List(attachments, "attachmentsOutputList");
            // The competition post has three attachments: a PDF, a text file and a picture.
            await h.WaitFor(() => Harness.Rows(list).Length == 3);
            var pdfCell = (NewsItemAttachmentCell)list.TemplatedItems[Harness.Rows(list).Cast<FileItem>().ToList().FindIndex(f => f.FileItemID == Pdf)];
            Assert.Equal("File Type: pdf", pdfCell.FindByName<Label>("fileType").Text);
            Assert.Equal("File Size: 1.5 KB", pdfCell.FindByName<Label>("fileSize").Text);

            // Previews open the locally cached copies, so the downloads must finish first.
            await h.FilesCached();
            // PDFs open in the PDF viewer on the local asset path.
            await h.Tap<FileItem>(list, f => f.FileItemID == Pdf);
            await h.WaitForLine($"pdf viewer: {DependencyService.Get<IFileHelper>().GetAssetPath(Pdf + ".pdf")}");
            await h.Tap<FileItem>(list, f => f.FileItemID == Text);
            // Types that are neither PDF nor image raise an alert and leave the attachments page
            // on top.
            await h.WaitForLine("alert: No Preview Available | Cannot preview an attachment of type txt from this device");
            Assert.Same(attachments, h.Top);
            await h.Tap<FileItem>(list, f => f.FileItemID == Picture);
            // Pictures open a page whose content is a zoomable web view pointed at the local
            // asset.
            await h.WaitFor(() => h.Top is ContentPage { Content: ZoomableWebView });
            Assert.Equal(DependencyService.Get<IFileHelper>().GetAssetPath(Picture + ".png"), ((ZoomableWebView)((ContentPage)h.Top).Content).AssetPath);
        }

        [Fact]
        public async Task J16_FeedbackIsSentAndThanksOrReportsAnError()
        {
            var h = await Harness.Start();
            // The feedback form is shown modally, which is why the tests check that the modal
            // stack empties afterwards.
            await h.TapMenu("Feedback");
            var form = await h.WaitForPage<Feedback>();
            await h.OnMain(() => form.FindByName<Editor>("feedback").Text = "Great app");
            await h.OnMain(() => form.FindByName<Button>("submit").SendClicked());
            await h.WaitForLine("alert: Thanks!");
            await h.WaitFor(() => h.App.NavigationProxy.ModalStack.Count == 0);
            // Exactly one feedback record reached the server, carrying the typed text.
            Assert.Equal("Great app", Assert.Single(h.Server.Feedback).Comments);

            await h.TapMenu("Feedback");
            form = await h.WaitForPage<Feedback>();
            // Downloads are allowed to finish before the server is stopped.
            await h.FilesCached();
            h.Server.Stop();
            await h.OnMain(() => form.FindByName<Button>("submit").SendClicked());
            await h.WaitForLine("alert: Error | There was a problem submitting your feedback");
            // On failure the form stays open, so the user can retry or cancel.
            Assert.Same(form, h.Top);
            await h.OnMain(() => ((IMenuItemController)form.FindByName<ToolbarItem>("cancelButton")).Activate());
            await h.WaitFor(() => h.App.NavigationProxy.ModalStack.Count == 0);
        }

        [Fact]
        public async Task J19_NotificationsOpenTheArticleOrTheTeam()
        {
            var h = await Harness.Start();
            // A notification for a news item opens that article by its id.
            await h.OnMain(() => h.App.OpenResourceFromNotif("NewsItem", CompPost.ToString()));
            var details = await h.WaitForPage<NewsItemDetails>();
            await h.WaitFor(() => (details.BindingContext as NewsItemDetailsViewModel)?.NewsItem?.Title == "Michigan briefing");

            // A car-activity notification opens the matching team's details page.
            await h.OnMain(() => h.App.OpenResourceFromNotif("CarActivity", "12"));
            var team = await h.WaitForPage<TeamDetails>();
            await h.WaitFor(() => (team.BindingContext as TeamDetailsViewModel)?.Team?.SchoolName == "Lakeside College");
        }

        [Fact]
        public async Task J21_SyncedFilesAreDownloadedAndThumbnailsShown()
        {
            var h = await Harness.Start();
            await h.FilesCached();
            var path = DependencyService.Get<IFileHelper>();
            // Image sets download their thumbnail and medium sizes, the map image also its full
            // size, and the PDF its file.
            foreach (var name in new[] { PostImage + "-sq.png", PostImage + "-md.png", MapImage + "-sq.png", MapImage + "-md.png", MapImage + ".png", Pdf + ".pdf" })
                Assert.True(System.IO.File.Exists(path.GetAssetPath(name)), name);
            // The post image's full size is not downloaded.
            Assert.False(System.IO.File.Exists(path.GetAssetPath(PostImage + ".png")));
            // Records of downloaded image sets point at their local thumbnail path.
            Assert.Equal(path.GetAssetPath(PostImage + "-sq.png"), (await NewsItem.GetAsync(GeneralPost.ToString())).MainImageThumbnailPath);
            Assert.Equal(path.GetAssetPath(MapImage + "-sq.png"), (await Map.GetAsync(Key(501))).MainImageThumbnailPath);
            await h.Pull(Feed(h));
            // After a pull, the third feed row (the general post) shows that thumbnail.
            await h.WaitFor(() => (((NewsItemCell)Feed(h).TemplatedItems[2]).FindByName<Image>("image").Source as FileImageSource)?.File == path.GetAssetPath(PostImage + "-sq.png"));
        }

        [Fact]
        public async Task J21_FailedDownloadsLowerTheAttemptsLeftAndAreRetried()
        {
            // Deleting the PDF from the server's files folder before start makes every download of
            // it fail.
            var h = await Harness.Start(edit: d => System.IO.File.Delete(System.IO.Path.Combine(d.FilesFolder, Pdf + ".pdf")));
            // Each failed attempt lowers the remaining-attempts counter and the file stays
            // uncached.
            await h.WaitFor(async () => (await FileItem.GetAsync(Pdf.ToString())).DownloadAttemptsRemaining <= 17);
            Assert.False((await FileItem.GetAsync(Pdf.ToString())).IsCached);

            // Once the file is back on the server, a later retry caches it.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(h.Server.Data.FilesFolder, Pdf + ".pdf"), PdfBytes);
            await h.WaitFor(async () => (await FileItem.GetAsync(Pdf.ToString())).IsCached);
        }

        [Fact]
        public async Task J23_WebViewPageLoadsItsAddressAndSendsOutsideLinksToTheSystem()
        {
            var h = await Harness.Start();
            WebViewPage page = null;
            // Pushes the page with a title and an address.
            await h.OnMain(() => h.Detail.PushAsync(page = new WebViewPage("Rules", "http://www.series.example/rules")));
            await h.WaitForLine("push: WebViewPage \"Rules\"");
            var web = page.FindByName<WebView>("webView");
            Assert.Equal("http://www.series.example/rules", ((UrlWebViewSource)web.Source).Url);
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://elsewhere.example/");
            // A navigation from the page to another host is cancelled in place and opened by the
            // system instead.
            await h.OnMain(() => web.SendNavigating(navigating));
            Assert.True(navigating.Cancel);
            await h.WaitForLine("open: https://elsewhere.example/");
        }
    }
}
