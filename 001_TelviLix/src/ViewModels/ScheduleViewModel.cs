/*
 * Shows one schedule's days and items and, for smart schedules, folds them into collapsible day
 * groups with optional notes. The constructor stores the schedule and starts a background Refresh
 * that loads days and items by ScheduleID. Groupings are built only when IsSmartSchedule is true.
 * Toggling a day flips its Expanded flag and rebuilds every group. Each rebuild copies Expanded
 * from the previous group with the same DayTitle, so the state survives both toggles and
 * refreshes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class ScheduleViewModel : BaseViewModel
    {
        private List<ScheduleDay> scheduleDays;

        public List<ScheduleDay> ScheduleDays
        {
            get { return scheduleDays; }
            set { SetProperty(ref scheduleDays, value); }
        }

        private List<ScheduleItem> scheduleItems;

        public List<ScheduleItem> ScheduleItems
        {
            get { return scheduleItems; }
            set { SetProperty(ref scheduleItems, value); }
        }

        private FileItem pdf;

        public FileItem PDF
        {
            get { return pdf; }
            set { SetProperty(ref pdf, value); }
        }

        private List<ScheduleGroup> scheduleGroupings;

        public List<ScheduleGroup> ScheduleGroupings
        {
            get { return scheduleGroupings; }
            set { SetProperty(ref scheduleGroupings, value); }
        }

        private Schedule currentSchedule;

        public Schedule CurrentSchedule
        {
            get { return currentSchedule; }
            set { SetProperty(ref currentSchedule, value); }
        }

        public ScheduleViewModel(Schedule schedule)
        {
            this.currentSchedule = schedule;
            this.scheduleDays = new List<ScheduleDay>();
            this.scheduleItems = new List<ScheduleItem>();
            Task.Run(async () => await Refresh());
        }

        public async override Task Refresh()
        {
            this.ScheduleDays = await ScheduleDay.GetAllForScheduleAsync(CurrentSchedule.ScheduleID);
            this.ScheduleItems = await ScheduleItem.GetAllForSchedule(CurrentSchedule.ScheduleID);
            if (CurrentSchedule.IsSmartSchedule())
                this.GenerateScheduleGroupings();
        }

        /// <summary>
        /// Expects ScheduleGroupings to be built already; every group whose DayTitle matches is
        /// flipped before the rebuild.
        /// </summary>
        public void ToggledGroupingExpansion(string dayTitle) {
            foreach (var scheduleGroup in ScheduleGroupings) {
                if (scheduleGroup.DayTitle == dayTitle)
                    scheduleGroup.Expanded = !scheduleGroup.Expanded;
            }
            this.GenerateScheduleGroupings();
        }

        /// <summary>
        /// Sorts the items by schedule day, and then builds titled quarter-sized headers in between each day (if there's more than one day)
        /// Also note any "day notes" that are attached to each day, if exists
        /// </summary>
        private void GenerateScheduleGroupings()
        {
            var groupings = new List<ScheduleGroup>();
            // Items are sorted by SortOrder before grouping by DayTitle, and grouping keeps that
            // order inside each day.
            var groupByDay = ScheduleItems.OrderBy(x => x.SortOrder).GroupBy(x => x.DayTitle);
            foreach (var dayItems in groupByDay)
            {
                // The day record is found through the first item's ScheduleDayID, so ScheduleDays
                // must hold a day for each group.
                var day = this.ScheduleDays.Find(d => d.ScheduleDayID == dayItems.First().ScheduleDayID);
                var dayGroup = new ScheduleGroup(dayItems.Key, day.DayStartDate);
                if (this.ScheduleGroupings != null) {
                    var existingDayGroup = this.ScheduleGroupings.Where(s => s.DayTitle == dayItems.Key).FirstOrDefault();
                    if (existingDayGroup != null)
                        dayGroup.Expanded = existingDayGroup.Expanded;
                }

                // A collapsed day keeps its header but holds no rows. An expanded day gets the top
                // note, its items, then the bottom note, and each note is skipped when blank.
                if (dayGroup.Expanded) {
                    if (!string.IsNullOrWhiteSpace(day.TopNote)) {
                        dayGroup.Add(new ScheduleItem() { ColumnData1 = "Note:", ColumnData2 = day.TopNote });
                    }

                    foreach (var item in dayItems) {
                        dayGroup.Add(item);
                    }

                    if (!string.IsNullOrWhiteSpace(day.BottomNote))
                    {
                        dayGroup.Add(new ScheduleItem() { ColumnData1 = "Note:", ColumnData2 = day.BottomNote });
                    }
                }

                groupings.Add(dayGroup);
            }
            // Groups are finally ordered by DayStartDate, so a day whose items have low SortOrder
            // values still appears in calendar position.
            this.ScheduleGroupings = groupings.OrderBy(d => d.DayStartDate).ToList();
        }
    }
}
