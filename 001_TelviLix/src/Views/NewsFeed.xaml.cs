/*
 * Builds a view model for a news list and binds a competition title label and a pull-to-refresh
 * list to it in code rather than in XAML. Refreshing awaits a full sync through the app's REST
 * client before ending the spinner. Tapping an item pushes a detail page for it. Each time the
 * page appears, the view model is registered with the app's manager.
 */
using TelviLix.Converters;
using TelviLix.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelviLix.ViewModels;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsFeed : FenvavelContentPage
    {
        private NewsFeedViewModel NewsFeedVm;
        /// <summary>
        /// The key is the name of the NewsItem type, so every appearance registers under the same
        /// key.
        /// </summary>
        private static readonly string ViewModelKey = typeof(NewsItem).Name;

        public NewsFeed()
        {
            InitializeComponent();
            NewsFeedVm = new NewsFeedViewModel();
            CompetitionTitle.BackgroundColor = SeriesGlobals.PrimaryColor;
            CompetitionTitle.BindingContext = NewsFeedVm;
            CompetitionTitle.SetBinding(Label.TextProperty, "SelectedCompetition.OfficialTitle", converter: new CompetitionTitleConverter());
            CompetitionTitle.SetBinding(IsVisibleProperty, "SelectedCompetition", converter: new NullToBoolConverter());
            newsItemOutputList.BindingContext = NewsFeedVm;
            newsItemOutputList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "NewsItems");
            newsItemOutputList.ItemTapped += NewsItemOutputList_ItemTapped;
            newsItemOutputList.IsPullToRefreshEnabled = true;
            newsItemOutputList.Refreshing += async (sender, e) => {
                await App.Instance.RestClient.SyncAll(false, false);
                // The list stays in its refreshing state until this runs, so it must follow the
                // awaited sync.
                newsItemOutputList.EndRefresh();
            };
        }

        private async void NewsItemOutputList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The logo is only hidden when this page sits directly inside a HomeNavigationPage.
            if (Parent is HomeNavigationPage homeNav)
                homeNav.LogoIsVisible = false;

            // The cast requires every bound item to be a NewsItem; any other type throws
            // InvalidCastException.
            await Navigation.PushAsync(new NewsItemDetails((NewsItem)e.Item));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Instance.ViewModelManager.AddViewModel(ViewModelKey, NewsFeedVm);
            FIRInstance.Get().SetCurrentScreen("News Feed", "NewsFeed");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
