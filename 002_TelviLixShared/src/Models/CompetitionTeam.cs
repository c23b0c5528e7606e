/*
 * Links a team to a competition by car number and series, with registration state and audit
 * fields. Alongside the keys and codes it carries display text such as class and status names,
 * competition titles and author name.
 */
namespace TelviLix.Shared.Models {

public class CompetitionTeam {
		/// <summary>
		/// Its own key, separate from the CompetitionID and TeamID that it joins.
		/// </summary>
		public System.Guid CompetitionTeamID { get; set; }
		public System.Guid CompetitionID { get; set; }
		public System.Guid TeamID { get; set; }
		public string SeriesCode { get; set; }
		public int CarNum { get; set; }
		public string SchoolName { get; set; }
		public string TeamName { get; set; }
		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string LastActionUsername { get; set; }
		public bool Registered { get; set; }
		/// <summary>
		/// ClassCode and RegStatus hold codes, while ClassShortName and RegStatusName below carry
		/// their display names.
		/// </summary>
		public string ClassCode { get; set; }
		public string RegStatus { get; set; }
		public string ClassShortName { get; set; }
		public string RegStatusName { get; set; }
		public string CompOfficialTitle { get; set; }
		public string CompShortTitle { get; set; }
		public string AuthorFullName { get; set; }
	}
}
