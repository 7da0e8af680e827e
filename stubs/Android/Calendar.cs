// Stand-in for Android.Provider.CalendarContract: the calendar app's event URI and the extras of an insert.
namespace Android.Provider
{
    public static class CalendarContract
    {
        public const string ExtraEventBeginTime = "beginTime";
        public const string ExtraEventEndTime = "endTime";

        public static class Events
        {
            public static Net.Uri ContentUri => Net.Uri.Parse("content://com.android.calendar/events");

            public static class InterfaceConsts
            {
                public const string Title = "title";
                public const string EventLocation = "eventLocation";
                public const string Description = "description";
            }
        }
    }
}
