/*
 * Builds a fixed ServerData set for tests, with deterministic GUIDs and dates placed relative to
 * the current clock. Build writes entries into the ServerData dictionaries, each keyed by the
 * entity's GUID string. It also writes the stored files into the given folder, so that folder must
 * exist before Build is called. The small helpers set the fields each entity needs; most of them
 * tie their entity to the first competition or the smart schedule.
 */
using System;
using System.IO;
using TelviLix.Server;
using TelviLix.Shared.Models;

namespace TelviLix.Tests
{
    /// <summary>
    /// The server data most tests start from: two competitions of the current season (the first one
    /// is upcoming), news, menu, maps, schedules, teams, paddock spots, car activities, an info page
    /// and the files they use. Dates are the server's US-Eastern wall clock.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// The number fills the last 12-digit group, so Id(501) gives
        /// 00000000-0000-0000-0000-000000000501 and every test can name an entity by its number.
        /// </summary>
        public static Guid Id(int n) => new Guid($"00000000-0000-0000-0000-{n:D12}");
        /// <summary>
        /// Gives the same string form that Build uses as dictionary keys through id.ToString(), so
        /// Key(n) finds the entry added with Id(n).
        /// </summary>
        public static string Key(int n) => Id(n).ToString();

        /// <summary>
        /// Each read converts the current UTC time again. Build reads it once into a local so that
        /// post dates share one base, but the helpers' LastActionDate values read it again.
        /// </summary>
        public static DateTime ServerNow => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("US/Eastern"));

        /// <summary>
        /// The season that series with a 1 September new year are in now.
        /// </summary>
        public static int Season => DateTime.Now >= new DateTime(DateTime.Now.Year, 9, 1) ? DateTime.Now.Year + 1 : DateTime.Now.Year;

        /// <summary>
        /// IDs are grouped by hundreds: 1xx files, 2xx posts, 3xx info page, 4xx menu, 5xx maps,
        /// 6xx schedules and days, 7xx teams, 8xx paddock spots and 9xx car activities.
        /// </summary>
        public static readonly Guid Comp1 = Id(1), Comp2 = Id(2);
        public static readonly Guid PostImage = Id(101), Pdf = Id(102), Picture = Id(103), Text = Id(104), MapImage = Id(105), MapPdf = Id(106), SchedulePdf = Id(107);
        public static readonly Guid GeneralPost = Id(201), CompPost = Id(202), SponsorPost = Id(203), OtherCompPost = Id(204), DraftPost = Id(205), FuturePost = Id(206);
        public static readonly Guid InfoPageId = Id(301), SmartSchedule = Id(601), PdfSchedule = Id(602), Day1 = Id(611), Day2 = Id(612);

        public static readonly byte[] PngBytes = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP438AAAAQBAYDFKhhdAAAAAElFTkSuQmCC");
        /// <summary>
        /// These fixed bytes are written for every file whose extension is not png, including the
        /// txt document.
        /// </summary>
        public static readonly byte[] PdfBytes = System.Text.Encoding.ASCII.GetBytes("%PDF-1.1\n%%EOF\n");

        public static ServerData Build(string filesFolder)
        {
            var now = ServerNow;
            var data = new ServerData { BackgroundSyncIntervalSeconds = 600, FilesFolder = filesFolder };
            // Start dates count from the local clock, not ServerNow. Comp1 starts 10 days ahead
            // and Comp2 40 days ahead, so Comp1 is the upcoming one, and each ends three days
            // after it starts.
            AddCompetition(data, Comp1, "Formula SOLSANEX Michigan", DateTime.Now.AddDays(10));
            AddCompetition(data, Comp2, "Formula SOLSANEX California", DateTime.Now.AddDays(40));

            // Each suffix becomes one stored file named GUID plus suffix. Image sets get -sq.png
            // and -md.png, the map image also gets a plain .png, and documents get their
            // extension.
            File(data, PostImage, "ImageSet", "png", "-sq.png", "-md.png");
            File(data, Pdf, "Document", "pdf", ".pdf");
            File(data, Picture, "Document", "png", ".png");
            File(data, Text, "Document", "txt", ".txt");
            File(data, MapImage, "ImageSet", "png", "-sq.png", "-md.png", ".png");
            File(data, MapPdf, "Document", "pdf", ".pdf");
            File(data, SchedulePdf, "Document", "pdf", ".pdf");

            // The posts are dated 30, 20, 10, 5 and 4 hours ago and one day ahead. Each one varies
            // a single trait: a main image, a competition, the sponsor source, the other
            // competition, draft status, or a future date.
            Post(data, GeneralPost, null, "Welcome to the season", now.AddHours(-30)).MainImageFileID = PostImage;
            Post(data, CompPost, Comp1, "Michigan briefing", now.AddHours(-20));
            Post(data, SponsorPost, null, "Sponsor offer", now.AddHours(-10)).SourceEntity = "SPONSOR";
            Post(data, OtherCompPost, Comp2, "California briefing", now.AddHours(-5));
            Post(data, DraftPost, null, "Draft", now.AddHours(-4)).StatusCode = "Draft";
            Post(data, FuturePost, null, "Tomorrow's news", now.AddDays(1));
            // Entries are keyed by file ID, so the pdf, png and txt files each get one link to the
            // Comp1 post.
            foreach (var file in new[] { Pdf, Picture, Text })
                data.NewsItemFiles[file.ToString()] = new NewsItemFiles { NewsItemID = CompPost, FileItemID = file };

            Menu(data, 401, "News", "NewsFeed", 1, null);
            Menu(data, 402, "Schedules", "Schedules", 2, Comp1);
            Menu(data, 403, "Maps", "MapList", 3, Comp1);
            Menu(data, 404, "Paddock", "PaddockLocations", 4, Comp1);
            Menu(data, 405, "Teams", "CompetitionTeams", 5, Comp1);
            Menu(data, 406, "Car Activity", "CarActivityFeed", 6, Comp1);
            // ResourceID points at the info page added just below.
            Menu(data, 407, "Visitors", "InfoPage", 7, null).ResourceID = InfoPageId;
            Menu(data, 408, "Website", "URL", 8, null).ExternalUrl = "http://www.series.example/";
            Menu(data, 409, "Mark All Read", "MarkAllAsRead", 9, null);
            Menu(data, 410, "Feedback", "Feedback", 10, null);
            // This entry shares SortOrder 3 with the Comp1 maps entry but belongs to Comp2.
            Menu(data, 411, "California Maps", "MapList", 3, Comp2);
            // This entry is hidden and has SortOrder 0, which would put it first if it were shown.
            Menu(data, 412, "Hidden", "NewsFeed", 0, null).IsVisible = false;

            data.InfoPages[InfoPageId.ToString()] = new InfoPage
            {
                InfoPageID = InfoPageId, Title = "Visitor information", StatusCode = "ACTIVE", LastActionDate = now.AddDays(-1),
                BodyHtml = $"<p>Parking is free.</p><img src=\"{AssetPath}{MapImage}-md.png\"/>",
            };

            data.Maps[Key(501)] = new Map { MapID = Id(501), CompetitionID = Comp1, MapTitle = "Site map", StatusCode = "Published", SortOrder = 1, FileItemID = MapImage, LastActionDate = now.AddDays(-1) };
            data.Maps[Key(502)] = new Map { MapID = Id(502), CompetitionID = Comp1, MapTitle = "Paddock map", StatusCode = "Published", SortOrder = 2, FileItemID = MapPdf, LastActionDate = now.AddDays(-1) };
            // This map is deleted and has the lowest SortOrder, so a list that skips deleted maps
            // shows only the two published ones.
            data.Maps[Key(503)] = new Map { MapID = Id(503), CompetitionID = Comp1, MapTitle = "Old map", StatusCode = "Deleted", SortOrder = 0, FileItemID = MapPdf, LastActionDate = now.AddDays(-1) };

            // The PDF schedule has SortOrder 2 and is added first, so only SortOrder puts it after
            // the smart schedule. The draft schedule has SortOrder 0.
            Schedule(data, PdfSchedule, "Full schedule (PDF)", "PDF", 2).FileItemID = SchedulePdf;
            Schedule(data, SmartSchedule, "Event schedule", "Smart", 1);
            Schedule(data, Id(603), "Draft schedule", "Smart", 0).StatusCode = "Draft";
            // Day 2 comes first in the data and its items sort first by title, so only the day dates order the groups.
            Day(data, Day2, "Friday", now.AddDays(11)).BottomNote = "Awards follow the last run";
            Day(data, Day1, "Thursday", now.AddDays(10)).TopNote = "Gates open at 7:00";
            // Registration (622) is added after inspection (621) but has SortOrder 1, so ordering
            // by SortOrder, not by insertion, puts Registration first on Thursday.
            Item(data, 621, Day1, "Thursday", 2, "10:00", "Technical inspection");
            Item(data, 622, Day1, "Thursday", 1, "08:00", "Registration");
            Item(data, 623, Day2, "Friday", 1, "09:00", "Endurance");

            // Car numbers 12, 7 and 21 are out of order, and the WD team differs from the others
            // only by RegStatus.
            Team(data, 701, 12, "Lakeside College", "Lakeside Motorsport", "IVC");
            Team(data, 702, 7, "North State University", "North Racing", "IVC");
            Team(data, 703, 21, "Bay Institute", "Bay Formula", "IVC");
            Team(data, 704, 30, "Withdrawn School", "Gone", "WD");

            // Spots are added A2 before A1. The assigned spots carry cars 12 and 7 with the same
            // school names as teams 701 and 702.
            Paddock(data, 801, "A2", "Assigned", 12, "Lakeside College", null);
            Paddock(data, 802, "A1", "Assigned", 7, "North State University", null);
            Paddock(data, 803, "B1", "Available", null, null, null);
            Paddock(data, 804, "B2", "Available", null, null, "Near the fuel station");
            Paddock(data, 805, "C1", "Closed", null, null, null);

            // Date drops the time of day, so these entries fall at 09:00 and 10:00 two days ago
            // and 15:00 yesterday on the server clock. Location or Data is null on some of them.
            Activity(data, 901, 7, "Passed technical inspection", now.AddDays(-2).Date.AddHours(9), "Tech bay 2", null);
            Activity(data, 902, 12, "Started technical inspection", now.AddDays(-2).Date.AddHours(10), "Tech bay 1", null);
            Activity(data, 903, 7, "Finished endurance", now.AddDays(-1).Date.AddHours(15), null, "Laps: 22");
            return data;
        }

        /// <summary>
        /// What FileItem.ASSET_PATH holds for the series the tests start first (FSAE).
        /// </summary>
        public static string AssetPath => "http://www.series-three.example/appcontent/";

        /// <summary>
        /// When season is null it falls back to Season. A second call with the same id replaces the
        /// earlier entry.
        /// </summary>
        public static Competition AddCompetition(ServerData data, Guid id, string title, DateTime start, int? season = null)
        {
            var comp = new Competition { CompetitionID = id, OfficialTitle = title, SeasonYear = season ?? Season, StartDate = start, EndDate = start.AddDays(3) };
            data.Competitions[id.ToString()] = comp;
            return comp;
        }

        /// <summary>
        /// Substring(33) keeps the last three characters of the 36-character GUID string, so
        /// Id(102) gives file102.pdf. SizeInBytes is fixed by extension, 1536 or 70, and does not
        /// come from the bytes written.
        /// </summary>
        static void File(ServerData data, Guid id, string type, string ext, params string[] stored)
        {
            data.FileItems[id.ToString()] = new FileItem
            {
                FileItemID = id, Title = $"{type} {ext}", FileType = type, StatusCode = "Published", OriginalFilename = $"file{id.ToString().Substring(33)}.{ext}",
                OriginalFileExt = ext, SizeInBytes = ext == "pdf" ? 1536 : 70, LastActionDate = ServerNow.AddDays(-1),
            };
            foreach (var suffix in stored)
                System.IO.File.WriteAllBytes(Path.Combine(data.FilesFolder, id + suffix), ext == "png" ? PngBytes : PdfBytes);
        }

        /// <summary>
        /// A null competition gives SourceEntity SERIESGROUP; callers may overwrite it afterwards,
        /// as the sponsor post does. The body always holds an external link.
        /// </summary>
        public static NewsItem Post(ServerData data, Guid id, Guid? comp, string title, DateTime posted)
        {
            var post = new NewsItem
            {
                NewsItemID = id, CompetitionID = comp, SourceEntity = comp == null ? "SERIESGROUP" : "COMPETITION", Title = title, Summary = title + " summary",
                StatusCode = "Published", PostDate = posted, LastActionDate = ServerNow, BodyHtml = $"<p>{title} body <a href=\"http://outside.example/\">link</a></p>",
            };
            data.NewsItems[id.ToString()] = post;
            return post;
        }

        /// <summary>
        /// Every item starts visible and with fixed colours. Build changes visibility, ResourceID
        /// or ExternalUrl afterwards on the returned item.
        /// </summary>
        static MenuItem Menu(ServerData data, int n, string title, string type, int order, Guid? comp)
        {
            var item = new MenuItem { MenuItemID = Id(n), Title = title, ResourceType = type, SortOrder = order, CompetitionID = comp, IsVisible = true, VisibileIfNoCompetitions = true, CellColor = "#f3f3f3", BadgeColor = "#dc291e", LastActionDate = ServerNow.AddDays(-1) };
            data.MenuItems[item.MenuItemID.ToString()] = item;
            return item;
        }

        /// <summary>
        /// Every schedule belongs to Comp1.
        /// </summary>
        static Schedule Schedule(ServerData data, Guid id, string title, string type, int order)
        {
            var schedule = new Schedule { ScheduleID = id, CompetitionID = Comp1, Title = title, ScheduleType = type, StatusCode = "Published", SortOrder = order, LastActionDate = ServerNow.AddDays(-1) };
            data.Schedules[id.ToString()] = schedule;
            return schedule;
        }

        /// <summary>
        /// Every day is attached to the smart schedule, whatever the caller passes.
        /// </summary>
        static ScheduleDay Day(ServerData data, Guid id, string title, DateTime start)
        {
            var day = new ScheduleDay { ScheduleDayID = id, ScheduleID = SmartSchedule, StatusCode = "Published", DayTitle = title, DayStartDate = start, LastActionDate = ServerNow.AddDays(-1) };
            data.ScheduleDays[id.ToString()] = day;
            return day;
        }

        /// <summary>
        /// The day title is stored on each item as well as on its day, so callers must pass the
        /// same title for both. ColumnData1 holds the time and ColumnData2 the activity.
        /// </summary>
        static void Item(ServerData data, int n, Guid day, string dayTitle, int order, string time, string what)
        {
            data.ScheduleItems[Key(n)] = new ScheduleItem { ScheduleItemID = Id(n), ScheduleDayID = day, ScheduleID = SmartSchedule, DayTitle = dayTitle, StatusCode = "Published", SortOrder = order, ColumnData1 = time, ColumnData2 = what, LastActionDate = ServerNow.AddDays(-1) };
        }

        static void Team(ServerData data, int n, int car, string school, string team, string status)
        {
            data.CompetitionTeams[Key(n)] = new CompetitionTeam { CompetitionTeamID = Id(n), CompetitionID = Comp1, CarNum = car, SchoolName = school, TeamName = team, RegStatus = status, LastActionDate = ServerNow.AddDays(-1) };
        }

        static void Paddock(ServerData data, int n, string title, string status, int? car, string school, string note)
        {
            data.PaddockLocations[Key(n)] = new PaddockLocation { PaddockLocationID = Id(n), CompetitionID = Comp1, LocationTitle = title, StatusCode = status, CarNum = car, SchoolName = school, Note = note, LastActionDate = ServerNow.AddDays(-1) };
        }

        /// <summary>
        /// CreationDate and LastModifiedDate get the same value.
        /// </summary>
        static void Activity(ServerData data, int n, int car, string descr, DateTime when, string location, string info)
        {
            data.CarActivities[Key(n)] = new CarActivity { CarActivityID = Id(n), CompetitionID = Comp1, CarNum = car, Descr = descr, CreationDate = when, LastModifiedDate = when, Location = location, Data = info };
        }
    }
}
