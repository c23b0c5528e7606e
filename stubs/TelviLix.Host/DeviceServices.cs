/*
 * Stand-ins for the device services that 003_TelviLixSharedDroid implements on Android. They do
 * the same work on this machine: Firebase prints what it would send and keeps the topics the app
 * is subscribed to; the device info is this machine's; a PDF is handed to an outside viewer, which
 * here means printing its path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using TelviLix.Injections;
using TelviLix.Views.CustomRenderers;
using Xamarin.Forms;

namespace TelviLix.Host
{
    public class HostFirebase : IFirebase
    {
        readonly Action<string> print;

        public HostFirebase(Action<string> print)
        {
            this.print = print;
        }

        public HashSet<string> Topics { get; } = new HashSet<string>();

        public void SetSubscriptionToFcmTopic(string topic, bool subscribed)
        {
            lock (Topics)
            {
                if (subscribed) Topics.Add(topic);
                else Topics.Remove(topic);
            }
            print($"firebase: {(subscribed ? "subscribed to" : "unsubscribed from")} {topic}");
        }

        public void LogAnalyticsEvent(string name, Dictionary<string, object> parameters = null)
        {
            var details = parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"));
            print($"firebase: event {name}{details}");
        }

        public void SetAnalyticsUserProperty(string name, string value) => print($"firebase: user property {name}={value}");

        public void SetCurrentScreen(string name, string className) => print($"firebase: screen {name} ({className})");
    }

    public class HostDeviceInfo : IDeviceInfo
    {
        static string Version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0";

        public string HardwareModel => $"{RuntimeInformation.OSArchitecture} {RuntimeInformation.OSDescription}";
        public string DeviceName => Environment.MachineName;
        public string OSVersion => Environment.OSVersion.VersionString;
        public string AppVersion => Version;
        public string AppBuild => Version.Split('.').Last();
        public string WifiSSID => null;
        public float ScreenWidth => 411;
        public float ScreenHeight => 731;
        public string AppID => Assembly.GetEntryAssembly()?.GetName().Name;
    }

    public class HostBuildEnv : IBuildEnv
    {
        public bool IsDev() => false;
    }

    /// <summary>
    /// Like 003's, hands the file to an outside viewer and shows nothing in the app.
    /// </summary>
    public class HostPdfViewer : IPdfViewer
    {
        readonly Action<string> print;

        public HostPdfViewer(Action<string> print)
        {
            this.print = print;
        }

        public ZoomableWebView OpenPdf(string filename)
        {
            var path = DependencyService.Get<IFileHelper>().GetAssetPath(filename);
            print(File.Exists(path) ? $"pdf viewer: {path}" : "toast: File not available. It may need to finish downloading...");
            return null;
        }
    }
}
