/*
 * Stores competition teams locally and adds two local-only fields, a paddock location title and a
 * favorite flag. Remote upserts keep those two fields from the stored row. Single-team reads are
 * limited to the selected competition and take the location title from an assigned
 * PaddockLocation. SetFavorite saves the flag and toggles the team's push-notification topic and
 * analytics.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Injections;
using TelviLix.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TelviLix.Models
{
    public class CompetitionTeam : TelviLix.Shared.Models.CompetitionTeam, IBaseModel
    {
        #region IBaseModel

        [SQLite.PrimaryKey]
        public string Uuid { get { return CompetitionTeamID.ToString(); } set { } }

        private string locationTitle;
        public string LocationTitle { get { return locationTitle; } set { locationTitle = value; } }

        private bool favorite;
        public bool Favorite { get { return favorite; } set { favorite = value; } }


        /// <summary>
        /// Built from the current selection, so the endpoint changes when the user selects another
        /// competition.
        /// </summary>
        public static string CompetitionTeamsRestEndpoint => $"Comps/{Competition.SelectedID}/CompetitionTeams";

        public static string RestEndpoint(string teamId) => $"CompetitionTeam/{teamId}";

        #endregion

        #region Instance Functions

        public async Task SetFavorite(bool isFav)
        {
            Favorite = isFav;

            // The topic combines series group, selected competition and car number, so favorites
            // are kept per competition.
            var topic = FcmTopicBuilder.TeamActivities(SeriesGlobals.SeriesGroupName, Competition.SelectedID.ToString(), CarNum);
            FIRInstance.Get().SetSubscriptionToFcmTopic(topic, isFav);

            // Logs either Team_Subscribe or Team_Unsubscribe with the team id, car number and
            // school name.
            var action = isFav ? "Subscribe" : "Unsubscribe";
            FIRInstance.Get().LogAnalyticsEvent("Team_" + action, new Dictionary<string, object>()
            {
                {"TeamID", Uuid},
                {"CarNum", CarNum},
                {"SchoolName", SchoolName}
            });


            await App.Instance.Database.Upsert(this, true, false);
        }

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
                    LocationTitle = existing.LocationTitle;
                    Favorite = existing.Favorite;
                }

                // Both local-only fields are restored above; every other column takes the remote
                // value.
                await conn.UpdateAsync(this);
            }
        }

        #endregion

        #region Static Functions

        public static async Task<CompetitionTeam> GetAsync(string uuid)
        {
            // Returns null when the id is not in the selected competition, even if a row with that
            // id exists for another competition.
            var team = await App.Instance.Database.Connection.FindAsync<CompetitionTeam>(t => t.Uuid == uuid && t.CompetitionID == Competition.SelectedID);

            if (team != null)
            {
                // Only a paddock with StatusCode "Assigned" for the same car and competition
                // overrides LocationTitle; otherwise the stored value stays.
                var paddock = await App.Instance.Database.Connection.FindAsync<PaddockLocation>(p => p.CarNum == team.CarNum && p.StatusCode == "Assigned" && p.CompetitionID == Competition.SelectedID);
                if (paddock != null)
                    team.LocationTitle = paddock.LocationTitle;
            }

            return team;
        }

        public static async Task<CompetitionTeam> GetByCarNumAsync(int carNum)
        {
            // Same lookup as GetAsync, but keyed by car number within the selected competition.
            var team = await App.Instance.Database.Connection.FindAsync<CompetitionTeam>(t => t.CarNum == carNum && t.CompetitionID == Competition.SelectedID);

            if (team != null)
            {
                var paddock = await App.Instance.Database.Connection.FindAsync<PaddockLocation>(p => p.CarNum == team.CarNum && p.StatusCode == "Assigned" && p.CompetitionID == Competition.SelectedID);
                if (paddock != null)
                    team.LocationTitle = paddock.LocationTitle;
            }

            return team;
        }

        public static async Task<List<CompetitionTeam>> GetAllAsync()
        {
            // Filters to the selected competition and RegStatus "IVC", sorted by car number;
            // LocationTitle is not refreshed from paddocks here.
            return await App.Instance.Database.Connection.Table<CompetitionTeam>().Where(t => t.CompetitionID == Competition.SelectedID && t.RegStatus == "IVC").OrderBy(t => t.CarNum).ToListAsync();
        }

        #endregion
    }
}
