using System.Collections.Generic;

namespace TelviLix.Injections
{
    /// <summary>
    /// Push topics and analytics, supplied by the platform.
    /// </summary>
    public interface IFirebase
    {
        void SetSubscriptionToFcmTopic(string topic, bool subscribed);
        void LogAnalyticsEvent(string name, Dictionary<string, object> parameters = null);
        void SetAnalyticsUserProperty(string name, string value);
        void SetCurrentScreen(string name, string className);
    }
}
