/*
 * Registers circular geofences with Google Play location services and sends their enter and exit
 * events to a service type supplied by the caller. AddGeofences builds fences from a fixed list of
 * three circles around one point and checks fine location permission. It then removes fences with
 * the same ids and adds the new set with one shared PendingIntent. If permission is missing,
 * CheckPermissions starts a request and AddGeofences returns. The hosting activity must forward
 * its permission result to OnRequestPermissionsResult, which calls AddGeofences again once access
 * is granted.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Location;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Xamarin.Forms;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelviLix.Shared.Droid
{
    public class GeofenceHelper
    {
        const int RequestFineLocationPermission = 1;
        /// <summary>
        /// Expiration in milliseconds for each fence: 31,540,000,000 ms is about 365 days, after
        /// which location services drop the fence unless AddGeofences runs again.
        /// </summary>
        const long GeofenceExpirationMillis = 31540000000; // yearish?
        private Activity MainActivity;
        private GeofencingClient GeofenceClient;
        private PendingIntent geofencePendingIntent;

        /// <summary>
        /// Built on first use and cached, so repeated AddGeofences calls hand location services the
        /// same PendingIntent.
        /// </summary>
        private PendingIntent GeofencePendingIntent
        {
            get
            {
                if (geofencePendingIntent != null)
                    return geofencePendingIntent;

                Intent intent = new Intent(MainActivity, GeofenceIntentServiceClass);
                geofencePendingIntent = PendingIntent.GetService(MainActivity, 0, intent, PendingIntentFlags.UpdateCurrent);
                return geofencePendingIntent;
            }
        }

        private Class GeofenceIntentServiceClass;

        public GeofenceHelper(Activity activity, System.Type geofenceIntentService)
        {
            this.MainActivity = activity;
            GeofenceClient = LocationServices.GetGeofencingClient(activity);
            // The .NET type is converted to a Java class so the intent can target it; the type
            // must be an Android service declared in the manifest for events to arrive.
            GeofenceIntentServiceClass = Class.FromType(geofenceIntentService);
        }

        // Create a GeofencingRequest
        GeofencingRequest GetGeofencingRequest(IList<IGeofence> geofences)
        {
            var builder = new GeofencingRequest.Builder();
            // An Enter initial trigger makes location services fire an enter event at once for any
            // fence the device is already inside when it is added.
            builder.SetInitialTrigger(GeofencingConstants.GeofenceTransitionEnter);
            builder.AddGeofences(geofences);
            return builder.Build();
        }

        /// <summary>
        /// Being async void, callers can't await it or observe errors; exceptions from the remove
        /// and add calls are only written to the console.
        /// </summary>
        public async void AddGeofences()
        {
            // Example geofence locations for testing
            List<Competition> data = new List<Competition>();
            data.Add(new Competition() { name = "GeofenceTest1", lat = 33.431427, lon = -86.826304, range = 250f });
            data.Add(new Competition() { name = "GeofenceTest2", lat = 33.431427, lon = -86.826304, range = 500f });
            data.Add(new Competition() { name = "GeofenceTest3", lat = 33.431427, lon = -86.826304, range = 750f });

            var geofences = new List<IGeofence>();
            // Each fence reports both entering and leaving. The request id is the name, so names
            // must be unique, and the same names drive the removal below.
            var transitionTypes = GeofencingConstants.GeofenceTransitionEnter | GeofencingConstants.GeofenceTransitionExit;

            foreach (var comp in data)
            {
                geofences.Add(new GeofenceBuilder()
                .SetRequestId(comp.name)
                .SetNotificationResponsiveness(5 * 1000) // 5 seconds
                .SetCircularRegion(comp.lat, comp.lon, comp.range)
                    .SetExpirationDuration(GeofenceExpirationMillis)
                .SetTransitionTypes(transitionTypes)
                .Build());
            }

            if (CheckPermissions())
            {
                try
                {
                    // Removing by the same ids first replaces earlier registrations, so repeated
                    // calls, including the one after a permission grant, don't stack copies of a
                    // fence.
                    await GeofenceClient.RemoveGeofencesAsync(data.Select(c => c.name).ToArray());
                    await GeofenceClient.AddGeofencesAsync(GetGeofencingRequest(geofences), GeofencePendingIntent);
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e);
                }
            }
        }

        public class Competition
        {
            public string name;
            public double lat;
            public double lon;
            public float range;
        }

        /// <summary>
        /// Returns true only when fine location is already granted. Otherwise it starts an
        /// asynchronous request and returns false at once; the answer arrives later in
        /// OnRequestPermissionsResult with request code 1. When Android says a rationale should be
        /// shown, the explanation dialog is awaited first and the request is made after OK is
        /// tapped.
        /// </summary>
        bool CheckPermissions()
        {
            if (ContextCompat.CheckSelfPermission(MainActivity, Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                if (ActivityCompat.ShouldShowRequestPermissionRationale(MainActivity, Manifest.Permission.AccessFineLocation))
                {
                    Task.Run(async () => 
                    {
                        await ShowDialog("Location Permission Requested", "We use your location to deliver special on-site notifications if you are physically present at a competition.");
                        ActivityCompat.RequestPermissions(MainActivity, new string[]{ Manifest.Permission.AccessFineLocation}, RequestFineLocationPermission);
                    });
                }
                else
                {
                    ActivityCompat.RequestPermissions(MainActivity, new string[]{ Manifest.Permission.AccessFineLocation}, RequestFineLocationPermission);
                }
                return false;        
            }
            else
            {
                return true;
            }
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == RequestFineLocationPermission)
            {
                // Only the first result is checked because the request asks for one permission; an
                // empty array, as from a cancelled request, does nothing.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    AddGeofences();
                }    
            }
        }

        /// <summary>
        /// The returned task completes with true when OK is tapped, and the dialog can't be
        /// cancelled, so that is its only outcome. It is shown on the main thread because
        /// CheckPermissions calls this from a background task.
        /// </summary>
        Task<bool> ShowDialog(string title, string message)
        {
            var tcs = new TaskCompletionSource<bool>();
            var builder = new AlertDialog.Builder(MainActivity);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetCancelable(false);
            builder.SetPositiveButton("OK", (senderAlert, args) => { tcs.SetResult(true); });

            Device.BeginInvokeOnMainThread(() =>
            {
                builder.Show();
            });

            return tcs.Task;
        }
    }
}
