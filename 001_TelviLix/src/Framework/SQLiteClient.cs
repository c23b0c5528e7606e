/*
 * The app's local store: one SQLite file in the folder that IFileHelper gives, with a table for
 * each IBaseModel class. Upsert saves a model through its own UpsertAsync and then refreshes the
 * open pages that registered for the model's type name or its Uuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using TelviLix.Injections;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.Framework
{
    public class SQLiteClient
    {
        const string DatabaseFilename = "TelviLix.db3";

        /// <summary>
        /// The tables whose rows hang on a competition by their CompetitionID column.
        /// </summary>
        static readonly string[] CompetitionTables = { nameof(CarActivity), nameof(CompetitionTeam), nameof(InfoPage), nameof(Map), nameof(Models.MenuItem), nameof(NewsItem), nameof(PaddockLocation), nameof(Schedule) };

        public SQLiteAsyncConnection Connection { get; }

        public SQLiteClient()
        {
            Connection = new SQLiteAsyncConnection(DependencyService.Get<IFileHelper>().GetDatabasePath(DatabaseFilename));
        }

        public async Task Init()
        {
            await Connection.CreateTablesAsync(CreateFlags.None, typeof(AppSetting), typeof(CarActivity), typeof(ClientConfig),
                typeof(Competition), typeof(CompetitionTeam), typeof(FileItem), typeof(FileItemJoin), typeof(InfoPage), typeof(Map),
                typeof(Models.MenuItem), typeof(NewsItem), typeof(PaddockLocation), typeof(Schedule), typeof(ScheduleDay), typeof(ScheduleItem));

            // A new store holds nothing old, so it counts as cleaned up now.
            if (await Connection.Table<ClientConfig>().CountAsync() == 0)
                await Connection.InsertAsync(new ClientConfig { Uuid = Guid.NewGuid().ToString(), LastCleanupAt = DateTime.Now });
        }

        public async Task Upsert(IBaseModel model, bool refreshViewModels = true, bool fromRemote = false)
        {
            await model.UpsertAsync(Connection, fromRemote);

            if (refreshViewModels)
            {
                App.Instance.ViewModelManager.RefreshForKey(model.GetType().Name);
                App.Instance.ViewModelManager.RefreshForKey(model.Uuid);
            }
        }

        public async Task UpsertAll(IEnumerable<IBaseModel> models, bool refreshViewModels = true, bool fromRemote = false)
        {
            foreach (var model in models)
                await Upsert(model, refreshViewModels, fromRemote);
        }

        /// <summary>
        /// Marks every news post, schedule and map seen, and refreshes the menu badges.
        /// </summary>
        public async Task MarkAllRead()
        {
            var news = await NewsItem.GetAllUnread();
            news.ForEach(n => n.Seen = true);
            var schedules = await Schedule.GetAllUnread();
            schedules.ForEach(s => s.Seen = true);
            var maps = await Map.GetAllUnread();
            maps.ForEach(m => m.Seen = true);
            await UpsertAll(news.Concat<IBaseModel>(schedules).Concat(maps), false);

            foreach (var key in new[] { nameof(NewsItem), nameof(Schedule), nameof(Map) })
                App.Instance.ViewModelManager.RefreshForKey(key);
        }

        /// <summary>
        /// Removes the competitions of earlier seasons and every row that belongs to them.
        /// </summary>
        public async Task AnnualCleanup()
        {
            const string oldComps = "SELECT CompetitionID FROM Competition WHERE SeasonYear < ?";
            var year = SeriesGlobals.GetCurrentSeriesYear();

            foreach (var table in new[] { nameof(ScheduleItem), nameof(ScheduleDay) })
                await Connection.ExecuteAsync($"DELETE FROM {table} WHERE ScheduleID IN (SELECT ScheduleID FROM Schedule WHERE CompetitionID IN ({oldComps}))", year);
            foreach (var table in CompetitionTables)
                await Connection.ExecuteAsync($"DELETE FROM {table} WHERE CompetitionID IN ({oldComps})", year);
            await Connection.ExecuteAsync("DELETE FROM Competition WHERE SeasonYear < ?", year);
        }

        public async Task ClearDataForSchemaChanges()
        {
            await Connection.DeleteAllAsync<Models.MenuItem>();
        }
    }
}
