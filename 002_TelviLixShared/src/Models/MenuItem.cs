using System;

namespace TelviLix.Shared.Models {
public class MenuItem {
		/// <summary>
		/// The primary key uuid for the menu
		/// </summary>
		public Guid MenuItemID { get; set; }

		/// <summary>
		/// For global menus (that apply to a whole SeriesGroup), this is the short name for the SeriesGroup.
		/// </summary>
		public string SeriesGroupName { get; set; }

		/// <summary>
		/// For menus that apply to a specific competition, this is the competitionID key for that competition.
		/// </summary>
		public Guid? CompetitionID { get; set; }

		/// <summary>
		/// The title of the menu item, as shown to the user in the menu.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Optional: Used for showing menu icons. E.g. MAP, MAIL, CARS, SCHEDULE. Normally just mapped to one of Material Design Icons.
		/// </summary>
		public string IconCode { get; set; }

		public string ResourceType { get; set; }
		public Guid? ResourceID { get; set; }
		public string ExternalUrl { get; set; }
		public string BadgeText { get; set; }
		public string BadgeColor { get; set; }
		public string CellColor { get; set; }
		public int SortOrder { get; set; }
		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string LastAction { get; set; }
		public System.DateTime LastActionDate { get; set; }
		public string LastActionUsername { get; set; }
		public bool IsVisible { get; set; }
		public bool VisibileIfNoCompetitions { get; set; }
	}
}
