/*
 * Links a file item to another model record by id and model type. The row is stored under a
 * composite key of ModelID and FileItemID joined by a pipe. Insert-or-replace means a repeated
 * pair overwrites its one row instead of adding another.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Converters;
using Newtonsoft.Json;

namespace TelviLix.Models
{
    [JsonConverter(typeof(FileItemJoinJsonConverter))]
    public class FileItemJoin : IBaseModel
    {
        #region IBaseModel

        [SQLite.PrimaryKey]
        public string Uuid { get { return ModelID + "|" + FileItemID; } set { } }

        public string FileItemID { get; set; }
        public string ModelType { get; set; }
        public string ModelID { get; set; }

        public async Task UpsertAsync(SQLite.SQLiteAsyncConnection conn, bool fromRemote)
        {
            await conn.InsertOrReplaceAsync(this);
        }

        #endregion

        #region Static Functions

        public static async Task<List<FileItemJoin>> GetAllForFileItemAsync(FileItem item)
        {
            // The inner join returns only links whose FileItem row exists locally.
            return await App.Instance.Database.Connection.QueryAsync<FileItemJoin>("SELECT fij.* FROM FileItemJoin AS fij INNER JOIN FileItem AS fi ON fij.FileItemID = fi.Uuid WHERE fi.Uuid = ?", item.Uuid);
        }

        #endregion
    }
}
