using System;

namespace TelviLix.Shared.Models {
public class InfoPage {
		/// <summary>
		/// The primary key uuid for the infoPage
		/// </summary>
		public Guid InfoPageID { get; set; }

		/// <summary>
		/// For global info pages, this is the short name for the SeriesGroup.
		/// </summary>
		public string SeriesGroupName { get; set; }

		/// <summary>
		/// For info pages that apply to a specific competition, this is the competitionID key for that competition.
		/// </summary>
		public Guid? CompetitionID { get; set; }

		/// <summary>
		/// The title of the information page, as shown on the page.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// A slightly shorter version of the title, scuh as for display on a button or nav bar.
		/// </summary>
		public string MenuTitle { get; set; }

		/// <summary>
		/// Publish status of the page: REVIEW, ACTIVE, HIDDEN
		/// </summary>
		public string StatusCode { get; set; }

		/// <summary>
		/// A short-name for the category of information.
		/// </summary>
		public string Category { get; set; }

		/// <summary>
		/// The date and time when this infopage should start appearing in the list
		/// </summary>
		public DateTime? PostDate { get; set; }

		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public string LastActionUsername { get; set; }
		public System.DateTime LastActionDate { get; set; }

		/// <summary>
		/// For infopages, the content is written in Markdown.
		/// </summary>
		public string BodyMarkdown { get; set; }

		public string BodyHtml { get; set; }
		public string CompOfficialTitle { get; set; }
		public string CompShortTitle { get; set; }
		public string Scope { get; set; }
		public string AuthorFullName { get; set; }
	}
}
