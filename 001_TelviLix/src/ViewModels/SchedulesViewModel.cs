/*
 * Holds the published schedules. The constructor starts with an empty list, and a background
 * Refresh replaces it with the result of Schedule.GetAllPublishedAsync. Nothing here filters or
 * sorts them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class SchedulesViewModel : BaseViewModel
    {
        private List<Schedule> schedules;

        public List<Schedule> Schedules
        {
            get { return schedules; }
            set { SetProperty(ref schedules, value); }
        }

        public SchedulesViewModel()
        {
            schedules = new List<Schedule>();
            Task.Run(async () => await Refresh());

        }

        public async override Task Refresh()
        {
            Schedules = await Schedule.GetAllPublishedAsync();
        }
    }
}
