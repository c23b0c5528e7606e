namespace TelviLix.Shared.Models.RestApiMessages {
/// <summary>
/// Sent to POST api/Feedback: the user's suggestions or the diagnostics report.
/// </summary>
public class FeedbackSubmission {
		public string AppUserGuid { get; set; }
		public string SeriesGroupName { get; set; }
		public string Rating { get; set; }
		public string Comments { get; set; }
		public string ContactRequested { get; set; }
	}
}
