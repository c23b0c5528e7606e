using System;

namespace TelviLix.Shared.Models {
/// <summary>
/// Attached files linked to info pages.
/// </summary>
public class InfoPageFiles {
		public Guid InfoPageID { get; set; }
		public Guid FileItemID { get; set; }
	}
}
