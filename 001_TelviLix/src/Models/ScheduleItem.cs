/*
 * Stores schedule entries and lists those of one schedule, leaving out rows marked Deleted. An
 * upsert replaces any row with the same key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Shared.Models;
using Newtonsoft.Json;
using SQLite;

namespace TelviLix.Models
{
    public class ScheduleItem : TelviLix.Shared.Models.ScheduleItem, IBaseModel
    {
        [PrimaryKey]
        public string Uuid
        {
            get { return ScheduleItemID.ToString(); }
            set { }
        }

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            await conn.InsertOrReplaceAsync(this);
        }

        public static async Task<ScheduleItem> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<ScheduleItem>(uuid);
        }

        public static async Task<List<ScheduleItem>> GetAllForSchedule(Guid scheduleId)
        {
            // DayTitle is sorted descending as text, not by date, so Saturday comes before Friday,
            // for example.
            return await App.Instance.Database.Connection.Table<ScheduleItem>()
                .Where(s => s.ScheduleID == scheduleId && s.StatusCode != "Deleted")
                .OrderByDescending(s => s.DayTitle).ToListAsync();
        }
    }
}
