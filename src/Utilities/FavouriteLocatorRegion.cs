/*
 * Json.NET-mapped record holding an id, a location id, a store name and a group name. The JSON
 * keys come from the attributes, not from the field names.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class FavouriteLocatorRegion
    {
        [JsonProperty(PropertyName = "id")]
        public int id;

        //location id
        [JsonProperty(PropertyName = "locationId")]
        public int locationid;

        //location name
        [JsonProperty(PropertyName = "storename")]
        public string storename;

        //group name
        [JsonProperty(PropertyName = "groupname")]
        public string groupname;
    }
}
