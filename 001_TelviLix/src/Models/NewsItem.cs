/*
 * Stores news posts, lists the published ones for the selected competition, counts unseen ones and
 * finds a post's image record. A post shows only once its PostDate is at or before the config's
 * LastSyncAt. General posts with no competition appear under every selection. An upsert inserts
 * first and falls back to an update on a SQLite error, keeping the locally set thumbnail path and
 * Seen flag when the data comes from the remote. GetPublishedAsync turns post dates into local
 * time on the returned objects only.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Shared.Models;
using TelviLix.Utils;
using Newtonsoft.Json;
using SQLite;

namespace TelviLix.Models
{
    public class NewsItem : TelviLix.Shared.Models.NewsItem, IBaseModel
    {
        /// <summary>
        /// The key is always derived from NewsItemID; assigning to it has no effect.
        /// </summary>
        [PrimaryKey]
        public string Uuid
        {
            get { return NewsItemID.ToString(); }
            set { }
        }

        /// <summary>
        /// A local-only field that is filled in after the image download, so the server's copy
        /// never carries it.
        /// </summary>
        public string MainImageThumbnailPath { get; set; }
        public bool HasMainImage()
        {
            // True whenever MainImageFileID has a value, whether or not the file has been
            // downloaded yet.
            return MainImageFileID != null;
        }
        
        /// <summary>
        /// A local flag, read by GetAllUnread and GetNewCount.
        /// </summary>
        public bool Seen { get; set; }

        public static string NewsFeedRestEndpoint => $"SeriesGroup/{SeriesGlobals.SeriesGroupName}/News";
        public static string NewsItemRestEndpoint(string uuid) => $"News/{uuid}";

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            try
            {
                // A row with the same key makes this insert throw, which sends the call to the
                // update in the catch.
                await conn.InsertAsync(this);
            }
            catch (SQLiteException)
            {
                // Since NewsItem.MainImageThumbnailPath isn't part of the backend model,
                // when we update it from the backend it would override the user's expected
                // value back to null, causing us to continue to show the image placeholder.
                if (fromRemote)
                {
                    // Reads the stored post by the same key so its thumbnail path and Seen flag
                    // survive the remote data.
                    NewsItem existing = await NewsItem.GetAsync(Uuid);
                    this.MainImageThumbnailPath = existing.MainImageThumbnailPath;
                    this.Seen = existing.Seen;
                }

                await conn.UpdateAsync(this);
            }
        }

        public static async Task<NewsItem> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<NewsItem>(uuid);
        }

        public static async Task<NewsItem> GetWithMainImageFileIDAsync(Guid? mainImageFileId)
        {
            return await App.Instance.Database.Connection.FindAsync<NewsItem>(n => n.MainImageFileID == mainImageFileId);
        }

        public static async Task<List<NewsItem>> GetAll()
        {
            return await App.Instance.Database.Connection.Table<NewsItem>().ToListAsync();
        }

        public static async Task<List<NewsItem>> GetAllUnread()
        {
            return await App.Instance.Database.Connection.Table<NewsItem>().Where(n => !n.Seen).ToListAsync();
        }

        public static async Task<List<NewsItem>> GetPublishedAsync()
        {
            // LastSyncAt caps PostDate, so posts dated after the last sync stay hidden.
            ClientConfig config = await ClientConfig.GetAsync();

            List<NewsItem> items;
            // With a competition selected, posts for it and general posts are listed; with none
            // selected, only general posts are listed.
            if (Competition.SelectedID != Guid.Empty)
            {
                items = await App.Instance.Database.Connection.Table<NewsItem>()
                    .Where(n => n.StatusCode == "Published" &&
                                n.PostDate <= config.LastSyncAt &&
                                (n.CompetitionID == null || n.CompetitionID == Competition.SelectedID))
                    .OrderByDescending(n => n.PostDate).ToListAsync();
            }
            else
            {
                items = await App.Instance.Database.Connection.Table<NewsItem>()
                    .Where(n => n.StatusCode == "Published" &&
                                n.PostDate <= config.LastSyncAt &&
                                n.CompetitionID == null)
                    .OrderByDescending(n => n.PostDate).ToListAsync();
            }

            foreach (NewsItem item in items)
            {
                // The conversion changes only these in-memory objects and is not written back
                // here, so the stored dates stay in server time for the LastSyncAt comparison.
                item.PostDate = DateTimeHelper.ConvertFromServerToLocalTime(item.PostDate ?? DateTime.MinValue);
            }

            return items;
        }

        public async Task<FileItem> GetMainImageAsync()
        {
            // Callers get null both for a post with no image and for an image row that does not
            // exist locally.
            if (!HasMainImage())
                return null;
            
            return await App.Instance.Database.Connection.FindAsync<FileItem>(MainImageFileID.Value.ToString());
        }
        
        public static async Task<int> GetNewCount()
        {
            ClientConfig config = await ClientConfig.GetAsync();
            // Uses the same filter as the competition branch of GetPublishedAsync plus Seen ==
            // false.
            return await App.Instance.Database.Connection.Table<NewsItem>().Where(n => 
                n.StatusCode == "Published" && 
                n.PostDate <= config.LastSyncAt && 
                (n.CompetitionID == null || n.CompetitionID == Competition.SelectedID) && 
                n.Seen == false).CountAsync();
        }
    }
}
