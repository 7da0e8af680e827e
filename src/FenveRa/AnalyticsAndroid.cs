using System;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Analytics is an outside service: the events are written to the log and sent nowhere.
    /// </summary>
    public class AnalyticsAndroid : IAnalytics
    {
        private static AnalyticsAndroid instance;
        private string trackingId;

        public static AnalyticsAndroid getInstance()
        {
            return instance ??= new AnalyticsAndroid();
        }

        public void setCurrentAppTracker(string trackingId)
        {
            this.trackingId = trackingId;
        }

        public void sendScreenView(GaConst.ScreenName screenType)
        {
            Console.WriteLine("Analytics " + trackingId + " screen: " + screenType);
        }

        public void sendEvent(AnalyticsEvent @event)
        {
            Console.WriteLine("Analytics " + trackingId + " event: " + @event.category + " " + @event.action + " " + @event.label + " " + @event.value);
        }

        public void sendException(string description, bool isFatal)
        {
            Console.WriteLine("Analytics " + trackingId + " exception" + (isFatal ? " (fatal): " : ": ") + description);
        }
    }
}
