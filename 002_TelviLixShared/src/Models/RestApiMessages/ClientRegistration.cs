namespace TelviLix.Shared.Models.RestApiMessages {
/// <summary>
/// Sent to POST api/Clients by an app instance on its first sync.
/// </summary>
public class ClientRegistration {
		public string AppInstanceID { get; set; }
		public string SeriesGroupName { get; set; }
	}
}
