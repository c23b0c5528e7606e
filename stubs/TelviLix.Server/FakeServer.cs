/*
 * Stand-in for the series' content server and its scoring server: a small HTTP server on this
 * machine that answers the calls the app makes (shared/PLAN.md, "The server protocol") from the
 * ServerData it is given. It registers app instances, serves sync bundles of the rows changed after
 * `since`, single posts, info pages and teams with what they use, the scoring server's car
 * activities, and files; it keeps and prints the feedback and page views it is sent. Anything it
 * does not hold is 404.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelviLix.Shared.Bundles;
using TelviLix.Shared.Models;
using TelviLix.Shared.Models.RestApiMessages;

namespace TelviLix.Server
{
    public class FakeServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly Action<string> print;

        public ServerData Data { get; }
        public List<ClientRegistration> Registrations { get; } = new List<ClientRegistration>();
        public List<FeedbackSubmission> Feedback { get; } = new List<FeedbackSubmission>();
        public List<PageView> PageViews { get; } = new List<PageView>();

        public FakeServer(ServerData data, Action<string> print)
        {
            Data = data;
            this.print = print;
        }

        /// <summary>
        /// Starts answering at the address, such as http://127.0.0.1:5080/.
        /// </summary>
        public void Start(string url)
        {
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Answer(context));
                }
            });
        }

        public void Stop() => listener.Close();

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            try
            {
                string body = null;
                if (request.HasEntityBody)
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                var answer = Route(request.HttpMethod, request.Url.AbsolutePath, request.QueryString["since"], body);
                status = answer == null ? 404 : 200;
                var bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(answer == null ? "Not found" : JsonConvert.SerializeObject(answer));
                context.Response.StatusCode = status;
                context.Response.ContentType = answer is byte[] ? "application/octet-stream" : "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                status = 500;
                context.Response.StatusCode = status;
                print($"server: {e}");
            }
            context.Response.Close();
            print($"server: {request.HttpMethod} {request.Url.PathAndQuery} -> {status}");
        }

        /// <summary>
        /// The answer to one call: a bundle or message to send as JSON, a file's bytes, or null for 404.
        /// </summary>
        object Route(string method, string path, string since, string body)
        {
            path = Uri.UnescapeDataString(path);
            Match match;
            if (method == "POST")
            {
                switch (path)
                {
                    case "/api/Clients":
                        var registration = JsonConvert.DeserializeObject<ClientRegistration>(body);
                        lock (Registrations) Registrations.Add(registration);
                        print($"server: registered app instance {registration.AppInstanceID}");
                        return new ClientRegistrationResult { AppUserGuid = Guid.NewGuid().ToString(), AuthToken = Guid.NewGuid().ToString("N") };
                    case "/api/Feedback":
                        var feedback = JsonConvert.DeserializeObject<FeedbackSubmission>(body);
                        lock (Feedback) Feedback.Add(feedback);
                        print($"server: feedback from {feedback.AppUserGuid}: {feedback.Comments}");
                        return new { Stored = true };
                    case "/api/PageViews":
                        var pageView = JsonConvert.DeserializeObject<PageView>(body);
                        lock (PageViews) PageViews.Add(pageView);
                        print($"server: page view {pageView.PageName} {pageView.ResourceID}");
                        return new { Stored = true };
                }
                return null;
            }

            if ((match = Regex.Match(path, "^/api/SeriesGroup/[^/]+/Sync$")).Success)
                return Sync(since == null ? (DateTime?)null : DateTime.Parse(since, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
            if ((match = Regex.Match(path, "^/api/SeriesGroup/[^/]+/MenuItems$")).Success)
                return new MenuItemBundle { MenuItems = Data.MenuItems };
            if ((match = Regex.Match(path, "^/api/News/([^/]+)$")).Success)
                return NewsItem(match.Groups[1].Value);
            if ((match = Regex.Match(path, "^/api/InfoPage/([^/]+)$")).Success)
                return Data.InfoPages.TryGetValue(match.Groups[1].Value, out var page)
                    ? new InfoPageBundle { InfoPages = { [page.InfoPageID.ToString()] = page } } : null;
            if ((match = Regex.Match(path, "^/api/CompetitionTeam/([^/]+)$")).Success)
                return Data.CompetitionTeams.TryGetValue(match.Groups[1].Value, out var team)
                    ? new CompetitionTeamBundle { CompetitionTeams = { [team.CompetitionTeamID.ToString()] = team } } : null;
            if ((match = Regex.Match(path, "/Comps/([^/]+)/CarActivities$")).Success)
                return new CarActivityBundle { CarActivities = Data.CarActivities.Where(a => a.Value.CompetitionID.ToString() == match.Groups[1].Value).ToDictionary(a => a.Key, a => a.Value) };
            if ((match = Regex.Match(path, "^/appcontent/([^/]+)$")).Success)
            {
                var file = Path.Combine(Data.FilesFolder ?? "", match.Groups[1].Value);
                return Data.FilesFolder != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            return null;
        }

        /// <summary>
        /// Every row changed after since (all rows without it), with a SyncChange naming each.
        /// </summary>
        SyncChangeBundle Sync(DateTime? since)
        {
            var eastern = TimeZoneInfo.FindSystemTimeZoneById("US/Eastern");
            var bundle = new SyncChangeBundle
            {
                ServerDateTime = DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, eastern), DateTimeKind.Unspecified),
                BackgroundSyncIntervalSeconds = Data.BackgroundSyncIntervalSeconds,
            };
            foreach (var table in typeof(SyncChangeBundle).GetProperties().Where(p => p.PropertyType.IsGenericType && p.Name != nameof(SyncChangeBundle.SyncChanges)))
            {
                var changed = (IDictionary)Activator.CreateInstance(table.PropertyType);
                foreach (DictionaryEntry row in (IDictionary)table.GetValue(Data))
                {
                    if (since != null && LastChanged(row.Value) is DateTime last && last <= since)
                        continue;
                    changed.Add(row.Key, row.Value);
                    var type = row.Value.GetType();
                    var key = type.GetProperty(type.Name + "ID") ?? type.GetProperty(nameof(Setting.SettingName));
                    if (key != null)
                    {
                        var change = new SyncChange { ChangeID = Guid.NewGuid(), ChangeDate = bundle.ServerDateTime, TableName = type.Name, PrimaryKeyValue = key.GetValue(row.Value).ToString() };
                        bundle.SyncChanges.Add(change.ChangeID.ToString(), change);
                    }
                }
                table.SetValue(bundle, changed);
            }
            return bundle;
        }

        /// <summary>
        /// The latest of a row's LastActionDate, LastModifiedDate and CreationDate; null for a row with none.
        /// </summary>
        static DateTime? LastChanged(object row)
        {
            var dates = new[] { "LastActionDate", "LastModifiedDate", "CreationDate" }
                .Select(name => row.GetType().GetProperty(name)?.GetValue(row))
                .OfType<DateTime>().ToList();
            return dates.Count == 0 ? (DateTime?)null : dates.Max();
        }

        /// <summary>
        /// A post with the files it uses (its main image and its attachments) and its attachment joins.
        /// </summary>
        NewsItemBundle NewsItem(string id)
        {
            if (!Data.NewsItems.TryGetValue(id, out var post))
                return null;
            var bundle = new NewsItemBundle { NewsItems = { [id] = post } };
            foreach (var join in Data.NewsItemFiles.Where(j => j.Value.NewsItemID == post.NewsItemID))
                bundle.NewsItemFiles.Add(join.Key, join.Value);
            var fileIds = bundle.NewsItemFiles.Values.Select(j => j.FileItemID).Append(post.MainImageFileID ?? Guid.Empty).ToList();
            foreach (var file in Data.FileItems.Where(f => fileIds.Contains(f.Value.FileItemID)))
                bundle.FileItems.Add(file.Key, file.Value);
            return bundle;
        }
    }
}
