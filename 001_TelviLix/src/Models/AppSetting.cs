/*
 * Stores named application settings in the local SQLite database, keyed by setting name. Rows are
 * written with insert-or-replace, so a later upsert of the same name overwrites the earlier row,
 * and reads go through the app-wide connection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelviLix.Models
{
    public class AppSetting : TelviLix.Shared.Models.Setting, IBaseModel
    {
        public class Names
        {
            public const string LocalApiSsidList = "LocalApiSsidList";
            public const string MainApiServerPath = "MainApiServerPath";
            public const string ScoringApiServerPath = "ScoringApiServerPath";
        }

        #region IBaseModel

        /// <summary>
        /// The setter discards its value; the key is always read back from SettingName.
        /// </summary>
        [SQLite.PrimaryKey]
        public string Uuid { get { return SettingName; } set { } }

        public async Task UpsertAsync(SQLite.SQLiteAsyncConnection conn, bool fromRemote)
        {
            await conn.InsertOrReplaceAsync(this);
        }

        #endregion

        public static async Task<AppSetting> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<AppSetting>(uuid);
        }

        public static async Task<List<AppSetting>> GetAllAsync()
        {
            return await App.Instance.Database.Connection.Table<AppSetting>().OrderBy(x => x.LastModifiedDate).ToListAsync();
        }
    }
}
