/*
 * Event entry that maps snake_case JSON keys onto camel-case fields, plus a coordinates value, and
 * a small holder for a system function name.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class EventItem
    {
		[JsonProperty(PropertyName = "event_name")]
        public string eventName;// event_name

		[JsonProperty(PropertyName = "start_datetime")]
        public string startTime;// start_datetime

		[JsonProperty(PropertyName = "end_datetime")]
        public string endTime;// end_datetime

		[JsonProperty(PropertyName = "location")]
        public string location;// location

		[JsonProperty(PropertyName = "event_detail")]
        public string description;// event_detail

        /// <summary>
        /// Has no JsonProperty, so it maps to a key named geoLocation.
        /// </summary>
        public Coordinates geoLocation;
    }

    public class SystemFunctionItem
    {
        public string name;
    }
}
