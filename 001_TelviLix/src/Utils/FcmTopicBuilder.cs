/*
 * Builds Firebase Cloud Messaging topic names from series, competition and car values. Each part
 * is joined with "~" separators, and the result goes through one sanitizing step. Example: series
 * "Grand Prix" with no geofence gives "~GrandPrix~NewsItem", because the space is stripped.
 */
using System;
using System.Text.RegularExpressions;

namespace TelviLix.Utils
{
    // https://firebase.google.com/docs/cloud-messaging/concept-options#topics
    public static class FcmTopicBuilder
    {
        /// <summary>
        /// Removes any forbidden characters from a possible FCM Topic
        /// </summary>
        /// <param name="input">The string to be sanitized</param>
        static string Sanitize(string input)
        {
            // Each run of characters outside the allowed set is deleted rather than replaced, so
            // the "~" separators stay while spaces and similar characters vanish.
            return Regex.Replace(input, @"[^a-zA-Z0-9-_.~%]{1,900}", "");
        }

        public static string SeriesNewsItems(string seriesGroupName)
        {
            return Sanitize($"~{seriesGroupName}~NewsItem");
        }

        public static string CompetitionNewsItems(string seriesGroupName, string compId, int geofenceRadius = 0)
        {
            // A radius of 0 or below adds nothing; 250 appends "~Geofence~250".
            var geofencePortion = geofenceRadius > 0 ? $"~Geofence~{geofenceRadius}" : "";
            return Sanitize($"~{seriesGroupName}~Comp~{compId}~NewsItem{geofencePortion}");
        }

        public static string TeamActivities(string seriesGroupName, string compId, int carNum)
        {
            return Sanitize($"~{seriesGroupName}~Comp~{compId}~CarActivity~{carNum}");
        }
    }
}
