/*
 * Shows the paddock location list page. The constructor creates a view model and binds the list,
 * the filter box and the empty-state label to it. It also wires up the tap, pull-to-refresh and
 * text-change handlers. Filter text is passed to the view model's search. Tapping a row looks up
 * the team by car number and opens its details page. The view model is registered with the app's
 * view model manager only while the page is shown, under a key shared by the appearing and
 * disappearing handlers.
 */
using System;
using TelviLix.Converters;
using TelviLix.Models;
using TelviLix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaddockList : FenvavelContentPage
    {

        PaddockListViewModel PaddockListVM;

        /// <summary>
        /// Both the add and remove calls use this key, so they refer to the same registration.
        /// </summary>
        private static readonly string ViewModelKey = typeof(PaddockLocation).Name;
        
        public PaddockList()
        {
            InitializeComponent();

            PaddockListVM = new PaddockListViewModel();
            
            BindingContext = PaddockListVM;

            paddockListOutputList.SetBinding(ListView.ItemsSourceProperty, nameof(PaddockListVM.PaddockLocations));
            paddockListOutputList.ItemTapped += PaddockListOutputList_ItemTapped;
            paddockListOutputList.IsPullToRefreshEnabled = true;
            // Pull-to-refresh awaits a full sync before calling EndRefresh, so the refresh
            // indicator stays up until the sync finishes.
            paddockListOutputList.Refreshing += async (sender, e) => { await App.Instance.RestClient.SyncAll(false, false); paddockListOutputList.EndRefresh(); };

            TeamFilter.BackgroundColor = SeriesGlobals.PrimaryColor;
            TeamFilter.TextChanged += TeamFilter_TextChanged;

            if (Device.RuntimePlatform == Device.Android)
            {
                TeamFilter.TextColor = Color.White;
                TeamFilter.PlaceholderColor = Color.FromRgba(255, 255, 255, 180);
                TeamFilter.HeightRequest = 42;
            }

            // The list and the empty message bind to the same collection through converters with
            // opposite arguments (false and true), so both visibilities update whenever the
            // collection changes.
            paddockListOutputList.SetBinding(IsVisibleProperty, nameof(PaddockListVM.PaddockLocations), converter: new ListToBoolConverter(false));
            emptyMessage.SetBinding(IsVisibleProperty, nameof(PaddockListVM.PaddockLocations), converter: new ListToBoolConverter(true));
            // The message depends on the search text: a blank query means there is no data yet,
            // while any other query means the search matched nothing.
            emptyMessage.SetBinding(Label.TextProperty, nameof(PaddockListVM.SearchQuery), converter: new EmptyListMessageConverter());
        }

        private async void PaddockListOutputList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            var paddockLoc = e.Item as PaddockLocation;
            // Rows without a car number are ignored. If no team is found for the number, the page
            // does not navigate.
            if (paddockLoc != null && paddockLoc.CarNum.HasValue) {
                CompetitionTeam compTeam = await CompetitionTeam.GetByCarNumAsync(paddockLoc.CarNum.Value);
                if (compTeam != null)
                    await Navigation.PushAsync(new TeamDetails(compTeam));
            }
        }

        private void TeamFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            PaddockListVM.UpdateSearch(e.NewTextValue);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.Instance.ViewModelManager.AddViewModel(ViewModelKey, PaddockListVM);
            FIRInstance.Get().SetCurrentScreen("Paddock List", "PaddockList");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.Instance.ViewModelManager.RemoveViewModel(ViewModelKey, PaddockListVM);
        }

        private class EmptyListMessageConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // A null or whitespace-only query produces the "not added yet" message.
                if (string.IsNullOrWhiteSpace((string)value))
                {
                    return "No paddock assignments have been added to this competition yet.  Please check again closer to competition time!";
                }
                else
                {
                    return "Nothing matches your search criteria";
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The binding is one-way, so conversion back is never needed.
                return null;
            }
        }
    }
}
