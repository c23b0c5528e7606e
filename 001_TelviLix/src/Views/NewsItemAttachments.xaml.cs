/*
 * Lists a news item's attachments from a bound view model and, on tap, pushes a new page that
 * previews the chosen file. PDFs use the platform's IPdfViewer service, images go into a
 * ZoomableWebView, and other types only raise an alert. While the page is visible, the view model
 * is refreshed in the background and registered with the app's ViewModelManager, then removed when
 * the page goes away. Every tap is logged as an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.ViewModels;
using TelviLix.Views.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsItemAttachments : FenvavelContentPage
    {
        /// <summary>
        /// Registration and removal both use this key, built from the FileItem type name.
        /// </summary>
        static readonly string ViewModelKey = typeof(FileItem).Name;

        NewsItemAttachmentsViewModel ViewModel;
        
        public NewsItemAttachments()
        {
            InitializeComponent();
        }
        
        public NewsItemAttachments(NewsItem newsItem) : this()
        {
            Title = newsItem.Title + " Attachments";
            
            ViewModel = new NewsItemAttachmentsViewModel(newsItem);
            BindingContext = ViewModel;
            // Binds by property name against the BindingContext set just above, so the list
            // follows the view model's Attachments collection.
            attachmentsOutputList.SetBinding(ItemsView<Cell>.ItemsSourceProperty,
                    nameof(ViewModel.Attachments));
            attachmentsOutputList.ItemTapped += AttachmentsOutputList_ItemTapped;
            
            attachmentsOutputList.IsPullToRefreshEnabled = true;
            attachmentsOutputList.Refreshing += async (sender, e) => 
            {
                await App.Instance.RestClient.SyncAll(false, false);
                // Stops the pull-to-refresh spinner only once the sync has completed.
                attachmentsOutputList.EndRefresh();
            };
        }

        private async void AttachmentsOutputList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var attachment = (FileItem)e.Item;
            View viewToLoad = null;

            if(attachment.ExtensionIsPdf())
            {
                viewToLoad = DependencyService.Get<IPdfViewer>().OpenPdf(attachment.LocalFilename(null, false));
            }
            else if(attachment.ExtensionIsImage())
            {            
                var webView = new ZoomableWebView(){
                    AssetPath = attachment.LocalFilename(null, true)
                };
                // On Android the source is replaced by an HTML page whose img tag scales the
                // picture to the view width; other platforms load only AssetPath.
                if(Device.RuntimePlatform == Device.Android)
                {
                    var img = $"<img style='max-width:100%; height:auto' src='{attachment.LocalFilename(null, true)}'/>";
                    var html = $"<html><body>{img}</body></html>";
                    webView.Source = new HtmlWebViewSource {Html = html};
                }
                viewToLoad = webView;
            }
            else 
            {
                await DisplayAlert("No Preview Available", $"Cannot preview an attachment of type {attachment.OriginalFileExt} from this device", "OK");
            }
            
            // Stays null for types with no preview, so after the alert no page is pushed.
            if(viewToLoad!=null)
            {
                var page = new ContentPage()
                {
                    Title = attachment.Title,
                    Content = viewToLoad
                };
                await Navigation.PushAsync(page);
            }
            
            // Runs after the preview or alert, so unsupported types are logged too.
            FIRInstance.Get().LogAnalyticsEvent("NewsItemAttachment_View", new Dictionary<string, object>()
            {
                {"FileItemID", attachment.Uuid},
                {"OriginalFileName", attachment.OriginalFilename},
                {"OriginalFileExt", attachment.OriginalFileExt},
            });
        }

        private async Task AttachViewModel()
        {
            await ViewModel.Refresh();
            if(ViewModel.NewsItem != null)
                App.Instance.ViewModelManager.AddViewModel(ViewModelKey, ViewModel);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();         
            // Not awaited, so the refresh and registration run off the UI thread and may finish
            // after the page is shown.
            Task.Run(AttachViewModel);
            FIRInstance.Get().SetCurrentScreen("News Item Attachments", "NewsItemAttachments");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Uses the same NewsItem check as AttachViewModel, so removal matches registration.
            if(ViewModel.NewsItem != null)
                App.Instance.ViewModelManager.RemoveViewModel(ViewModelKey, ViewModel);
        }
    }
}
