/*
 * Stores schedules for the selected competition, lists the published ones in sort order, counts
 * unseen ones and finds the PDF file of non-smart schedules. Each schedule also builds the
 * endpoint for its own items from its key. An upsert replaces the whole row; one from the server
 * keeps the stored Seen flag, which the server's copy never carries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Shared.Models;
using Newtonsoft.Json;
using SQLite;

namespace TelviLix.Models
{
    public class Schedule : TelviLix.Shared.Models.Schedule, IBaseModel
    {
        [PrimaryKey]
        public string Uuid
        {
            get { return ScheduleID.ToString(); }
            set { }
        }
        public static string ScheduleRestEndpoint => $"Comps/{Competition.SelectedID}/Schedules";
        
        /// <summary>
        /// JsonIgnore keeps this derived path out of serialized JSON.
        /// </summary>
        [JsonIgnore]
        public string ScheduleItemRestEndpoint => $"Schedule/{Uuid}";
        public bool Seen { get; set; }
        
        public bool IsSmartSchedule()
        {
            // The comparison is exact and case-sensitive, so only the string "Smart" counts.
            return ScheduleType == "Smart";
        }

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            if (fromRemote)
                Seen = (await GetAsync(Uuid))?.Seen ?? Seen;
            await conn.InsertOrReplaceAsync(this);
        }

        public static async Task<Schedule> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<Schedule>(uuid);
        }

        public static async Task<List<Schedule>> GetAllAsync()
        {
            return await App.Instance.Database.Connection.Table<Schedule>().ToListAsync();
        }

        public static async Task<List<Schedule>> GetAllUnread()
        {
            return await App.Instance.Database.Connection.Table<Schedule>().Where(n => !n.Seen).ToListAsync();
        }

        public static async Task<List<Schedule>> GetAllPublishedAsync()
        {
            return await App.Instance.Database.Connection
                .Table<Schedule>()
                .Where(n => n.StatusCode == "Published" && n.CompetitionID == Competition.SelectedID)
                .OrderBy(n => n.SortOrder)
                .ThenBy(n => n.LastActionDate)
                .ToListAsync();
        }
        
        public async Task<FileItem> GetPDFAttachmentAsync()
        {
            if (ScheduleType == "Smart") // Smart schedules do not have a PDF attachment
                return null;
            
            // FindAsync gives null when no file row with this ID is stored, or when there is no ID.
            return await App.Instance.Database.Connection.FindAsync<FileItem>(FileItemID?.ToString());
        }
        
        public static async Task<int> GetNewCount()
        {
            // Uses the same filter as GetAllPublishedAsync plus Seen == false.
            return await App.Instance.Database.Connection.Table<Schedule>().Where(n => n.StatusCode == "Published" && n.CompetitionID == Competition.SelectedID && n.Seen == false).CountAsync();
        }
    }
}
