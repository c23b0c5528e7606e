using System;

namespace TelviLix.Shared.Models {
/// <summary>
/// Attached files linked to newsItems.
/// </summary>
public class NewsItemFiles {
		public Guid NewsItemID { get; set; }
		public Guid FileItemID { get; set; }
	}
}
