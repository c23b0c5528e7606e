using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.ViewModels;
using TelviLix.Views.CustomCells;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelviLix.Views.CustomRenderers;
using MenuItem = TelviLix.Models.MenuItem;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuList : FenvavelContentPage
    {
        MenuViewModel MenuVM { get; set; }
        public MenuList()
        {
            InitializeComponent();
            MenuVM = new MenuViewModel();

            // This should, in theory, subscribe the MenuViewModel to all objects that change 
            // and any time one of them changes, it will refresh the menu items
            // This also allows us to subscribe to individual items.  Our menu
            // Is interested in updates to all models.  If we were interested in
            // updates to just Map, we would subscribe to viewModelKey: typeof(TelviLix.Models.Map).Name
            App.Instance.ViewModelManager.AddViewModel(key: typeof(MenuItem).Name, vm: MenuVM);
            App.Instance.ViewModelManager.AddViewModel(key: typeof(Competition).Name, vm: MenuVM);
            App.Instance.ViewModelManager.AddViewModel(key: typeof(NewsItem).Name, vm: MenuVM);
            App.Instance.ViewModelManager.AddViewModel(key: typeof(Map).Name, vm: MenuVM);
            App.Instance.ViewModelManager.AddViewModel(key: typeof(Schedule).Name, vm: MenuVM);
            
            listView.BackgroundColor = SeriesGlobals.PrimaryColor;
            

            listView.ItemTemplate = new MenuDataTemplateSelector();
            listView.BindingContext = MenuVM;
            
            listView.SetBinding(ListView.ItemsSourceProperty, nameof(MenuViewModel.MenuItems));
            listView.IsPullToRefreshEnabled = true;
            listView.Refreshing += async (sender, e) =>
            {
                await App.Instance.RestClient.SyncAll(includeFiles: true, force: false);
                await App.Instance.SetSelectedCompetition();
                listView.EndRefresh();
            };
        }

        public ListView GetListView()
        {
            return listView;
        }
    }
}
