/*
 * Keeps local records of downloadable files and tracks whether each one is cached on the device. A
 * remote upsert resets the download retry budget. It keeps the cached flag only while size, type,
 * name and extension stay the same, so changed files are fetched again. GetUncachedAsync supplies
 * the files still to download. The filename helpers build matching remote URLs and local paths,
 * optionally with an image-set size suffix, and files are linked to other models through
 * FileItemJoin.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Transactions;
using TelviLix.Injections;
using TelviLix.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TelviLix.Models
{
    public class FileItem : TelviLix.Shared.Models.FileItem, IBaseModel
    {
        #region IBaseModel

        [SQLite.PrimaryKey]
        public string Uuid { get { return FileItemID.ToString(); } set { }}

        public bool IsCached { get; set; }
        /// <summary>
        /// Rows at zero are left out of GetUncachedAsync; a remote upsert resets this to
        /// MaxDownloadAttempts.
        /// </summary>
        public int DownloadAttemptsRemaining { get; set; }

        #endregion

        #region Instance Functions

        public bool IsImageSet()
        {
            return FileType == FileTypes.ImageSet;
        }

        public bool ExtensionIsPdf()
        {
            // Case-insensitive: "PDF" matches, and a null extension gives false.
            var ext = OriginalFileExt?.ToLower();
            return ext == "pdf";
        }

        public bool ExtensionIsImage()
        {
            var ext = OriginalFileExt?.ToLower();
            return (ext == "jpg" || ext == "jpeg" || ext == "png");
        }

        /// <summary>
        /// Compares metadata only, not file contents; the argument must not be null.
        /// </summary>
        public bool IsBinaryEqual(FileItem item)
        {
            return SizeInBytes == item.SizeInBytes
                && FileType == item.FileType
                && OriginalFilename == item.OriginalFilename
                && OriginalFileExt == item.OriginalFileExt;
        }

        public string RemoteFilename(PathModifier pathModifier = null, bool includePath = false)
        {
            string modifier = "";
            if (pathModifier != null)
                modifier = pathModifier.Value;

            // A Medium modifier with extension "jpg" gives the id followed by "-md.jpg"; with
            // includePath, ASSET_PATH goes in front.
            var filename = FileItemID.ToString() + modifier + "." + OriginalFileExt;

            if (includePath)
                return ASSET_PATH + filename;
            else
                return filename;
        }

        public string LocalFilename(PathModifier pathModifier = null, bool includePath = false)
        {
            // Local and remote names are the same; only the directory differs, and the platform
            // IFileHelper resolves it.
            string fileName = RemoteFilename(pathModifier, false);

            if (includePath)
                return DependencyService.Get<IFileHelper>().GetAssetPath(fileName);
            else
                return fileName;
        }

        public async Task UpsertAsync(SQLite.SQLiteAsyncConnection conn, bool fromRemote)
        {
            if (fromRemote)
            {
                // Every remote upsert restores the full retry budget, including for rows that
                // already exist.
                DownloadAttemptsRemaining = MaxDownloadAttempts;
            }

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
                    if (IsBinaryEqual(existing))
                        IsCached = existing.IsCached; // keep existing IsCached value
                    else
                        IsCached = false; // File on server changed, need to download again
                }

                await conn.UpdateAsync(this);
            }
        }

        #endregion

        #region Static Functions

        public static async Task<FileItem> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<FileItem>(uuid);
        }

        public static async Task<List<FileItem>> GetUncachedAsync()
        {
            // Leaves out cached, deleted and exhausted rows, and orders the rest smallest first.
            return await App.Instance.Database.Connection.Table<FileItem>().Where(x => !x.IsCached && x.StatusCode != "Deleted" && x.DownloadAttemptsRemaining > 0).OrderBy(x => x.SizeInBytes).ToListAsync();
        }
        
        public static async Task<List<FileItem>> GetAllForModelAsync(IBaseModel model)
        {
            // Links through FileItemJoin on the model's Uuid and keeps only Published or Inherited
            // files, sorted by title and then newest first.
            return await App.Instance.Database.Connection.QueryAsync<FileItem>("SELECT fi.* FROM FileItem AS fi INNER JOIN FileItemJoin AS fij ON fij.FileItemID = fi.Uuid AND fij.ModelID = ? WHERE (fi.StatusCode = ? OR fi.StatusCode = ?) ORDER BY fi.Title, fi.CreationDate DESC", model.Uuid, "Published", "Inherited");
        }

        #endregion

        /// <summary>
        /// Base URL for remote files: the site domain followed by appcontent/.
        /// </summary>
        public static readonly string ASSET_PATH = SeriesGlobals.SiteDomain + "appcontent/";
        private static int MaxDownloadAttempts = 20;

        public class PathModifier
        {
            /// <summary>
            /// Each access returns a new instance; Equals and GetHashCode compare Value, so two
            /// such instances still match.
            /// </summary>
            public static PathModifier ImageSetSizeMedium
            {
                get { return new PathModifier("-md"); }
            }
            public static PathModifier ImageSetSizeThumbnail
            {
                get { return new PathModifier("-sq"); }
            }

            /// <summary>
            /// Private, so other code can get instances only through the two predefined properties.
            /// </summary>
            private PathModifier(string suffix)
            {
                Value = suffix;
            }

            /// <summary>
            /// The path suffix is what will be appended to a filename to denote a size of a FileItem 
            /// being referenced by an ImageSetID (eg. Use: [UUID + "-md" + ...extension] for an MD sized image from an ImageSet)
            /// </summary>
            public string Value { get; set; }

            public override int GetHashCode()
            {
                return Value.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                var other = obj as PathModifier;

                if (other != null)
                {
                    return this.Value == other.Value;
                }
                else
                    return false;
            }
        }


        /// <summary>
        /// String values compared against FileType, as in IsImageSet.
        /// </summary>
        public static class FileTypes
        {
            public const string ImageSet = "ImageSet";
            public const string Document = "Document";
        }
    }
}
