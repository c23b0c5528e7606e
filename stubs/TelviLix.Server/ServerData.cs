/*
 * Stand-in server's data: what the content server and the scoring server hold, one dictionary of
 * shared model rows per table (keyed by the row's id), and the folder its appcontent/ files are in.
 */
using System.Collections.Generic;
using TelviLix.Shared.Bundles;
using TelviLix.Shared.Models;

namespace TelviLix.Server
{
    public class ServerData : SyncChangeBundle
    {
        /// <summary>
        /// The scoring server's car activities.
        /// </summary>
        public Dictionary<string, CarActivity> CarActivities { get; set; } = new Dictionary<string, CarActivity>();

        /// <summary>
        /// The folder of files served under appcontent/.
        /// </summary>
        public string FilesFolder { get; set; }
    }
}
