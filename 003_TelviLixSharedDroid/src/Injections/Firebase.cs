/*
 * Exposes Firebase topic subscription and Analytics logging to shared code through the Forms
 * dependency service. Each call fetches the Analytics instance for the application context afresh
 * and does nothing when it, or the messaging instance, is null.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using global::Firebase.Analytics;
using Xamarin.Forms;

using TelviLix.Injections;
using global::Firebase.Messaging;
using System.Collections.Generic;
using TelviLix.Shared.Droid.Injections;

[assembly: Dependency(typeof(TelviLix.Shared.Droid.Injections.Firebase))]
namespace TelviLix.Shared.Droid.Injections
{
    public class Firebase : IFirebase
    {
        static FirebaseAnalytics AnalyticsInstance { get => FirebaseAnalytics.GetInstance(Android.App.Application.Context); }

        /// <summary>
        /// True subscribes and false unsubscribes; the returned task is ignored, so the change is
        /// started but not awaited.
        /// </summary>
        public void SetSubscriptionToFcmTopic(string topic, bool subscribed)
        {
            if (FirebaseMessaging.Instance == null)
                return;
            
            if (subscribed)
                FirebaseMessaging.Instance.SubscribeToTopic(topic);
            else
                FirebaseMessaging.Instance.UnsubscribeFromTopic(topic);
        }

        public void LogAnalyticsEvent(string name, Dictionary<string, object> parameters = null)
        {
            Bundle bundle = null;
            // Each value is turned to text and stored as a double if it parses as one, otherwise
            // as a string. So 3, "3" and 3.5 all become doubles, true is stored as the string
            // True, and a null value is stored as a null string. Parsing follows the current
            // culture's number format.
            if (parameters != null)
            {
                bundle = new Bundle();
                foreach (string key in parameters.Keys)
                {
                    var valString = parameters[key]?.ToString();
                    double valNum;
                    if (Double.TryParse(valString, out valNum))
                    {
                        bundle.PutDouble(key, valNum);
                    }
                    else
                    {
                        bundle.PutString(key, valString);
                    }                    
                }
            }
            if (AnalyticsInstance != null)
                AnalyticsInstance.LogEvent(name, bundle);
        }

        public void SetAnalyticsUserProperty(string name, string value)
        {
            if (AnalyticsInstance != null)
                AnalyticsInstance.SetUserProperty(name, value);
        }

        /// <summary>
        /// Analytics needs an Activity for the current screen, taken from the Forms context; when
        /// that context isn't an Activity the call is skipped.
        /// </summary>
        public void SetCurrentScreen(string name, string className)
        {
            if (AnalyticsInstance != null)
            {
                var activity= Forms.Context as Android.App.Activity;
                if (activity != null)
                    AnalyticsInstance.SetCurrentScreen(activity, name, className);                    
            }
        }
    }
}
