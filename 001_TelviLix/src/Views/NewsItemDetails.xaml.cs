/*
 * Shows a single news item, built either from an id or from an item already in hand. With an id, a
 * background task looks the item up and, if that returns null, requests its REST endpoint and
 * looks again. It then switches to the main thread to show MainLayout and call InitWithNewsItem.
 * InitWithNewsItem binds the web view's HTML to the view model, sends outside links to the system,
 * and starts AttachViewModel if the page is showing (OnAppearing does so otherwise).
 * AttachViewModel registers the view model with the manager under the Uuids of the item and its
 * main image, and OnDisappearing removes those registrations.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelviLix.ViewModels;
using TelviLix.Utils;
using TelviLix.Models;
using TelviLix.Shared.Models.RestApiMessages;
using System.Timers;
using System.Threading.Tasks;
using static TelviLix.ViewModels.NewsItemDetailsViewModel;
using System.Collections.Generic;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsItemDetails : FenvavelContentPage
    {

        /// <summary>
        /// Created in InitWithNewsItem and stays null if the item could not be loaded, which
        /// AttachViewModel and OnDisappearing check before use.
        /// </summary>
        NewsItemDetailsViewModel ViewModel;

        /// <summary>
        /// Its Html is bound to ComputedBodyHtml, so it picks up the body once BindingContext is
        /// set to ViewModel.
        /// </summary>
        HtmlWebViewSource HtmlSource;

        public NewsItemDetails()
        {
            InitializeComponent();
            
        }

        public NewsItemDetails(string newsItemId) : this()
        {
            // Show a placeholder while we wait for the item to be fetched
            App.Instance.RestClient.SubmitPageView("NewsItemDetails", newsItemId);
            // Content is replaced with MainLayout only when FetchNewsItem finishes, on the main
            // thread.
            Content = UIHelper.PlaceholderLabel("Loading...");
            // Do the fetch in a different thread to get it out of the UI thread
            Task.Run(() => FetchNewsItem(newsItemId));
        }

        public NewsItemDetails(NewsItem newsItem) : this()
        {
            App.Instance.RestClient.SubmitPageView("NewsItemDetails", newsItem.NewsItemID.ToString());
            InitWithNewsItem(newsItem);
        }



        async Task FetchNewsItem(string newsItemId)
        {
            NewsItem newsItem = await NewsItem.GetAsync(newsItemId);

            if (newsItem == null)
            {
                // Fetch it since we don't have it downloaded yet
                await App.Instance.RestClient.GetEndpoint(
                    NewsItem.NewsItemRestEndpoint(newsItemId),
                    returnData: true);
                // The second lookup reads what the endpoint request stored; if it is still null,
                // InitWithNewsItem shows the error label.
                newsItem = await NewsItem.GetAsync(newsItemId);
            }

            
            // Content and the view tree must be changed on the main thread, and this method runs
            // on a pool thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Render the layout
                Content = MainLayout;

                // Render the news article
                InitWithNewsItem(newsItem);
            });

            // Mark the article as being seen
            if (newsItem != null)
            {
                newsItem.Seen = true;
                await newsItem.UpsertAsync(App.Instance.Database.Connection, false);
            }
        }


        void InitWithNewsItem(NewsItem newsItem)
        {
            if (newsItem == null)
            {
                // MainLayout is never shown, and ViewModel stays null, so AttachViewModel and
                // OnDisappearing do nothing.
                Content = UIHelper.PlaceholderLabel("Error loading news item. Back out and try to open this page again.");
                return;
            }
            HtmlSource = new HtmlWebViewSource();
            HtmlSource.SetBinding(HtmlWebViewSource.HtmlProperty, "ComputedBodyHtml");
            BodyWebView.Source = HtmlSource;

            // Don't allow navigation away from this page because it causes a loader spin in landscape mode
            BodyWebView.Navigating += (s, e) =>
            {
                // Internal URLs load in the web view; any other URL is handed to the system and
                // the web view's navigation is cancelled.
                if (!SeriesGlobals.IsUrlInternal(e.Url))
                {
                    // The url uses some other scheme
                    try
                    {
                        var uri = new Uri(e.Url);
                        Device.OpenUri(uri);
                    }
                    catch (Exception exc)
                    {
                        // A URL that Uri cannot parse is only logged, and navigation is still
                        // cancelled below.
                        Console.WriteLine(exc);
                    }
                    e.Cancel = true;
                }
            };

            ViewModel = new NewsItemDetailsViewModel(newsItem);
            // Runs in the background, so setting BindingContext on the next line does not wait for
            // Refresh; OnAppearing attaches a page that is not showing yet.
            if (Visible) Task.Run(AttachViewModel);
            BindingContext = ViewModel;

            ViewAttachments.Clicked += ViewAttachments_Clicked;

            // The stored row is marked, since a post from the feed carries its date in local time.
            Task.Run(async () =>
            {
                var stored = await NewsItem.GetAsync(newsItem.Uuid);
                stored.Seen = true;
                await App.Instance.Database.Upsert(stored, true, false);
            });

        }

        async Task AttachViewModel()
        {
            if (ViewModel == null) return;

            // A height of 0 hides the button until Refresh shows that attachments exist; the later
            // value of -1 restores its natural height.
            Device.BeginInvokeOnMainThread(() => ViewAttachments.HeightRequest = 0);

            await ViewModel.Refresh();

            if (ViewModel.NewsItem != null)
            {
                // Registered under the item's Uuid so that later changes to that item can reach
                // this view model; OnDisappearing unregisters it.
                App.Instance.ViewModelManager.AddViewModel(ViewModel.NewsItem.Uuid, ViewModel);

                FIRInstance.Get().LogAnalyticsEvent("NewsItem_View",
                    new Dictionary <string, object>() {
                        { "NewsItemID", ViewModel.NewsItem.Uuid },
                        { "Title", ViewModel.NewsItem.Title } 
                    });
            }

            // Show the view attachments button only if there are attachments
            if (ViewModel.Attachments.Count > 0) Device.BeginInvokeOnMainThread(() => ViewAttachments.HeightRequest = -1);

            // Make sure the main image gets refreshed if it finishes its download after the page is rendered
            if (ViewModel.MainImage != null)
                App.Instance.ViewModelManager.AddViewModel(ViewModel.MainImage.Uuid, ViewModel);

        }

        /// <summary>
        /// Declared async void because it is an event handler, and it uses the ViewModel set in
        /// InitWithNewsItem.
        /// </summary>
        async void ViewAttachments_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new NewsItemAttachments(ViewModel.NewsItem));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Returns at once if the item has not loaded yet; otherwise it re-adds the
            // registrations that OnDisappearing removed, such as after coming back from the
            // attachments page.
            Task.Run(AttachViewModel);
            FIRInstance.Get().SetCurrentScreen("NewsItemDetails", "NewsItemDetails");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Nothing was registered when the item never loaded.
            if (ViewModel == null) return;

            if (ViewModel.NewsItem != null)
                App.Instance.ViewModelManager.RemoveViewModel(ViewModel.NewsItem.Uuid, ViewModel);
            if (ViewModel.MainImage != null)
                App.Instance.ViewModelManager.RemoveViewModel(ViewModel.MainImage.Uuid, ViewModel);
        }
    }
}
