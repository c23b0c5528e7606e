using System;

namespace TelviLix.Shared.Models {
public class Schedule
	{
		/// <summary>
		/// The primary key uuid for the schedule
		/// </summary>
		public Guid ScheduleID { get; set; }

		/// <summary>
		/// Reference to the relevant competition.
		/// </summary>
		public Guid CompetitionID { get; set; }

		/// <summary>
		/// The official title for this schedule.  Example: "Full Schedule", "Transporter Deliveries & Set-up", "Vehicle Dynamics & Endurance Details", "Results, Awards & Presentations"
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// If the app is able to read my schedules and provide important features based on current time then this needs to be <see cref="EVENT"/> schedules for the main public-facing schedules. Maybe also create <see cref="TEAM"/> schedules for meetings, and <see cref="OFFICIAL"/> schedules for the officials' schedules.
		/// </summary>
		public string ScheduleType { get; set; }

		/// <summary>
		/// Publish status of the schedule: REVIEW, ACTIVE, HIDDEN
		/// </summary>
		public string StatusCode { get; set; }

		/// <summary>
		/// If printing and showing multiple schedules, this controls their order.
		/// </summary>
		public int SortOrder { get; set; }

		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string LastActionUsername { get; set; }

		/// <summary>
		/// Optional: If there is an official PDF of the schedule type uploaded, we can attach it here as an alternative means of presenting it in place of the schedule data.
		/// </summary>
		public Guid? FileItemID { get; set; }

		public string CompOfficialTitle { get; set; }
		public string CompShortTitle { get; set; }
		public string AuthorFullName { get; set; }
	}
}
