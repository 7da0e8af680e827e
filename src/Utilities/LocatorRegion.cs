/*
 * Json.NET-mapped group whose name and id come from the keys "groupName" and "groupId". It is the
 * second part of the store tuple in GbOrderStateSingleton.
 */
using Newtonsoft.Json;
namespace Utilities
{
    public class LocatorRegion
    {
        [JsonProperty(PropertyName = "groupName")]
        public string name;

        [JsonProperty(PropertyName = "groupId")]
        public int id;
    }
}
