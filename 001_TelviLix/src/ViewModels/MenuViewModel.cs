/*
 * Builds the side menu: the selected competition first, then every menu item, each with an
 * unread-count badge where one applies. Choosing a competition stores the selection and then asks
 * the ViewModelManager to refresh every active view model, so open pages reload for that
 * competition.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;
using MenuItem = TelviLix.Models.MenuItem;

namespace TelviLix.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        public List<IBaseModel> menuItems;

        public List<IBaseModel> MenuItems
        {
            get { return menuItems; }
            set { SetProperty(ref menuItems, value); }
        }

        public MenuViewModel()
        {
            menuItems = new List<IBaseModel>();
            Task.Run(async () => await Refresh());
        }

        public async void SelectCompetition(string compTitle)
        {
            await Competition.SetSelected(compTitle);
            // Runs only after SetSelected completes, so the refreshed view models read the new
            // selection.
            App.Instance.ViewModelManager.RefreshAllActive();
        }

        public async override Task Refresh()
        {
            var items = new List<IBaseModel>();

            var menuItems = await MenuItem.GetAllAsync();

            // Check unread news count - iterate over list and add badge to news
            var newNewsItems = await NewsItem.GetNewCount();
            var newSchedules = await Schedule.GetNewCount();
            var newMaps = await Map.GetNewCount();

            // Each item gets at most one badge, chosen by its ResourceType. A count of 0, or any
            // other type, sets BadgeText to null. Example: 3 unread news items shows "3" on the
            // NewsFeed entry.
            foreach(var menuItem in menuItems) {
                if (menuItem.ResourceType == "NewsFeed" && newNewsItems > 0)
                    menuItem.BadgeText = newNewsItems.ToString();
                else if (menuItem.ResourceType == "MapList" && newMaps > 0)
                    menuItem.BadgeText = newMaps.ToString();
                else if (menuItem.ResourceType == "Schedules" && newSchedules > 0)
                    menuItem.BadgeText = newSchedules.ToString();
                else
                    menuItem.BadgeText = null;
            }

            items.AddRange(menuItems);

            var selectedComp = await Competition.GetSelectedAsync();
            // Inserted at index 0 so the competition entry heads the list.
            items.Insert(0, selectedComp);

            MenuItems = items;
        }
    }
}
