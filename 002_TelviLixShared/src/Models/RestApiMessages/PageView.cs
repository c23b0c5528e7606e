namespace TelviLix.Shared.Models.RestApiMessages {
/// <summary>
/// Sent to POST api/PageViews when a page opens a resource.
/// </summary>
public class PageView {
		public string AppUserGuid { get; set; }
		public string PageName { get; set; }
		public string ResourceID { get; set; }
	}
}
