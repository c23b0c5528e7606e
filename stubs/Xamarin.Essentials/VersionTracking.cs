/*
 * Stand-in for Xamarin.Essentials' VersionTracking on the host stand-in, as each platform supplies
 * its own: the versions of the app seen so far are kept, one a line, in a file in the app's own
 * folder (HOME). The app's version is that of the program that hosts it, as on a device it is the
 * installed package's.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        const string FileName = "versions_seen.txt";

        public static bool IsFirstLaunchForCurrentVersion { get; private set; }

        public static void Track()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), FileName);
            var current = Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0";
            var seen = File.Exists(path) ? File.ReadAllLines(path) : new string[0];

            IsFirstLaunchForCurrentVersion = !seen.Contains(current);
            if (IsFirstLaunchForCurrentVersion)
                File.AppendAllLines(path, new[] { current });
        }
    }
}
