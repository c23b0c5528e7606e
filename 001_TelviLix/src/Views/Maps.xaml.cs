/*
 * Shows the list of maps, refreshes it by a pull-to-refresh sync, and opens a tapped map as a PDF
 * or image preview on a pushed page. The constructor creates the page's MapViewModel, binds the
 * list and the empty-state label to its Maps collection, and wires up the tap and refresh
 * handlers. OnAppearing registers that view model with the app's ViewModelManager under the Map
 * type name, and OnDisappearing removes it, so it is registered only while the page is on screen.
 */
using TelviLix.Converters;
using TelviLix.Models;
using TelviLix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Maps : FenvavelContentPage
    {
        MapViewModel MapViewModel;
        /// <summary>
        /// The key is the Map model's type name, the same key MenuList uses when it registers for
        /// Map updates.
        /// </summary>
        static readonly string ViewModelKey = typeof(Map).Name;

        public Maps()
        {
            InitializeComponent();

            MapViewModel = new MapViewModel();
            BindingContext = MapViewModel;

            MapList.SetBinding(ListView.ItemsSourceProperty, nameof(MapViewModel.Maps));
            MapList.ItemTapped += MapList_ItemTapped;
            MapList.IsPullToRefreshEnabled = true;
            MapList.Refreshing += async (sender, e) =>
            {
                // The sync skips file downloads, and EndRefresh runs only after it completes, so
                // the refresh spinner stays until the sync is done.
                await App.Instance.RestClient.SyncAll(includeFiles: false, force: false);
                MapList.EndRefresh();
            };

            // The list and the empty message bind to the same collection with opposite converter
            // flags.
            MapList.SetBinding(ListView.IsVisibleProperty, nameof(MapViewModel.Maps), converter: new ListToBoolConverter(false));
            emptyMessage.SetBinding(Label.IsVisibleProperty, nameof(MapViewModel.Maps), converter: new ListToBoolConverter(true));
        }

        private async void MapList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var map = e.Item as Map;
            var file = await map.GetImage();
            View viewToLoad = null;

            // The map is marked seen and saved before its file type is checked, so even a file
            // that cannot be previewed counts as seen.
            map.Seen = true;
            await App.Instance.Database.Upsert(map);

            if (file.ExtensionIsPdf())
            {
                viewToLoad = DependencyService.Get<Injections.IPdfViewer>().OpenPdf(file.LocalFilename());
            }
            else if (file.ExtensionIsImage())
            {
                var webView = new CustomRenderers.ZoomableWebView
                {
                    AssetPath = file.LocalFilename(includePath: true)
                };

                if (Device.RuntimePlatform == Device.Android)
                {
                    // On Android the web view instead gets inline HTML whose img is capped at the
                    // screen width with height auto, keeping the aspect ratio.
                    var img = "<img style='max-width:100%; height:auto' src='" + file.LocalFilename(includePath: true) + "'/>";
                    var html = "<html><body>" + img + "</body></html>";

                    webView.Source = new HtmlWebViewSource
                    {
                        Html = html,
                    };
                }
                viewToLoad = webView;
            }
            else
            {
                await DisplayAlert("No Preview Available", $"Cannot preview an attachment of type {file.OriginalFileExt} from this device", "OK");
            }

            // Only a PDF or an image produces a view; the other case has already shown an alert
            // and stays on this page.
            if (viewToLoad != null)
            {
                await Navigation.PushAsync(new ContentPage
                {
                    Title = map.MapTitle,
                    Content = viewToLoad
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.Instance.ViewModelManager.AddViewModel(ViewModelKey, MapViewModel);
            FIRInstance.Get().SetCurrentScreen("Maps", "Maps");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.Instance.ViewModelManager.RemoveViewModel(ViewModelKey, MapViewModel);
        }
    }
}
