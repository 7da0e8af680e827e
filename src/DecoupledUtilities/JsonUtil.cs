/*
 * Thin wrappers over Json.NET that turn JSON text or an already parsed token into typed objects,
 * plus a check that text parses as one JSON object.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DecoupledUtilities
{
    public static class JsonUtil
    {
        // Date-like text stays text in string, object and JObject members; DateTime members still parse.
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        public static T ParseObjectFromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static List<T> ParseListFromJsonArray<T>(this string json)
        {
            return JsonConvert.DeserializeObject<List<T>>(json, settings);
        }

        public static T ParseFromJObject<T>(JToken token)
        {
            // Converts with the token's own default serializer, so the shared settings and their
            // date handling do not apply here.
            return token.ToObject<T>();
        }

        /// <summary>
        /// A top-level array and malformed text both raise a JsonException subtype here, so both
        /// give false.
        /// </summary>
        public static bool IsValidJsonObject(string json)
        {
            try
            {
                JObject.Parse(json);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
