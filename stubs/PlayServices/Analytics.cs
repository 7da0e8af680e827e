// Stand-in for Google Analytics of Play services: a tracker per tracking id sends its hits, which are recorded here and written to the log.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics instance = new();

        // Every hit sent, with its tracker's id ("&tid"), in the order sent.
        public static List<Dictionary<string, string>> Sent { get; } = new();

        public static GoogleAnalytics GetInstance(Context context) => instance;

        public Tracker NewTracker(string trackingId) => new(trackingId);
    }

    public class Tracker : Java.Lang.Object
    {
        readonly Dictionary<string, string> fields = new();

        internal Tracker(string trackingId) => fields["&tid"] = trackingId;

        public void SetScreenName(string screenName) => fields["&cd"] = screenName;

        public void Send(IDictionary<string, string> hit)
        {
            var sent = new Dictionary<string, string>(fields);
            foreach (var (key, value) in hit) sent[key] = value;
            // Hits are only kept in Sent and printed; nothing goes over the network as with the
            // Play services tracker.
            lock (GoogleAnalytics.Sent) GoogleAnalytics.Sent.Add(sent);
            Console.WriteLine("Analytics hit: " + string.Join("&", sent.Select(f => f.Key.TrimStart('&') + "=" + f.Value)));
        }
    }

    public static class HitBuilders
    {
        public class HitBuilder : Java.Lang.Object
        {
            protected readonly Dictionary<string, string> hit = new();

            public IDictionary<string, string> Build() => new Dictionary<string, string>(hit);
        }

        public class ScreenViewBuilder : HitBuilder
        {
            public ScreenViewBuilder() => hit["&t"] = "screenview";
        }

        public class EventBuilder : HitBuilder
        {
            public EventBuilder() => hit["&t"] = "event";
            public EventBuilder SetCategory(string category) { hit["&ec"] = category; return this; }
            public EventBuilder SetAction(string action) { hit["&ea"] = action; return this; }
            public EventBuilder SetLabel(string label) { hit["&el"] = label; return this; }
        }

        public class ExceptionBuilder : HitBuilder
        {
            public ExceptionBuilder() => hit["&t"] = "exception";
            public ExceptionBuilder SetDescription(string description) { hit["&exd"] = description; return this; }
            public ExceptionBuilder SetFatal(bool fatal) { hit["&exf"] = fatal ? "1" : "0"; return this; }
        }
    }
}
