/*
 * Stores paddock spots for the selected competition and lists or searches the assigned or
 * available ones. CarAndSchool builds each spot's display label. SearchAllAsync matches the query
 * against the car number joined to the school name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Shared.Models;
using SQLite;

namespace TelviLix.Models
{
    public class PaddockLocation: TelviLix.Shared.Models.PaddockLocation, IBaseModel
    {
        [PrimaryKey]
        public string Uuid
        {
            get { return PaddockLocationID.ToString(); }
            set { }
        }

        /// <summary>
        /// Takes a non-empty Note first, then any status other than Assigned, and otherwise the car
        /// number and school.
        /// </summary>
        public string CarAndSchool
        {
            get
            {
                if (!string.IsNullOrEmpty(Note))
                {
                    return Note;
                }
                
                if (StatusCode != "Assigned")
                {
                    return StatusCode;
                }
                // D3 pads the number to three digits; for example, CarNum 7 and SchoolName North
                // give "#007 – North".
                return $"#{CarNum.Value:D3} – {SchoolName}";
            }
        }

        public static string PaddockLocationRestEndpoint => $"Comps/{Competition.SelectedID}/PaddockLocations";
        public string RestEndpoint(string uuid) => $"PaddockLocation/{uuid}";

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            // Replaces the whole row with the incoming object.
            await conn.InsertOrReplaceAsync(this);    
        }

        public static async Task<PaddockLocation> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<PaddockLocation>(uuid);
        }

        public static async Task<List<PaddockLocation>> GetAllAsync()
        {
            return await App.Instance.Database.Connection.Table<PaddockLocation>()
                .Where(p => p.CompetitionID == Competition.SelectedID && 
                            (p.StatusCode == "Assigned" || p.StatusCode == "Available"))
                .OrderBy(p => p.LocationTitle)
                .ToListAsync();
        }

        public static async Task<List<PaddockLocation>> SearchAllAsync(string query)
        {
            // A blank or whitespace-only query returns the full list, ordered by title.
            if (string.IsNullOrWhiteSpace(query))
                return await GetAllAsync();

            // The search text is CarNum followed directly by SchoolName, so 7 and North give
            // "7North". That text matches "7N" but not "#007", because it is unpadded. The % on
            // both sides allows a match anywhere. Unlike GetAllAsync, these results are not
            // ordered by title.
            return await App.Instance.Database.Connection
                .QueryAsync<PaddockLocation>("SELECT *, (CarNum || SchoolName) as search FROM PaddockLocation WHERE CompetitionID = ? AND (StatusCode = ? OR StatusCode = ?) AND search LIKE ?", Competition.SelectedID, "Assigned", "Available", "%" + query + "%");
        }
    }
}
