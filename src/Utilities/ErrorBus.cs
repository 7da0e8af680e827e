/*
 * Sends error events through one process-wide synchronized subject. postEvent turns exceptions or
 * plain texts into GeneralErrorEvent items and also reports exceptions to the analytics helper.
 * subscribe hands observers a throttled view of that stream. The subject has no replay, so an
 * observer sees only events posted after it subscribed.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Utilities
{
    public class GeneralErrorEvent : IEvent
    {
        public string title;

        public string msg;

        public GeneralErrorEvent(string title, string msg)
        {
            this.title = title;
            this.msg = msg;
        }

        public string getMessage()
        {
            return msg;
        }

        public string getTitle()
        {
            return title;
        }
    }

    public static class ErrorBus
    {
        /// <summary>
        /// Synchronize serializes OnNext calls, so postEvent may be called from any thread.
        /// </summary>
        private static readonly ISubject<GeneralErrorEvent> bus = Subject.Synchronize(new Subject<GeneralErrorEvent>());
        private static IAnalytics analyticsHelper = FenveRa.AnalyticsAndroid.getInstance();

        public static void postEvent(Exception ex)
        {
            // A TaskCanceledException counts as a timeout and gets its own message. ex must not be
            // null: a null fails this test, and then ex.StackTrace throws.
            if (ex is TaskCanceledException)
            {
                analyticsHelper.sendException("Timeout", false);
                bus.OnNext(new GeneralErrorEvent("Sorry", "Please try making your selection again. If this problem continues, please check your internet connection."));
            }
            else
            {
                bus.OnNext(new GeneralErrorEvent("Please check your internet connection", "It looks like your internet connection is running slow. We may not have been able to load everything on this page."));
                analyticsHelper.sendException(ex.StackTrace, false);
            }
        }

        public static void postEvent(string title, string message)
        {
            bus.OnNext(new GeneralErrorEvent(title, message));
        }

        public static void PostThirdPartyError(Exception exception)
        {
            postEvent("Error", "Sorry, this feature is powered by a third party and is currently not available. Please try again later.");
        }

        public static IDisposable subscribe(IObserver<GeneralErrorEvent> obsvr)
        {
            // Throttle passes an event on only after 2 seconds go by with no newer one. Three
            // errors posted 0.5 s apart yield just the third, 2 s after it. Each call builds its
            // own throttled pipeline.
            return bus.OfType<GeneralErrorEvent>().Throttle(TimeSpan.FromSeconds(2)).Subscribe(obsvr);
        }
    }
}
