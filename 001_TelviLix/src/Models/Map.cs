/*
 * Stores maps in the local SQLite table under the map ID as text, and reads them back, mostly
 * filtered to the selected competition. An upsert tries an insert first and falls back to an
 * update when the insert raises a SQLite error. On a remote update it keeps the stored thumbnail
 * path, which the background image download fills in, and the local Seen flag. The published list
 * and the unseen count read Competition.SelectedID at call time, so they follow the current
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Shared.Models;
using Newtonsoft.Json;
using SQLite;

namespace TelviLix.Models
{
    public class Map : TelviLix.Shared.Models.Map, IBaseModel
    {
        /// <summary>
        /// The key is always derived from MapID; the empty setter lets SQLite-net map the column,
        /// and assigning to it has no effect.
        /// </summary>
        [PrimaryKey]
        public string Uuid
        {
            get { return MapID.ToString(); }
            set { }
        }

        public static string MapRestEndpoint => $"Comps/{Competition.SelectedID}/Maps";
        public string MainImageThumbnailPath { get; set; }
        public bool Seen { get; set; }

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            try
            {
                // A row with the same key makes this insert throw, and the catch below then turns
                // the call into an update.
                await conn.InsertAsync(this);
            }
            catch (SQLiteException)
            {
                // Since Map.MainImageThumbnailPath isn't part of the backend model,
                // when we update it from the backend it would override the user's expected
                // value back to null, causing us to continue to show the image placeholder.
                if (fromRemote)
                {
                    // Reads the stored row by the same key so its thumbnail path and Seen flag carry
                    // over into the incoming object.
                    Map existing = await Map.GetAsync(Uuid);
                    this.MainImageThumbnailPath = existing.MainImageThumbnailPath;
                    this.Seen = existing.Seen;
                }

                await conn.UpdateAsync(this);
            }
        }

        public async Task<FileItem> GetImage()
        {
            return await App.Instance.Database.Connection.FindAsync<FileItem>(FileItemID.ToString());
        }

        public static async Task<Map> GetWithFileItemIDAsync(Guid fileItemId)
        {
            return await App.Instance.Database.Connection.FindAsync<Map>(n => n.FileItemID == fileItemId);
        }

        public static async Task<Map> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<Map>(uuid);
        }

        public static async Task<List<Map>> GetAllAsync()
        {
            return await App.Instance.Database.Connection.Table<Map>().ToListAsync();
        }

        public static async Task<List<Map>> GetAllUnread()
        {
            return await App.Instance.Database.Connection.Table<Map>().Where(n => !n.Seen).ToListAsync();
        }

        public static async Task<List<Map>> GetAllPublishedAsync()
        {
            // Ties in SortOrder are broken by LastActionDate, earliest first.
            return await App.Instance.Database.Connection.Table<Map>()
                .Where(n => n.CompetitionID == Competition.SelectedID && n.StatusCode == "Published")
                .OrderBy(n => n.SortOrder)
                .ThenBy(n => n.LastActionDate)
                .ToListAsync();
        }

        public static async Task<int> GetNewCount()
        {
            // Uses the same filter as GetAllPublishedAsync plus Seen == false, so the count
            // matches the unseen part of that list.
            return await App.Instance.Database.Connection.Table<Map>().Where(n => n.CompetitionID == Competition.SelectedID && n.StatusCode == "Published" && n.Seen == false).CountAsync();
        }
    }
}
