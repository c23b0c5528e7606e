using System;

namespace TelviLix.Shared.Models {
/// <summary>
/// Competition Map.
/// </summary>
public class Map {
		/// <summary>
		/// The primary key uuid for the Map
		/// </summary>
		public Guid MapID { get; set; }

		/// <summary>
		/// Reference to the relevant competition.
		/// </summary>
		public Guid CompetitionID { get; set; }
		/// <summary>
		/// The official title for this map file about a specific competition.  Example: "System Map", "Event Venue", "Team Paddock & Hospitality"
		/// </summary>
		public string MapTitle { get; set; }
		public string MapType { get; set; }
		public string StatusCode { get; set; }
		public int SortOrder { get; set; }
		/// <summary>
		/// Reference to file for this map
		/// </summary>
		public Guid FileItemID { get; set; }
		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string LastActionUsername { get; set; }
		public string CompOfficialTitle { get; set; }
		public string CompShortTitle { get; set; }
		public string AuthorFullName { get; set; }
	}
}
