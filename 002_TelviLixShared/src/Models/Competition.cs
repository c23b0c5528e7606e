/*
 * Describes one competition in a series and season, with titles, optional start and end dates and
 * optional coordinates.
 */
using System;

namespace TelviLix.Shared.Models {
public class Competition {
		public System.Guid CompetitionID { get; set; }
		public string SeriesCode { get; set; }
		public string SeriesGroupName { get; set; }
		public int SeasonYear { get; set; }
		public string OfficialTitle { get; set; }
		public string ShortTitle { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		/// <summary>
		/// Latitude and Longitude are nullable independently, so either may be missing.
		/// </summary>
		public double? Latitude { get; set; }
		public double? Longitude { get; set; }
	}
}
