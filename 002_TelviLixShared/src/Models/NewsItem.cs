using System;

namespace TelviLix.Shared.Models {
public class NewsItem {
		/// <summary>
		/// The primary key uuid for the news item
		/// </summary>
		public Guid NewsItemID { get; set; }

		/// <summary>
		/// If SourceEntity=SERIESGROUP, this is the short name for the SeriesGroup.
		/// </summary>
		public string SeriesGroupName { get; set; }

		/// <summary>
		/// For news items that apply to a specific competition, this is the competitionID key for that competition.
		/// </summary>
		public Guid? CompetitionID { get; set; }

		/// <summary>
		/// Where the news item comes from, currently one of GLOBAL, SERIESGROUP or COMPETITION.
		/// </summary>
		public string SourceEntity { get; set; }

		public string Title { get; set; }
		public string Summary { get; set; }
		public System.DateTime CreationDate { get; set; }
		public string CreatedByUsername { get; set; }
		public string StatusCode { get; set; }

		/// <summary>
		/// Post-dated news items will not be shown or pushed to users until this date/time. Note that this is relative to the server timezone.
		/// </summary>
		public DateTime? PostDate { get; set; }

		public string LastAction { get; set; }
		public string LastActionUsername { get; set; }
		public System.DateTime LastActionDate { get; set; }

		/// <summary>
		/// Markdown that contains the news item body.
		/// </summary>
		public string BodyMarkdown { get; set; }

		public string BodyHtml { get; set; }

		/// <summary>
		/// An optional image related to the news item.
		/// </summary>
		public Guid? MainImageFileID { get; set; }

		/// <summary>
		/// REQUIRED, because it's needed for lookup with iOS Notification. IDs are only unique within the category. Should be one of GENERAL, MORNING_MEETING, STATIC_TEST, TBD
		/// </summary>
		public string Category { get; set; }

		/// <summary>
		/// Valid strings:
		/// 1. GENERAL_IMPORTANT - general, using main notification queue. Always limited to within 150km of the venue.
		/// 2. WHEREEVER_YOU_ARE - Information that is not specific to a location and can be applied to anyone who cares. E.g. Rules update. Always users within 80,000-km (whole globe)
		/// 3. GENERAL - essentially the same thing but perhaps less grave. Normally sent within just 150km of the venue.
		/// 4. TEST_MORNING_MEETING - when the morning meeting critical trigger occurs, notify anyone with FCM enabled. Notify anyone within 150Km.
		/// 5. STATIC_TEST_STARTED - when the static test starts, notify anyone BUT WHERE have had the static test finish notification within last 5-mins (and not sent this one before!)
		/// 6. STATIC_TEST_FINISHED - when the static test completes, notify anyone in the paddock that has NOT had this notification in the last 5-mins.
		/// </summary>
		public string PushType { get; set; }

		/// <summary>
		/// A number hard-limiting how the distance from the venue that a person must be to receive the push notification. Effectively silly to include this field if they aren't in the cars. General cases will likely be 150km of the venue, but morning meeting should have no effective limit (ie. 80,000,000)
		/// </summary>
		public string PushLimitRadiusKm { get; set; }

		public string CompOfficialTitle { get; set; }
		public string CompShortTitle { get; set; }
		public string Scope { get; set; }
		public string AuthorFullName { get; set; }
	}
}
