/*
 * Shows one event or service, either from values the caller packed into the arguments or, when
 * only an id is given, from the event fetched by that id. showEvent stores the item that the
 * calendar and directions buttons then use, so both buttons do nothing until an event has been
 * shown. Both actions send an analytics event whose category depends on whether the arguments mark
 * a service.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// One event or service: its name, times, place and details, with add-to-calendar and directions.
    /// By id it loads the event first (a push link).
    /// </summary>
    public class EventDetailFragment : BaseFragment
    {
        /// <summary>
        /// Argument keys: ID is set only by the id factory, and the others only by the full
        /// factory.
        /// </summary>
        const string ID = "event_id", NAME = "event_name", START = "event_start", END = "event_end", DETAIL = "event_detail",
            LOCATION = "event_location", IS_SERVICE = "is_service", LAT = "event_lat", LNG = "event_lng";

        TextView tvName, tvTime, tvLocation, tvDetail;
        /// <summary>
        /// Null until showEvent runs; on the id path that happens after the fetch completes.
        /// </summary>
        EventItem ev;

        public static EventDetailFragment newInstance(string eventId)
        {
            var args = new Bundle();
            args.PutString(ID, eventId);
            return new EventDetailFragment { Arguments = args };
        }

        public static EventDetailFragment newInstance(string name, string startTime, string endTime, string description, string location, bool isService, Coordinates geoLocation)
        {
            var args = new Bundle();
            args.PutString(NAME, name);
            args.PutString(START, startTime);
            args.PutString(END, endTime);
            args.PutString(DETAIL, description);
            args.PutString(LOCATION, location);
            args.PutBoolean(IS_SERVICE, isService);
            // When there are no coordinates, null latitude and longitude are stored, which
            // OnCreateView reads back as no location.
            args.PutString(LAT, geoLocation?.lat);
            args.PutString(LNG, geoLocation?.lng);
            return new EventDetailFragment { Arguments = args };
        }

        /// <summary>
        /// The id factory never sets IS_SERVICE, so GetBoolean gives false and the event category
        /// is used.
        /// </summary>
        GaConst.Category category => Arguments.GetBoolean(IS_SERVICE) ? GaConst.Category.ServiceDetail : GaConst.Category.EventDetail;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(tvName = new TextView(Context));
            layout.AddView(tvTime = new TextView(Context));
            layout.AddView(tvLocation = new TextView(Context));
            layout.AddView(tvDetail = new TextView(Context));
            var btnCalendar = new Button(Context) { Text = "Add to Calendar" };
            btnCalendar.Click += (s, e) => addToCalendar();
            var btnDirections = new Button(Context) { Text = "Directions" };
            btnDirections.Click += (s, e) => showDirections();
            layout.AddView(btnCalendar);
            layout.AddView(btnDirections);
            var id = Arguments.GetString(ID);
            // No id means the full factory was used, so the event is rebuilt from its arguments.
            if (id == null)
            {
                showEvent(new EventItem { eventName = Arguments.GetString(NAME), startTime = Arguments.GetString(START), endTime = Arguments.GetString(END),
                    description = Arguments.GetString(DETAIL), location = Arguments.GetString(LOCATION),
                    geoLocation = Arguments.GetString(LAT) == null ? null : new Coordinates { lat = Arguments.GetString(LAT), lng = Arguments.GetString(LNG) } });
            }
            else
            {
                // Shows the event once the fetch delivers it.
                EventApi.getSingleEventObservable(id).applySchedulers().Subscribe(showEvent);
            }
            return layout;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.EventInfo;
        }

        void showEvent(EventItem item)
        {
            ev = item;
            tvName.Text = ev.eventName;
            // The start shows its full date and the end only its time, joined by a dash.
            tvTime.Text = DateTimeUtil.FormatDate(DateTime.Parse(ev.startTime), "ddd d MMM yyyy, h:mm tt") + " - " + DateTimeUtil.FormatDate(DateTime.Parse(ev.endTime), "h:mm tt");
            tvLocation.Text = ev.location;
            tvDetail.Text = ev.description;
        }

        void addToCalendar()
        {
            if (ev == null) return;
            AnalyticsAndroid.getInstance().sendEvent(GaEventFactory.getEventDetailCalendarEvent(category, ev.eventName));
            var intent = new Intent(Intent.ActionInsert, CalendarContract.Events.ContentUri);
            // Parsed times become Unix milliseconds for the calendar extras; DateTimeOffset reads
            // a time parsed without an offset as local time.
            intent.PutExtra(CalendarContract.ExtraEventBeginTime, new DateTimeOffset(DateTime.Parse(ev.startTime)).ToUnixTimeMilliseconds());
            intent.PutExtra(CalendarContract.ExtraEventEndTime, new DateTimeOffset(DateTime.Parse(ev.endTime)).ToUnixTimeMilliseconds());
            intent.PutExtra(CalendarContract.Events.InterfaceConsts.Title, ev.eventName);
            intent.PutExtra(CalendarContract.Events.InterfaceConsts.EventLocation, ev.location);
            intent.PutExtra(CalendarContract.Events.InterfaceConsts.Description, ev.description);
            Activity.StartActivity(intent);
        }

        void showDirections()
        {
            if (ev == null) return;
            AnalyticsAndroid.getInstance().sendEvent(GaEventFactory.getEventDetailDirectionsEvent(category, ev.eventName));
            // With coordinates, the map link is centred there, for example
            // geo:51.5,-0.1?q=Main%20Hall for a place named Main Hall. Without coordinates it uses
            // 0,0 and relies on the escaped place name in the query.
            var at = ev.geoLocation == null ? "0,0" : ev.geoLocation.lat + "," + ev.geoLocation.lng;
            Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("geo:" + at + "?q=" + Uri.EscapeDataString(ev.location ?? ""))));
        }
    }
}
