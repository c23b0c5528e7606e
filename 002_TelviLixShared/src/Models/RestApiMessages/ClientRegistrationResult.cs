namespace TelviLix.Shared.Models.RestApiMessages {
/// <summary>
/// The server's answer to a ClientRegistration: who the app user is and the token it sends from then on.
/// </summary>
public class ClientRegistrationResult {
		public string AppUserGuid { get; set; }
		public string AuthToken { get; set; }
	}
}
