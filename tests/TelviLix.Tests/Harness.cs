using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using TelviLix.Host;
using TelviLix.Server;
using TelviLix.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelviLix.Tests
{
    /// <summary>
    /// Starts the server stand-in in process with a test's data and the app through the host
    /// stand-in, and drives the app as a person does: taps, pulls and answers on the main thread.
    /// </summary>
    public sealed class Harness
    {
        static Harness last;

        public FakeServer Server { get; private set; }
        public Host.Host Host { get; private set; }
        public App App => Host.App;
        public string Url { get; private set; }
        public string Home { get; private set; }
        public ConcurrentQueue<string> Lines { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Starts the app for a series against a server holding the test data (as edited); with
        /// serverUp false, nothing answers at the server's address until Server.Start is called.
        /// </summary>
        public static async Task<Harness> Start(string series = "FSAE", Action<ServerData> edit = null, bool serverUp = true, bool waitForMain = true)
        {
            // The app is global, as on a device: the last test's downloads finish before another starts.
            if (last != null)
                await last.FilesCached();
            var harness = new Harness { Home = Directory.CreateTempSubdirectory("telvilix").FullName };
            var files = Directory.CreateDirectory(Path.Combine(harness.Home, "server")).FullName;
            var data = TestData.Build(files);
            edit?.Invoke(data);
            harness.Server = new FakeServer(data, harness.Lines.Enqueue);
            harness.Url = $"http://127.0.0.1:{FreePort()}/";
            if (serverUp)
                harness.Server.Start(harness.Url);
            await harness.Restart(series, waitForMain);
            return last = harness;
        }

        /// <summary>
        /// Starts the app again on the same store, as a later launch does.
        /// </summary>
        public async Task Restart(string series = "FSAE", bool waitForMain = true)
        {
            var syncs = Lines.Count(l => l.Contains("/Sync"));
            Host = await TelviLix.Host.Host.Start(series, Url, Path.Combine(Home, "app"), Lines.Enqueue);
            Host.AnswerAlert = args => Task.FromResult(args.Accept != null);
            Host.AnswerActionSheet = args => Task.FromResult(args.Buttons.First());
            if (waitForMain)
            {
                // Once the heartbeat's first sync has begun, another sync waits for it to end.
                await WaitFor(() => App.MainPage is MainPage && Lines.Count(l => l.Contains("/Sync")) >= syncs + 2);
                await App.RestClient.SyncAll(false);
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Waits until the file queue has nothing left to download, so that stopping the server
        /// leaves no retries running into the next test.
        /// </summary>
        public Task FilesCached() => WaitFor(async () => (await Models.FileItem.GetUncachedAsync()).Count == 0);

        public MainPage Main => (MainPage)App.MainPage;
        public MenuList Menu => (MenuList)Main.Master;
        public NavigationPage Detail => (NavigationPage)Main.Detail;

        /// <summary>
        /// The page in front: the top modal page, else the detail's current page.
        /// </summary>
        public Page Top
        {
            get
            {
                var modal = App.NavigationProxy.ModalStack.LastOrDefault();
                return modal is NavigationPage navigation ? navigation.CurrentPage : modal ?? Detail.CurrentPage;
            }
        }

        public async Task<T> WaitForPage<T>() where T : Page
        {
            await WaitFor(() => Top is T);
            return (T)Top;
        }

        public Task OnMain(Action work) => Host.OnMain(work);

        /// <summary>
        /// Runs the work on the main thread while holding the app's store, so that what the work
        /// starts reads the store only after the work is done.
        /// </summary>
        public Task OnMainHoldingStore(Action work) => OnMain(() =>
        {
            var store = App.Database.Connection.GetConnection();
            store.SkipLock = false;
            using (store.Lock()) work();
            store.SkipLock = true;
        });

        /// <summary>
        /// Waits until the condition holds, read on the main thread.
        /// </summary>
        public async Task WaitFor(Func<bool> condition, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                var holds = false;
                await Host.OnMain(() => holds = condition());
                if (holds) return;
                if (DateTime.Now > until)
                    throw new TimeoutException("Condition not reached. Printed:\n" + string.Join("\n", Lines));
                await Task.Delay(50);
            }
        }

        public async Task WaitFor(Func<Task<bool>> condition, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!await condition())
            {
                if (DateTime.Now > until)
                    throw new TimeoutException("Condition not reached. Printed:\n" + string.Join("\n", Lines));
                await Task.Delay(50);
            }
        }

        public Task WaitForLine(string text, int count = 1) => WaitFor(() => Lines.Count(l => l.Contains(text)) >= count);

        /// <summary>
        /// Taps the row that shows the first item matching, once the list shows one.
        /// </summary>
        public async Task Tap<T>(ListView list, Func<T, bool> which = null)
        {
            int index = -1;
            await WaitFor(() => (index = list.TemplatedItems.GetGlobalIndexOfItem(Rows(list).OfType<T>().FirstOrDefault(which ?? (_ => true)))) >= 0);
            await OnMain(() => list.NotifyRowTapped(index));
        }

        /// <summary>
        /// The items a list shows, group by group.
        /// </summary>
        public static object[] Rows(ListView list)
        {
            var items = list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();
            return list.IsGroupingEnabled ? items.SelectMany(g => ((System.Collections.IEnumerable)g).Cast<object>()).ToArray() : items.ToArray();
        }

        public static ListView List(Page page, string name) => page.FindByName<ListView>(name);

        /// <summary>
        /// Pulls the list to refresh and waits until it is done.
        /// </summary>
        public async Task Pull(ListView list)
        {
            await OnMain(() => list.SendRefreshing());
            await WaitFor(() => !list.IsRefreshing);
        }

        /// <summary>
        /// Taps the menu entry with the title.
        /// </summary>
        public Task TapMenu(string title) => Tap<Models.MenuItem>(Menu.GetListView(), m => m.Title == title);
    }
}
