/*
 * Holds the single client configuration row: the app user id, auth token, sync and cleanup
 * timestamps and the sync refresh interval.
 */
using System;
using System.Threading.Tasks;
using SQLite;

namespace TelviLix.Models
{
    public class ClientConfig : IBaseModel
    {
        #region IBaseModel

        [PrimaryKey]
        public string Uuid { get; set; }

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            await conn.InsertOrReplaceAsync(this);
        }

        #endregion

        public string AppUserGuid { get; set; }
        public string AuthToken { get; set; }
        public DateTime LastSyncAt { get; set; }
        public DateTime LastCleanupAt { get; set; }
        public int SyncRefreshSecs { get; set; }

        public static async Task<ClientConfig> GetAsync()
        {
            // FirstAsync throws when the table is empty, so the row must exist before this is
            // called.
            return await App.Instance.Database.Connection.Table<ClientConfig>().FirstAsync();
        }

        public bool IsInit()
        {
            return !String.IsNullOrWhiteSpace(AppUserGuid);
        }
    }
}
