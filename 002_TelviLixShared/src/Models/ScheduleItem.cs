using System;

namespace TelviLix.Shared.Models {
public class ScheduleItem
	{
		/// <summary>
		/// The primary key uuid for the schedule item
		/// </summary>
		public Guid ScheduleItemID { get; set; }

		/// <summary>
		/// Reference to the schedule day that this item is part of.
		/// </summary>
		public Guid ScheduleDayID { get; set; }

		public string StatusCode { get; set; }

		public int SortOrder { get; set; }

		public string ItemStyle { get; set; }

		public string ColumnData1 { get; set; }
		public string ColumnData2 { get; set; }
		public string ColumnData3 { get; set; }
		public string ColumnData4 { get; set; }

		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string LastActionUsername { get; set; }
		public string DayTitle { get; set; }
		public Guid ScheduleID { get; set; }
	}
}
