/*
 * Talks to the series' content server and, where the series has one, its scoring server. JSON calls
 * go to {main base}api/{endpoint} and files come from {main base}appcontent/; the main base is the
 * stored MainApiServerPath setting, else the series' site. Every bundle that comes back is stored
 * row by row, through the app's own model classes, as data from the remote.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.Shared.Bundles;
using TelviLix.Shared.Models.RestApiMessages;
using Xamarin.Forms;

namespace TelviLix.Framework
{
    public class RestClient
    {
        const int DefaultSyncRefreshSecs = 60;

        /// <summary>
        /// The model class that stores each dictionary a bundle may hold, by the dictionary's name.
        /// </summary>
        static readonly Dictionary<string, Type> BundleTables = new Dictionary<string, Type>
        {
            ["CarActivities"] = typeof(CarActivity),
            ["Competitions"] = typeof(Competition),
            ["CompetitionTeams"] = typeof(CompetitionTeam),
            ["FileItems"] = typeof(FileItem),
            ["InfoPages"] = typeof(InfoPage),
            ["Maps"] = typeof(Map),
            ["MenuItems"] = typeof(Models.MenuItem),
            ["NewsItems"] = typeof(NewsItem),
            ["NewsItemFiles"] = typeof(FileItemJoin),
            ["PaddockLocations"] = typeof(PaddockLocation),
            ["Schedules"] = typeof(Schedule),
            ["ScheduleDays"] = typeof(ScheduleDay),
            ["ScheduleItems"] = typeof(ScheduleItem),
            ["Settings"] = typeof(AppSetting),
        };

        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly AsyncLock syncLock = new AsyncLock();
        bool heartbeatStarted;

        /// <summary>
        /// True when the last call to the main server was answered.
        /// </summary>
        public bool FenvavelApiConnected { get; private set; }

        /// <summary>
        /// True when the scoring server (the main server for a series without one) answered last.
        /// </summary>
        public bool Connected { get; private set; }
        public string ConnectionStatus { get; private set; }

        static bool HasScoring => SeriesGlobals.ScoringAPIRoute != "";

        /// <summary>
        /// Pulls every change since the last sync (all rows when forced) and stores it. Returns the
        /// error text, or "" when the sync worked.
        /// </summary>
        public async Task<string> SyncAll(bool includeFiles, bool force = false)
        {
            using (await syncLock.LockAsync())
            {
                try
                {
                    var config = await ClientConfig.GetAsync();
                    if (!config.IsInit())
                        await Register(config);

                    var since = force ? "" : "?since=" + Uri.EscapeDataString(config.LastSyncAt.ToString("o"));
                    var bundle = JObject.Parse(await GetMain($"SeriesGroup/{SeriesGlobals.SeriesGroupName}/Sync{since}"));
                    await StoreBundle(bundle);

                    config.LastSyncAt = bundle.Value<DateTime>(nameof(SyncChangeBundle.ServerDateTime));
                    config.SyncRefreshSecs = bundle.Value<int>(nameof(SyncChangeBundle.BackgroundSyncIntervalSeconds));
                    await App.Instance.Database.Upsert(config, false);

                    var changes = bundle[nameof(SyncChangeBundle.SyncChanges)].ToObject<Dictionary<string, Shared.Models.SyncChange>>();
                    var keys = changes.Values.SelectMany(c => new[] { c.TableName, c.PrimaryKeyValue });
                    foreach (var key in new HashSet<string>(keys.Where(k => k != null)))
                        App.Instance.ViewModelManager.RefreshForKey(key);
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e);
                    if (HasScoring)
                        await SyncCarActivities();
                    else
                        SetConnected(false, e.Message);
                    return e.Message;
                }

                if (HasScoring)
                    await SyncCarActivities();
                else
                    SetConnected(true, null);

                if (includeFiles)
                    App.Instance.CacheClient.ProcessQueue();
                return "";
            }
        }

        async Task SyncCarActivities()
        {
            try
            {
                var scoringPath = await AppSetting.GetAsync(AppSetting.Names.ScoringApiServerPath);
                var scoringBase = (scoringPath?.StringValue ?? "https://") + SeriesGlobals.ScoringAPIRoute;
                var json = await Http.GetStringAsync($"{scoringBase}Comps/{App.Instance.SelectedCompetitionID}/CarActivities");
                SetConnected(true, null);
                await StoreBundle(JObject.Parse(json));
                App.Instance.ViewModelManager.RefreshForKey(nameof(CarActivity));
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                SetConnected(false, e.Message);
            }
        }

        void SetConnected(bool connected, string error)
        {
            var server = HasScoring ? "scoring server" : "server";
            Connected = connected;
            ConnectionStatus = connected ? $"Connected to the {server}." : $"Could not reach the {server}: {error}";
        }

        async Task Register(ClientConfig config)
        {
            var registration = new ClientRegistration { AppInstanceID = config.Uuid, SeriesGroupName = SeriesGlobals.SeriesGroupName };
            var result = JsonConvert.DeserializeObject<ClientRegistrationResult>(await PostMain("Clients", registration));
            config.AppUserGuid = result.AppUserGuid;
            config.AuthToken = result.AuthToken;
            await App.Instance.Database.Upsert(config, false);
        }

        /// <summary>
        /// Fetches one endpoint and stores every dictionary its bundle holds; returns the JSON text
        /// when asked, or null when the call failed.
        /// </summary>
        public async Task<string> GetEndpoint(string endpoint, bool returnData)
        {
            try
            {
                var json = await GetMain(endpoint);
                await StoreBundle(JObject.Parse(json));
                return returnData ? json : null;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                return null;
            }
        }

        async Task StoreBundle(JObject bundle)
        {
            foreach (var table in bundle.Properties())
            {
                if (!BundleTables.TryGetValue(table.Name, out var type) || !(table.Value is JObject rows))
                    continue;
                var models = rows.Properties().Select(row => (IBaseModel)row.Value.ToObject(type)).ToList();
                await App.Instance.Database.UpsertAll(models, false, true);
            }
        }

        /// <summary>
        /// Syncs now, once the app has chosen its competition, and then every SyncRefreshSecs for
        /// as long as this client's app is the one running.
        /// </summary>
        public void StartHeartbeat()
        {
            if (heartbeatStarted) return;
            heartbeatStarted = true;
            Task.Run(async () =>
            {
                while (App.Instance.RestClient == this)
                {
                    await SyncAll(true);
                    var config = await ClientConfig.GetAsync();
                    await Task.Delay(TimeSpan.FromSeconds(config.SyncRefreshSecs > 0 ? config.SyncRefreshSecs : DefaultSyncRefreshSecs));
                }
            });
        }

        /// <summary>
        /// Saves a file of the server's appcontent/ into the app's asset folder; true once saved.
        /// </summary>
        public async Task<bool> DownloadAsset(string remoteFilename, string localFilename)
        {
            try
            {
                var response = await Http.GetAsync(await MainBase() + "appcontent/" + remoteFilename);
                if (!response.IsSuccessStatusCode)
                    return false;
                var bytes = await response.Content.ReadAsByteArrayAsync();
                File.WriteAllBytes(DependencyService.Get<IFileHelper>().GetAssetPath(localFilename), bytes);
                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// True when the server stored the feedback.
        /// </summary>
        public async Task<bool> SubmitFeedback(string rating, string comments, string contactRequested)
        {
            try
            {
                var config = await ClientConfig.GetAsync();
                await PostMain("Feedback", new FeedbackSubmission
                {
                    AppUserGuid = config.AppUserGuid,
                    SeriesGroupName = SeriesGlobals.SeriesGroupName,
                    Rating = rating,
                    Comments = comments,
                    ContactRequested = contactRequested,
                });
                return true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                return false;
            }
        }

        /// <summary>
        /// Sends a page view without waiting for it.
        /// </summary>
        public void SubmitPageView(string pageName, string resourceId)
        {
            Task.Run(async () =>
            {
                try
                {
                    var config = await ClientConfig.GetAsync();
                    await PostMain("PageViews", new PageView { AppUserGuid = config.AppUserGuid, PageName = pageName, ResourceID = resourceId });
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e);
                }
            });
        }

        static async Task<string> MainBase()
        {
            var setting = await AppSetting.GetAsync(AppSetting.Names.MainApiServerPath);
            return setting?.StringValue ?? SeriesGlobals.SiteDomain;
        }

        async Task<string> GetMain(string endpoint)
        {
            return await CallMain(Http.GetAsync(await MainBase() + "api/" + endpoint));
        }

        async Task<string> PostMain(string endpoint, object message)
        {
            var content = new StringContent(JsonConvert.SerializeObject(message), Encoding.UTF8, "application/json");
            return await CallMain(Http.PostAsync(await MainBase() + "api/" + endpoint, content));
        }

        /// <summary>
        /// Records whether the main server answered, and throws when it did not answer with success.
        /// </summary>
        async Task<string> CallMain(Task<HttpResponseMessage> call)
        {
            HttpResponseMessage response;
            try
            {
                response = await call;
            }
            catch
            {
                FenvavelApiConnected = false;
                throw;
            }
            FenvavelApiConnected = true;
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
