/*
 * Describes one activity record for a car number within a competition, with an activity code,
 * free-text Data and Descr, an Active flag and an optional expiry.
 */
using System;

namespace TelviLix.Shared.Models {
public class CarActivity {
		public System.Guid CarActivityID { get; set; }
		public int CarNum { get; set; }
		public string ActivityCode { get; set; }
		public System.DateTime CreationDate { get; set; }
		public bool Active { get; set; }
		public string Location { get; set; }
		/// <summary>
		/// Nullable, so a record can have no expiry date at all.
		/// </summary>
		public DateTime? ExpireDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string Data { get; set; }
		public System.DateTime LastModifiedDate { get; set; }
		public string Descr { get; set; }
		public string Scope { get; set; }
		public System.Guid CompetitionID { get; set; }
	}
}
