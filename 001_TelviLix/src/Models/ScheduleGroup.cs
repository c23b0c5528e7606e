/*
 * Holds a list of schedule items under one day heading, with the day's title, its start date and
 * an Expanded flag for display.
 */
using System;
using System.Collections.Generic;
using TelviLix.Shared.Models;

namespace TelviLix.Models
{
    public class ScheduleGroup : List<ScheduleItem>
    {
        public string DayTitle { get; set; }
        public DateTime DayStartDate { get; set; }
        public bool Expanded { get; set; }

        public ScheduleGroup(string title, DateTime dayStartDate)
        {
            DayTitle = title;
            DayStartDate = dayStartDate;
        }
    }
}
