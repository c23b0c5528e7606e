/*
 * Stores competitions locally and tracks which one the user has selected. Remote syncs upsert rows
 * but keep the local Selected flag. SetSelected rewrites that flag across the current season's
 * competitions and publishes the choice to App.Instance, analytics and push-topic subscriptions,
 * then saves them all. AutoSelectCompetition picks a competition by end date and passes its title
 * to SetSelected. Other models read the choice through SelectedID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Injections;
using TelviLix.Utils;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TelviLix.Models
{
    public class Competition : TelviLix.Shared.Models.Competition, IBaseModel
    {
        #region IBaseModel

        [SQLite.PrimaryKey]
        public string Uuid { get { return CompetitionID.ToString(); } set { } }

        private bool selected;
        public bool Selected { get { return selected; } set { selected = value; } }
        /// <summary>
        /// Reads the app-wide selection that SetSelected writes; it is not derived from the
        /// Selected column.
        /// </summary>
        public static Guid SelectedID => App.Instance.SelectedCompetitionID;

        public string ActiveDate
        {
            get
            {
                // Missing dates become DateTime.MinValue. Mar 05 to Mar 07 gives "Mar 05 - 07";
                // Mar 30 to Apr 02 gives "Mar 30 - Apr 02".
                DateTime start = StartDate ?? DateTime.MinValue;
                DateTime end = EndDate ?? DateTime.MinValue;

                var active = "";
                active += start.ToString("MMM dd");
                active += " - ";
                if (end.Month != start.Month)
                    active += end.ToString("MMM dd");
                else
                    active += end.ToString("dd");

                return active;
            }
        }

        public bool IsActive
        {
            get
            {
                DateTime start = StartDate ?? DateTime.MinValue;
                DateTime end = EndDate ?? DateTime.MinValue;

                // Both bounds are inclusive; a null EndDate becomes MinValue, so this is then
                // false.
                return DateTime.Now >= start && DateTime.Now <= end;
            }
        }

        public static string CompetitionRestEndpoint => $"SeriesGroup/{SeriesGlobals.SeriesGroupName}/Comps";

        public string RestEndpoint(string compId) => $"Comps/{compId}";

        #endregion

        #region Instance Functions

        public async Task UpsertAsync(SQLite.SQLiteAsyncConnection conn, bool fromRemote)
        {
            try
            {
                await conn.InsertAsync(this);
            }
            catch (SQLite.SQLiteException)
            {
                // Insert fails if record's PrimaryKey already exists.. 
                // If the record comes from the Remote API, keep the local-only values before updating.
                if (fromRemote)
                {
                    var existing = await GetAsync(Uuid);
                    Selected = existing.Selected;
                }

                // When the call is not from the remote API, the Selected value on this instance is
                // written as it is.
                await conn.UpdateAsync(this);
            }
        }

        #endregion

        #region Static Functions

        public static async Task<Competition> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<Competition>(uuid);
        }

        public static async Task<Competition> GetSelectedAsync()
        {
            return await App.Instance.Database.Connection.Table<Competition>().Where(c => c.Selected).FirstOrDefaultAsync();
        }

        public static async Task<Competition> AutoSelectCompetition()
        {
            var comps = await GetAllAsync();
            // The list is ordered by StartDate, so this takes the earliest competition that has
            // not ended or ended at most three days ago; one that ended two days ago still
            // qualifies.
            var nextComp = comps.FirstOrDefault(c => c.EndDate.HasValue && c.EndDate.Value.AddDays(3) >= DateTime.Now);
            if (nextComp != null)
            {
                await SetSelected(nextComp.OfficialTitle);
            }
            else if (comps.Count > 0) // fallback to last competition
            {
                nextComp = comps.Last();
                await SetSelected(nextComp.OfficialTitle);
            }

            // Null when the current season has no competitions.
            return nextComp;
        }

        public static async Task SetSelected(string title)
        {
            var comps = await GetAllAsync();

            foreach (var comp in comps)
            {
                // Matching is by exact OfficialTitle, so every competition with that title is
                // marked selected; if none matches, all are cleared and SelectedID keeps its
                // previous value.
                var found = comp.OfficialTitle == title;

                if (found)
                {
                    // Publicize the newly selected comp..
                    App.Instance.SelectedCompetitionID = comp.CompetitionID;
                    FIRInstance.Get().SetAnalyticsUserProperty("SelectedCompetitionID", comp.Uuid);

                    var config = await ClientConfig.GetAsync();
                    FIRInstance.Get().LogAnalyticsEvent("Competition_Selected", new Dictionary<string, object>(){
                        {"CompetitionID", comp.Uuid},
                        {"AppInstanceID", config.Uuid}
                    });
                }

                // Only competitions whose flag actually changes touch their push subscription: the
                // new one is subscribed and the old one unsubscribed.
                var changed = comp.Selected != found;
                if (changed)
                {
                    comp.Selected = found;

                    var topic = FcmTopicBuilder.CompetitionNewsItems(SeriesGlobals.SeriesGroupName, comp.Uuid);
                    DependencyService.Get<IFirebase>().SetSubscriptionToFcmTopic(topic, found);
                }
            }

            // All of the season's competitions are saved, not only the changed ones.
            await App.Instance.Database.UpsertAll(comps, false);
        }

        public static async Task<List<Competition>> GetAllAsync()
        {
            var year = SeriesGlobals.GetCurrentSeriesYear();
            // Only the current series year is returned, ordered by start date, which
            // AutoSelectCompetition relies on.
            return await App.Instance.Database.Connection.Table<Competition>().Where(c => c.SeasonYear == year).OrderBy(c => c.StartDate).ToListAsync();
        }

        #endregion
    }
}
