/*
 * Sends screen views, events and exceptions through one lazily created singleton that holds a
 * single tracker. Setting a tracking id replaces the tracker, and until one is set every send is
 * skipped.
 */
using Android.App;
using Android.Gms.Analytics;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Sends screen views, events and exceptions to the analytics service through the tracker of the current channel.
    /// </summary>
    public class AnalyticsAndroid : IAnalytics
    {
        private static AnalyticsAndroid instance;
        private Tracker tracker;

        public static AnalyticsAndroid getInstance()
        {
            return instance ??= new AnalyticsAndroid();
        }

        public void setCurrentAppTracker(string trackingId)
        {
            // Each call makes a new tracker for the id, so hits after it go to that property and
            // not the previous one.
            tracker = GoogleAnalytics.GetInstance(Application.Context).NewTracker(trackingId);
        }

        public void sendScreenView(GaConst.ScreenName screenType)
        {
            // The screen name is the enum member's name; for example, ScreenName.AccountInfo is
            // sent as "AccountInfo".
            tracker?.SetScreenName(screenType.ToString());
            tracker?.Send(new HitBuilders.ScreenViewBuilder().Build());
        }

        public void sendEvent(AnalyticsEvent @event)
        {
            // Category and action are sent by their enum names; the label is sent as given.
            tracker?.Send(new HitBuilders.EventBuilder().SetCategory(@event.category.ToString()).SetAction(@event.action.ToString()).SetLabel(@event.label).Build());
        }

        public void sendException(string description, bool isFatal)
        {
            tracker?.Send(new HitBuilders.ExceptionBuilder().SetDescription(description).SetFatal(isFatal).Build());
        }
    }
}
