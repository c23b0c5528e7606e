/*
 * Downloads the files of uncached FileItem records. On success it marks each one cached and points
 * the news post and map that use it at the local thumbnail. ProcessQueue handles the uncached list
 * one file at a time. If any download failed, it waits a second and makes a new pass. Each failed
 * download lowers the item's DownloadAttemptsRemaining, which is saved with the item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using TelviLix.Models;
using TelviLix.Utils;
using Newtonsoft.Json;
using SQLite;

namespace TelviLix.Framework
{
    public class CacheClient
    {
        /// <summary>
        /// Set while the loop runs, so a call that finds it true returns at once.
        /// </summary>
        private bool IsProcessing = false;

        /// <summary>
        /// An async void method, so callers cannot await it and fire it off instead.
        /// </summary>
        public async void ProcessQueue()
        {
            if (IsProcessing) return;
            
            List<FileItem> fileItems = await FileItem.GetUncachedAsync();

            IsProcessing = true;
            bool completeSuccess = true;
            foreach (FileItem fileItem in fileItems)
            {
                if (! await FetchFileAsync(fileItem))
                {
                    completeSuccess = false;
                }
            }
            IsProcessing = false;

            // One failure makes the whole pass count as failed, so the uncached list is read again
            // after a delay of one second.
            if (! completeSuccess)
            {
                await Task.Delay(1000);
                // The new pass is started without awaiting it, so this call finishes while the
                // retry runs on.
                ProcessQueue();
            }
        }

        private async Task<bool> FetchFileAsync(FileItem item)
        {
            bool success = false;
            try
            {
                bool downloadSuccess = await DownloadFileItem(item);
                if (downloadSuccess)
                {
                    // The flag is saved only later, by the item upsert after this block.
                    item.IsCached = true;
                    NewsItem newsItem = await NewsItem.GetWithMainImageFileIDAsync(item.FileItemID);
                    if (newsItem != null)
                    {
                        newsItem.MainImageThumbnailPath = item.LocalFilename(FileItem.PathModifier.ImageSetSizeThumbnail, true);
                        await App.Instance.Database.Upsert(newsItem, fromRemote: false);
                    }
                    // A file can serve both a post and a map, so both lookups run.
                    Map map = await Map.GetWithFileItemIDAsync(item.FileItemID);
                    if (map != null)
                    {
                        map.MainImageThumbnailPath = item.LocalFilename(FileItem.PathModifier.ImageSetSizeThumbnail, true);
                        await App.Instance.Database.Upsert(map, fromRemote: false);
                    }
                    success = true;
                }
                else
                {
                    // Decrement number of retry attempts
                    item.DownloadAttemptsRemaining -= 1;
                    Console.WriteLine(
                        $"FileItem {item.Uuid} download failed. {item.DownloadAttemptsRemaining} attempts remaining.");
                }

                // Saves the item in both cases, storing either IsCached or the lowered attempt
                // count.
                await App.Instance.Database.Upsert(item, fromRemote: false);
            }
            catch (Exception e)
            {
                // An exception skips the save above, so the attempt count is not lowered, and the
                // method returns false so the queue retries.
                Debug.WriteLine(e);
                FIRInstance.Get().LogAnalyticsEvent("ERR_ApplyFileItemDownload", new Dictionary<string, Object>
                {
                    {"Exception", e.ToString()}, 
                    {"FileItemID", item.Uuid}
                });
            }

            return success;
        }

        public async Task<bool> DownloadFileItem(FileItem item)
        {
            if (item.IsImageSet())
            {
                FileItem.PathModifier sizeThumb = FileItem.PathModifier.ImageSetSizeThumbnail;
                FileItem.PathModifier sizeMedium = FileItem.PathModifier.ImageSetSizeMedium;
                // Both sizes are requested one after another, and the second request is made even
                // if the first fails.
                bool gotSizeThumb = await App.Instance.RestClient.DownloadAsset(item.RemoteFilename(sizeThumb), item.LocalFilename(sizeThumb));
                bool gotSizeMedium = await App.Instance.RestClient.DownloadAsset(item.RemoteFilename(sizeMedium), item.LocalFilename(sizeMedium));

                // Only download the original if this item is in use as a Map image, not as a News thumbnail
                bool gotSizeOriginal = true;
                Map map = await Map.GetWithFileItemIDAsync(item.FileItemID);
                if (map != null)
                {
                    gotSizeOriginal = await App.Instance.RestClient.DownloadAsset(item.RemoteFilename(), item.LocalFilename());
                }

                // All downloads must succeed. If the thumbnail arrives but the medium size fails,
                // the item still counts as failed.
                return gotSizeThumb && gotSizeMedium && gotSizeOriginal;
            }
            
            // Download native resolution
            return await App.Instance.RestClient.DownloadAsset(item.RemoteFilename(), item.LocalFilename());
        }
    }
}
