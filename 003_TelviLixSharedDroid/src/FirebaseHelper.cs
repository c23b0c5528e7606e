/*
 * Sets up push notifications on Android. InitFCM checks Google Play services, registers two
 * notification channels on Android 8.0 and later, and initializes the Firebase app. When a message
 * arrives while the app is in the foreground, HandleForegroundMessage builds a local notification
 * itself. It picks the emergency or the general channel from the message's is_emergency data value
 * and copies every data pair into the launch intent. AttemptOpenResourceFromNotif later reads two
 * of those extras from the intent that opened the activity and asks the Forms app to open that
 * resource.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Media;
using Android.OS;
using Android.Preferences;
using Android.Support.V4.App;
using Firebase;
using Firebase.Messaging;
using TelviLix.Utils;
using System;
using Android.Net;

namespace TelviLix.Shared.Droid
{
    public static class FirebaseHelper
    {
        /// <summary>
        /// The channel ids tie InitFCM, which creates the channels, to HandleForegroundMessage,
        /// which posts to them; a mismatch leaves notifications with no channel on Android 8.0 and
        /// later.
        /// </summary>
        public const string InfoNotifChannelId = "telvilix_notif_info";
        public const string InfoNotifChannelName = "General Information";


        public const string EmerNotifChannelId = "telvilix_notif_emer";
        public const string EmerNotifChannelName = "Emergency Notifications";

        /// <summary>
        /// Returns true only when Play services are available and this call initialized Firebase.
        /// It returns false when Play services are missing and also when InitializeApp throws for
        /// any reason, so false can also mean Firebase is already running.
        /// </summary>
        public static bool InitFCM(Context context, FirebaseOptions options = null)
        {
            if (!CheckPlayServicesAvailable(context))
                return false;

            // Channels exist only from Android 8.0 (API 26); below that, the sound set on each
            // notification in HandleForegroundMessage is what plays.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel infoNotifChannel = new NotificationChannel(InfoNotifChannelId, InfoNotifChannelName, NotificationImportance.High);
                infoNotifChannel.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification), null);


                // Max importance plus Do Not Disturb bypass lets emergency alerts through; the
                // sound is this package's raw resource named emergency, the same Uri
                // HandleForegroundMessage builds.
                NotificationChannel emerNotifChannel = new NotificationChannel(EmerNotifChannelId, EmerNotifChannelName, NotificationImportance.Max);
                emerNotifChannel.SetBypassDnd(true);
                emerNotifChannel.SetSound(Android.Net.Uri.Parse("android.resource://" + context.PackageName + "/raw/emergency"), null);

                // Android fixes a channel's sound and importance once it exists, so later edits to
                // those settings here reach only installs where the channel is created fresh.
                NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(infoNotifChannel);
                notificationManager.CreateNotificationChannel(emerNotifChannel);
            }

            // Firebase may have already been initialized via FirebaseProvider so wrap it in a try/catch
            try
            {
                if (options != null)
                    FirebaseApp.InitializeApp(context, options);
                else
                    FirebaseApp.InitializeApp(context);
                return true;
            }
            catch
            {
                System.Console.WriteLine("Redundant call to Firebase InitializeApp - Already Init!");
            }
            return false;
        }

        /// <summary>
        /// The new token value is unused. Each refresh resubscribes the device to the news topic
        /// built from the series group name.
        /// </summary>
        public static void OnTokenRefresh(string newToken)
        {
            FirebaseMessaging.Instance.SubscribeToTopic(FcmTopicBuilder.SeriesNewsItems(SeriesGlobals.SeriesGroupName));
        }

        /// <summary>
        ///	Check to ensure everything is right for using GooglePlayServices
        /// </summary>
        ///	<param name="context">The current Context</param>
        ///	<returns>True if everything is ok, false otherwise</returns>
        private static bool CheckPlayServicesAvailable(Context context)
        {
            // Any result other than Success counts as unavailable. If the context is an Activity
            // and the user can resolve the error, the library's dialog is shown with request code
            // 1. The method still returns false, and nothing here retries after the dialog.
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context);
            if (resultCode != ConnectionResult.Success)
            {
                Activity currActivity = context as Activity;
                if (currActivity != null && GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    GoogleApiAvailability.Instance.GetErrorDialog(currActivity, resultCode, 1).Show();

                return false;
            }
            else
                return true;
        }

        public static void HandleForegroundMessage(RemoteMessage message, Context context, Type contextType, int seriesColorRes)
        {
            // Only messages that carry a notification payload are shown; data-only messages are
            // ignored here.
            if (message.GetNotification() != null)
            {
                Intent intent = new Intent(context, contextType);
                // ClearTop clears activities above the target if it is already in the task, and
                // the data pairs below become extras that AttemptOpenResourceFromNotif reads.
                intent.AddFlags(ActivityFlags.ClearTop);

                foreach (var kv in message.Data)
                {
                    intent.PutExtra(kv.Key, kv.Value); // Will be accessible in bundle in onCreate of main activity
                }
                

                // Request code 0 with UpdateCurrent means foreground notifications share one
                // PendingIntent whose extras are replaced by the latest message; OneShot lets it
                // fire only once.
                PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

                var emergencyFlag = "false";

                // When the key is absent, TryGetValue sets the flag to null, which is not "true",
                // so the message goes to the general channel; only the exact lowercase string true
                // selects emergency.
                message.Data.TryGetValue("is_emergency", out emergencyFlag);

                var isEmergencyNotif = emergencyFlag == "true";

                String channelId;
                Android.Net.Uri soundUri;
                
                // The sound is set per notification because NotificationCompat uses it on versions
                // without channels; on 8.0 and later the channel's own sound applies.
                if (isEmergencyNotif) {
        			channelId = FirebaseHelper.EmerNotifChannelId;
        			soundUri = Android.Net.Uri.Parse("android.resource://" + context.PackageName + "/raw/emergency");
    		    } else {
                    channelId = FirebaseHelper.InfoNotifChannelId;
                    soundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                }
                

                // The small icon is looked up by resource name at run time. SetColor expects an
                // ARGB color value, and seriesColorRes is passed to it as one.
                NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(context, channelId)
				    .SetSmallIcon(context.Resources.GetIdentifier("ic_solsanex_notif", "drawable", context.PackageName))
				    .SetSound(soundUri)
                    .SetColor(seriesColorRes)
				    .SetContentTitle(message.GetNotification().Title)
				    .SetContentText(message.GetNotification().Body)
				    .SetAutoCancel(true)
				    .SetContentIntent(pendingIntent);


                NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                // The notification id is always 0, so each new foreground message replaces the one
                // still showing instead of adding another.
                notificationManager.Notify(0, notificationBuilder.Build());

            }
        }

        /// <summary>
        /// Nothing happens unless both resource_type and resource_id extras are non-blank; they
        /// arrive as data pairs copied into the launching intent.
        /// </summary>
        public static void AttemptOpenResourceFromNotif(Intent intent, App formsAppInstance)
        {
            // Open resource directly
            string resourceType = intent.GetStringExtra("resource_type");
            string resourceId = intent.GetStringExtra("resource_id");

            // If resource details came through the intent, open directly
            if (!string.IsNullOrWhiteSpace(resourceType) && !string.IsNullOrWhiteSpace(resourceId))
            {
                formsAppInstance.OpenResourceFromNotif(resourceType, resourceId);
            }
        }
    }
}
