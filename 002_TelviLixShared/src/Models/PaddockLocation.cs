/*
 * Places a titled location in a competition's paddock, optionally tied to a car number, team and
 * school, with a note, status, audit fields and display text for the competition and author.
 */
using System;

namespace TelviLix.Shared.Models {
public class PaddockLocation {
		public Guid PaddockLocationID { get; set; }
		public Guid CompetitionID { get; set; }
		public string LocationTitle { get; set; }

		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string LastActionUsername { get; set; }
		/// <summary>
		/// CarNum and TeamID are nullable here, unlike in CompetitionTeam, so a location need not
		/// belong to a team.
		/// </summary>
		public int? CarNum { get; set; }
		public Guid? TeamID { get; set; }
		public string SchoolName { get; set; }
		public string Note { get; set; }
		public string StatusCode { get; set; }
		public string CompOfficialTitle { get; set; }
		public string CompShortTitle { get; set; }
		public string AuthorFullName { get; set; }
	}
}
