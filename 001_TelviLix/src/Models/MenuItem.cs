/*
 * Stores menu entries and lists the visible ones for the current competition choice, ordered by
 * SortOrder. The endpoint is keyed by series group, not by competition, so entries for every
 * competition share one table and GetAllAsync does the filtering.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Shared.Models;
using Newtonsoft.Json;
using SQLite;

namespace TelviLix.Models
{
    public class MenuItem : TelviLix.Shared.Models.MenuItem, IBaseModel
    {
        [PrimaryKey]
        public string Uuid
        {
            get { return MenuItemID.ToString(); }
            set { }
        }
        
        public static string MenuItemRestEndpoint => $"SeriesGroup/{SeriesGlobals.SeriesGroupName}/MenuItems";

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            // Replaces the whole row, since menu entries keep no local-only fields.
            await conn.InsertOrReplaceAsync(this);    
        }

        public static async Task<MenuItem> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<MenuItem>(uuid);
        }

        public static async Task<List<MenuItem>> GetAllAsync()
        {
            // Guid.Empty here means that no competition is selected.
            Guid currentCompetitionID = Competition.SelectedID;

            // Example: with competition A selected, rows for A and rows with no competition are
            // kept, and a row for competition B is dropped.
            if (currentCompetitionID != Guid.Empty)
            {
                // if a competition is selected, return only rows for the competition, or without a competition
                return await App.Instance.Database.Connection.Table<MenuItem>()
                    .Where(x => x.IsVisible &&
                        (x.CompetitionID == null || x.CompetitionID == currentCompetitionID))
                    .OrderBy(x => x.SortOrder)
                    .ToListAsync();
            }
            else
            {
                // use rows marked show if null
                return await App.Instance.Database.Connection.Table<MenuItem>()
                    .Where(x => x.IsVisible &&
                        x.CompetitionID == null &&
                        x.VisibileIfNoCompetitions)
                    .OrderBy(x => x.SortOrder)
                    .ToListAsync();
            }
        }
    }
}
