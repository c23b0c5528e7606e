/*
 * Stand-in for the Android platform under Xamarin.Forms: a main thread that runs queued work (and
 * is the synchronization context of the code it runs), the platform services Forms asks for, the
 * screen, and the system resources. Nothing is drawn.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TelviLix.Host
{
    /// <summary>
    /// The app's main (UI) thread: runs posted work in order, one item at a time.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;

        /// <summary>
        /// Prints what the queued work throws, as a device reports an app's crash.
        /// </summary>
        public Action<string> Print { get; set; } = Console.WriteLine;

        public MainThread()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception e) { Print("main thread: " + e); }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) d(state);
            else Run(() => { d(state); return Task.CompletedTask; }).Wait();
        }

        /// <summary>
        /// Runs the work on the main thread and completes when it has finished.
        /// </summary>
        public Task Run(Func<Task> work)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            queue.Add(async () =>
            {
                try { await work(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }
    }

    public class HostPlatformServices : IPlatformServices
    {
        readonly MainThread mainThread;
        readonly Action<Uri> openUri;

        public HostPlatformServices(MainThread mainThread, Action<Uri> openUri)
        {
            this.mainThread = mainThread;
            this.openUri = openUri;
        }

        public bool IsInvokeRequired => !mainThread.IsCurrent;
        /// <summary>
        /// The theme is always Light in this stub, whereas Forms on Android reads the system's
        /// current light or dark mode from the device configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);
        public Ticker CreateTicker() => new HostTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Body: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var http = new HttpClient();
            return await http.GetStreamAsync(uri, cancellationToken);
        }

        /// <summary>
        /// Asking for isolated storage throws NotSupportedException in this stub, unlike Forms on
        /// Android, which returns a wrapper around the app's user store.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => openUri(uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Task.Run(async () =>
            {
                var again = true;
                while (again)
                {
                    await Task.Delay(interval);
                    await mainThread.Run(() => { again = callback(); return Task.CompletedTask; });
                }
            });
        }

        public void QuitApplication() { }

        /// <summary>
        /// Every view measures as zero size in this stub, unlike Forms on Android, which asks the
        /// native view for its measured size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    class HostTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    /// <summary>
    /// A phone screen of 411 by 731 points at 2.625 pixels a point.
    /// </summary>
    class HostScreen : Xamarin.Forms.Internals.DeviceInfo
    {
        /// <summary>
        /// These are fixed values for one phone screen, whereas Forms on Android takes the sizes
        /// and scale from the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(411, 731);
        public override double ScalingFactor => 2.625;
    }

    class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
