/*
 * Checks the single rules the app's jobs rest on. These include competition auto-selection,
 * competition date texts, series-year arithmetic, push topic names, car labels, file naming, local
 * values surviving server upserts, the feed filter without a competition, the async lock's
 * ordering and sync error reporting. Pure model rules are tested on plain objects. Rules that read
 * the store, the selected series or the app's file helper start a harness first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Framework;
using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.Utils;
using Xamarin.Forms;
using Xunit;
using static TelviLix.Tests.TestData;

namespace TelviLix.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public async Task AutoSelectionTakesTheFirstCompetitionNotEndedThreeDaysAgoElseTheLast()
        {
            // Three competitions in the current season, from long over to upcoming; the helper's
            // date argument decides how recent each is.
            var h = await Harness.Start(edit: d =>
            {
                d.Competitions.Clear();
                AddCompetition(d, Id(11), "Long over", DateTime.Now.AddDays(-20));
                AddCompetition(d, Id(12), "Ended two days ago", DateTime.Now.AddDays(-5));
                AddCompetition(d, Id(13), "Upcoming", DateTime.Now.AddDays(30));
            });
            // The long-over competition is skipped and the next one not past the three-day window
            // is chosen.
            Assert.Equal(Id(12), h.App.SelectedCompetitionID);

            // Once the selected one ended over three days ago, a later start chooses again.
            h.Server.Data.Competitions[Id(12).ToString()].EndDate = DateTime.Now.AddDays(-4);
            // Restarting runs the selection again because the stored choice now falls outside the
            // window.
            await h.Restart();
            Assert.Equal(Id(13), h.App.SelectedCompetitionID);

            // When every current-season competition is over, the last one is chosen. A later entry
            // from the previous season is ignored.
            h = await Harness.Start(edit: d =>
            {
                d.Competitions.Clear();
                AddCompetition(d, Id(11), "First", DateTime.Now.AddDays(-40));
                AddCompetition(d, Id(12), "Last", DateTime.Now.AddDays(-20));
                AddCompetition(d, Id(14), "Last season", DateTime.Now.AddDays(-10), Season - 1);
            });
            Assert.Equal(Id(12), h.App.SelectedCompetitionID);
        }

        [Fact]
        public void ActiveDateAndIsActiveFollowTheCompetitionsDates()
        {
            var now = DateTime.Now;
            // When start and end fall in different months both month names show with two-digit
            // days; within one month the end shows only its day.
            Assert.Equal("May 30 - Jun 02", new Competition { StartDate = new DateTime(2027, 5, 30), EndDate = new DateTime(2027, 6, 2) }.ActiveDate);
            Assert.Equal("May 12 - 15", new Competition { StartDate = new DateTime(2027, 5, 12), EndDate = new DateTime(2027, 5, 15) }.ActiveDate);
            // IsActive holds only while the current time lies between start and end, and a
            // competition without dates is never active.
            Assert.True(new Competition { StartDate = now.AddHours(-1), EndDate = now.AddHours(1) }.IsActive);
            Assert.False(new Competition { StartDate = now.AddHours(1), EndDate = now.AddHours(2) }.IsActive);
            Assert.False(new Competition { StartDate = now.AddHours(-2), EndDate = now.AddHours(-1) }.IsActive);
            Assert.False(new Competition().IsActive);
        }

        [Fact]
        public async Task SeriesYearTurnsOnTheSeriesNewYear()
        {
            // Starts as the ADC series so SeriesGlobals holds that series' settings.
            await Harness.Start("ADC");
            var now = DateTime.Now;
            var newYear = new DateTime(now.Year, 7, 1);
            // The series new year falls on 1 July. For example, in March of year Y the most recent
            // new year is 1 July of Y-1 and the series year is Y; in September both move on, to 1
            // July of Y and series year Y+1.
            Assert.Equal(now > newYear ? newYear : newYear.AddYears(-1), SeriesGlobals.GetMostRecentNewYear());
            Assert.Equal(now < newYear ? now.Year : now.Year + 1, SeriesGlobals.GetCurrentSeriesYear());
            // The most recent new year is always within the last twelve months.
            Assert.True(SeriesGlobals.GetMostRecentNewYear() <= now && SeriesGlobals.GetMostRecentNewYear() > now.AddYears(-1));
        }

        [Fact]
        public void FcmTopicsKeepOnlyTheCharactersFcmAllows()
        {
            // Topic names drop spaces and punctuation such as "!" but keep hyphens in ids, and
            // join segments with "~". Optional geofence or car numbers are appended as extra
            // segments.
            Assert.Equal("~FormulaSOLSANEXNorthAmerica~NewsItem", FcmTopicBuilder.SeriesNewsItems("FormulaSOLSANEX North America"));
            Assert.Equal("~AutoDriveNorthAmerica~Comp~abc-1~NewsItem", FcmTopicBuilder.CompetitionNewsItems("AutoDrive North America", "abc-1"));
            Assert.Equal("~Aero~Comp~abc-1~NewsItem~Geofence~150", FcmTopicBuilder.CompetitionNewsItems("Aero", "abc-1", 150));
            Assert.Equal("~Baja~Comp~abc-1~CarActivity~7", FcmTopicBuilder.TeamActivities("Baja!", "abc-1", 7));
        }

        [Fact]
        public void CarAndSchoolTextsTakeNoteThenStatusThenPaddedNumber()
        {
            // Car numbers are zero-padded to three digits ("#007"); longer numbers are left as
            // they are. An en dash separates the number from the school.
            Assert.Equal("#007 – North", new CarActivity { CarNum = 7, SchoolName = "North" }.CarAndSchool);
            Assert.Equal("#1234 – North", new CarActivity { CarNum = 1234, SchoolName = "North" }.CarAndSchool);
            Assert.Equal("#042 – North", new PaddockLocation { StatusCode = "Assigned", CarNum = 42, SchoolName = "North" }.CarAndSchool);
            // A paddock location shows its note first, else its status unless the status is
            // Assigned, in which case it shows car and school.
            Assert.Equal("Available", new PaddockLocation { StatusCode = "Available" }.CarAndSchool);
            Assert.Equal("Reserved", new PaddockLocation { StatusCode = "Assigned", CarNum = 42, Note = "Reserved" }.CarAndSchool);
        }

        [Fact]
        public async Task FileNamesCarryTheSizeSuffixAndTheAssetFolder()
        {
            await Harness.Start();
            var file = new FileItem { FileItemID = PostImage, OriginalFileExt = "png", FileType = FileItem.FileTypes.ImageSet };
            // With no modifier the name is the id plus the original extension. The size modifiers
            // insert "-sq" or "-md", and passing true prefixes the asset folder.
            Assert.Equal($"{PostImage}.png", file.RemoteFilename());
            Assert.Equal($"{PostImage}-sq.png", file.RemoteFilename(FileItem.PathModifier.ImageSetSizeThumbnail));
            Assert.Equal($"{AssetPath}{PostImage}-md.png", file.RemoteFilename(FileItem.PathModifier.ImageSetSizeMedium, true));
            // The local name with true resolves through the platform file helper's asset path.
            Assert.Equal(DependencyService.Get<IFileHelper>().GetAssetPath($"{PostImage}-sq.png"), file.LocalFilename(FileItem.PathModifier.ImageSetSizeThumbnail, true));
            Assert.Equal(FileItem.PathModifier.ImageSetSizeMedium, FileItem.PathModifier.ImageSetSizeMedium);
            Assert.NotEqual(FileItem.PathModifier.ImageSetSizeMedium, FileItem.PathModifier.ImageSetSizeThumbnail);
            Assert.True(file.IsImageSet());
            // Extension checks ignore case, and gif is not counted as an image.
            Assert.True(new FileItem { OriginalFileExt = "JPEG" }.ExtensionIsImage());
            Assert.True(new FileItem { OriginalFileExt = "PDF" }.ExtensionIsPdf());
            Assert.False(new FileItem { OriginalFileExt = "gif" }.ExtensionIsImage());
        }

        [Fact]
        public async Task UpsertsFromTheServerKeepTheLocalOnlyValues()
        {
            var h = await Harness.Start();
            await h.FilesCached();
            var db = h.App.Database;
            var team = await CompetitionTeam.GetByCarNumAsync(7);
            // Sets local-only values before the upsert: a favourite team, plus thumbnail paths and
            // cached files from the completed downloads.
            await team.SetFavorite(true);
            var map = await Map.GetAsync(Key(501));
            var post = await NewsItem.GetAsync(GeneralPost.ToString());

            var fromServer = h.Server.Data;
            // Passing true as the last argument keeps local-only values when rows arrive from the
            // server; the Favorite check after the upsert with false shows they are dropped
            // otherwise.
            await db.UpsertAll(new IBaseModel[]
            {
                Copy<CompetitionTeam>(fromServer.CompetitionTeams[Key(702)]),
                Copy<Competition>(fromServer.Competitions[Comp1.ToString()]),
                Copy<Map>(fromServer.Maps[Key(501)]),
                Copy<NewsItem>(fromServer.NewsItems[GeneralPost.ToString()]),
                Copy<FileItem>(fromServer.FileItems[Pdf.ToString()]),
            }, false, true);
            // Favourite, selection, thumbnail paths and cached state all survived the upsert.
            Assert.True((await CompetitionTeam.GetByCarNumAsync(7)).Favorite);
            Assert.True((await Competition.GetAsync(Comp1.ToString())).Selected);
            Assert.Equal(map.MainImageThumbnailPath, (await Map.GetAsync(Key(501))).MainImageThumbnailPath);
            Assert.Equal(post.MainImageThumbnailPath, (await NewsItem.GetAsync(GeneralPost.ToString())).MainImageThumbnailPath);
            Assert.True((await FileItem.GetAsync(Pdf.ToString())).IsCached);

            // A file that changed on the server is downloaded again; a local change keeps no old value.
            var changed = Copy<FileItem>(fromServer.FileItems[Pdf.ToString()]);
            // A different size marks the file as changed, so it loses its cached state even though
            // local values are kept.
            changed.SizeInBytes = 4096;
            await db.Upsert(changed, false, true);
            Assert.False((await FileItem.GetAsync(Pdf.ToString())).IsCached);
            // A pass that is still running from the sync leaves the new request to the next one.
            await h.WaitFor(async () => { h.App.CacheClient.ProcessQueue(); return (await FileItem.GetAsync(Pdf.ToString())).IsCached; });
            await db.Upsert(Copy<CompetitionTeam>(fromServer.CompetitionTeams[Key(702)]), false, false);
            Assert.False((await CompetitionTeam.GetByCarNumAsync(7)).Favorite);
        }

        /// <summary>
        /// Round-trips through JSON so the store receives separate instances and never touches the
        /// fake server's objects.
        /// </summary>
        static T Copy<T>(object shared) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(shared));

        [Fact]
        public async Task WithoutACompetitionOnlyGeneralPublishedPostsUpToTheLastSyncShow()
        {
            var h = await Harness.Start(edit: d => d.Competitions.Clear());
            // With no competitions, nothing is selected and the id stays Guid.Empty.
            Assert.Equal(Guid.Empty, h.App.SelectedCompetitionID);
            var posts = await NewsItem.GetPublishedAsync();
            // Only posts without a competition show, and none of them counts as new.
            Assert.Equal(new[] { SponsorPost, GeneralPost }, posts.Select(n => n.NewsItemID));
            Assert.Equal(0, await NewsItem.GetNewCount());
        }

        [Fact]
        public async Task AsyncLockLetsOneHolderInAtATimeInArrivalOrder()
        {
            var asyncLock = new AsyncLock();
            var order = new List<int>();
            // The test holds the lock first so all three waiters must queue.
            var first = await asyncLock.LockAsync();
            // ToList starts the waiters in order 1, 2, 3, so that is their arrival order at the
            // lock.
            var waiters = Enumerable.Range(1, 3).Select(async i =>
            {
                using (await asyncLock.LockAsync())
                {
                    lock (order) order.Add(i);
                    await Task.Delay(10);
                    lock (order) order.Add(-i);
                }
            }).ToList();
            await Task.Delay(50);
            // Nobody got in while the first holder kept the lock.
            Assert.Empty(order);
            first.Dispose();
            await Task.WhenAll(waiters);
            // Each i is followed straight away by -i, which shows that no two holders overlapped.
            // The sequence 1, 2, 3 shows they entered in arrival order.
            Assert.Equal(new[] { 1, -1, 2, -2, 3, -3 }, order);
            // The lock is free again once every holder has released it.
            using (await asyncLock.LockAsync()) { }
        }

        [Fact]
        public async Task ForcedSyncFetchesEverythingAndAFailedSyncReportsTheError()
        {
            var h = await Harness.Start();
            var before = (await ClientConfig.GetAsync()).LastSyncAt;
            // A forced sync returns an empty string on success, and its request carries no since
            // parameter.
            Assert.Equal("", await h.App.RestClient.SyncAll(false, true));
            Assert.EndsWith("/Sync -> 200", h.Lines.Last(l => l.Contains("/Sync")));
            // A successful sync moves the stored last-sync time forward.
            Assert.True((await ClientConfig.GetAsync()).LastSyncAt > before);

            await h.FilesCached();
            h.Server.Stop();
            // When the server is unreachable, the sync returns the error text and the client is
            // marked as not connected.
            Assert.StartsWith("Connection refused", await h.App.RestClient.SyncAll(false));
            Assert.False(h.App.RestClient.FenvavelApiConnected);
        }
    }
}
