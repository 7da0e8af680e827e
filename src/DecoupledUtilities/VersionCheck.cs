/*
 * Maps is_expired and app_store_link onto camelCase fields; when is_expired is absent, isExpired
 * stays false.
 */
using Newtonsoft.Json;

namespace DecoupledUtilities
{
    public class VersionCheck
    {
        [JsonProperty(PropertyName = "is_expired")]
        public bool isExpired;
        [JsonProperty(PropertyName = "app_store_link")]
        public string appStoreLink;
    }
}
