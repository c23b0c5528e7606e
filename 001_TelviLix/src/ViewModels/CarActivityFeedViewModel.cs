/*
 * Loads every car activity and splits the activities into one group per calendar day for display.
 * The constructor starts a background Refresh, which fetches the activities and then calls
 * GenerateGroupings. Grouping has to follow the fetch because it reads CarActivities. Until that
 * finishes, CarActivities is empty and CarActivityGroupings is null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class CarActivityFeedViewModel : BaseViewModel
    {
        private List<CarActivity> carActivities;

        public List<CarActivity> CarActivities
        {
            get { return carActivities; }
            set { SetProperty(ref carActivities, value); }
        }

        private List<CarActivityGroup> carActivityGroupings;

        public List<CarActivityGroup> CarActivityGroupings
        {
            get { return carActivityGroupings; }
            set { SetProperty(ref carActivityGroupings, value); }
        }

        public CarActivityFeedViewModel()
        {
            carActivities = new List<CarActivity>();
            Task.Run(async () => await Refresh());
        }

        public async override Task Refresh()
        {
            CarActivities = await CarActivity.GetAllAsync();
            this.GenerateGroupings();
        }

        private void GenerateGroupings()
        {
            var groupings = new List<CarActivityGroup>();
            // Keyed by the date part of CreationDate, so activities at 09:00 and 17:00 on the same
            // day share one group.
            var groupByDate = new Dictionary<System.DateTime, CarActivityGroup>();
            foreach (var activity in CarActivities)
            {
                var date = activity.CreationDate.ToString("MM/dd/yyyy");

                // only compares to date, and ignores time
                if (groupByDate.ContainsKey(activity.CreationDate.Date))
                {
                    groupByDate[activity.CreationDate.Date].Add(activity);
                }
                else
                {
                    // The group's label is the MM/dd/yyyy text of the first activity seen for that
                    // day.
                    var dateGroup = new CarActivityGroup(date);
                    dateGroup.Add(activity);
                    groupByDate[activity.CreationDate.Date] = dateGroup;
                }
            }
            // Groups come out in the dictionary's enumeration order; no sort is applied here.
            foreach (var i in groupByDate)
            {
                groupings.Add(i.Value);
            }
            this.CarActivityGroupings = groupings;
        }
    }
}
