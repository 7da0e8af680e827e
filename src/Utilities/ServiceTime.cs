/*
 * Field holder for one scheduled service. The start and end times bind to the keys 'startDatetime'
 * and 'endDatetime' and stay raw strings, with no date parsing here.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class ServiceTime
    {
        public int serviceId;

        public string serviceName;

        [JsonProperty(PropertyName = "startDatetime")]
        public string startDateTime;

        [JsonProperty(PropertyName = "endDatetime")]
        public string endDateTime;

        public string siteName;

        public string siteAddress;

        public string serviceLocation;

        public string serviceDetail;

        public Coordinates geoLocation;
    }
}
