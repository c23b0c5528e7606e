/*
 * Keeps asset and database files in the app's Personal folder. A null filename returns the folder
 * itself, and database paths resolve to the same place as asset paths.
 */
using System;
using System.IO;
using TelviLix.Injections;
using Xamarin.Forms;
[assembly: Dependency(typeof(TelviLix.Shared.Droid.Injections.FileHelper))]
namespace TelviLix.Shared.Droid.Injections
{
    public class FileHelper : IFileHelper
    {
        public string GetAssetPath(string filename)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (filename == null) return path;
            return Path.Combine(path, filename);
        }

        public string GetDatabasePath(string filename)
        {
            return GetAssetPath(filename);
        }
    }
}
