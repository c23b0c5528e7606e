namespace TelviLix.Injections
{
    /// <summary>
    /// Where the app keeps its downloaded files and its database on the device.
    /// </summary>
    public interface IFileHelper
    {
        /// <summary>
        /// The full path of a file in the app's asset folder, or the folder itself when no name is given.
        /// </summary>
        string GetAssetPath(string filename = null);
        string GetDatabasePath(string filename);
    }
}
