/*
 * Stores info pages locally, keyed by InfoPageID, and gives the REST paths for the series group's
 * page list and for a single page; each upsert replaces the whole row.
 */
using System;
using System.Threading.Tasks;

namespace TelviLix.Models
{
    public class InfoPage : TelviLix.Shared.Models.InfoPage, IBaseModel
    {
        #region IBaseModel

        [SQLite.PrimaryKey]
        public string Uuid { get { return InfoPageID.ToString(); } set { } }

        public static string InfoPagesRestEndpoint => $"SeriesGroup/{SeriesGlobals.SeriesGroupName}/InfoPages";

        public static string InfoPageRestEndpoint(string uuid) => $"InfoPage/{uuid}";

        public async Task UpsertAsync(SQLite.SQLiteAsyncConnection conn, bool fromRemote)
        {
            await conn.InsertOrReplaceAsync(this);
        }

        #endregion

        #region Static Functions

        public static async Task<InfoPage> GetAsync(string uuid)
        {
            // FindAsync returns null when no page has that id.
            return await App.Instance.Database.Connection.FindAsync<InfoPage>(uuid);
        }

        #endregion
    }
}
