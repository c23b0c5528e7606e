using System;

namespace TelviLix.Shared.Models {
public class ScheduleDay
	{
		/// <summary>
		/// The primary key uuid for the schedule day
		/// </summary>
		public Guid ScheduleDayID { get; set; }

		/// <summary>
		/// Reference to the schedule that this day is part of.
		/// </summary>
		public Guid ScheduleID { get; set; }

		public string StatusCode { get; set; }

		/// <summary>
		/// The title of the day. E.g. Thursday, July 9 2020
		/// </summary>
		public string DayTitle { get; set; }

		/// <summary>
		/// The date/time that the day's schedule starts
		/// </summary>
		public System.DateTime DayStartDate { get; set; }

		/// <summary>
		/// The date/time that the day's schedule ends
		/// </summary>
		public System.DateTime DayEndDate { get; set; }

		public string ColumnHeader1 { get; set; }
		public string ColumnHeader2 { get; set; }
		public string ColumnHeader3 { get; set; }
		public string ColumnHeader4 { get; set; }

		public string TopNote { get; set; }

		public string BottomNote { get; set; }

		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string LastActionUsername { get; set; }
	}
}
