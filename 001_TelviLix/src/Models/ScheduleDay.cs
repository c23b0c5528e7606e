/*
 * Stores the days of a schedule and lists one schedule's days in date order. An upsert replaces
 * any row with the same key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Shared.Models;
using Newtonsoft.Json;
using SQLite;

namespace TelviLix.Models
{
    public class ScheduleDay : TelviLix.Shared.Models.ScheduleDay, IBaseModel
    {
        [PrimaryKey]
        public string Uuid
        {
            get { return ScheduleDayID.ToString(); }
            set { }
        }

        public async Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote)
        {
            await conn.InsertOrReplaceAsync(this);
        }

        public static async Task<ScheduleDay> GetAsync(string uuid)
        {
            return await App.Instance.Database.Connection.FindAsync<ScheduleDay>(uuid);
        }

        public static async Task<List<ScheduleDay>> GetAllForScheduleAsync(Guid scheduleId)
        {
            // Rows marked Deleted stay in the table and are only left out here; ascending
            // DayStartDate puts the earliest day first.
            return await App.Instance.Database.Connection.Table<ScheduleDay>()
                .Where(n => n.ScheduleID == scheduleId && n.StatusCode != "Deleted")
                .OrderBy(n => n.DayStartDate)
                .ToListAsync();
        }
    }
}
