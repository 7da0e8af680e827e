/*
 * Option groups and their options as read from JSON, plus the attribute id/value pairs that
 * combinations and order lines carry.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Utilities
{
    public class GbOptionGroup
    {
        public const int SHEEN_ID = 1;
        public const int BASE_ID = 4;
        public const int COLOUR_ID = 5;
        public const int SIZE_ID = 9;

        public int id;
        public string name;
        /// <summary>
        /// Json.NET reads the default option's id, as text, from the key "value".
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string defaultOptionId;
        public List<GbOption> options;

        public List<string> getStringOptions()
        {
            return options
                .Select(opt => opt.name)
                .ToList();
        }

        /// <summary>
        /// Matches option ids as text and returns -1 if none matches. For example, ids 7 and 8 with
        /// default "8" give 1.
        /// </summary>
        public int getDefaultIndex()
        {
            return options.FindIndex((opt) => opt.id.ToString() == defaultOptionId);
        }
    }

    public class GbOption
    {
        public int id;
        public string name;
    }

    /// <summary>
    /// For free-text fields, addToOrder sets both name and value to the typed text.
    /// </summary>
    public class GbProductAttribute
    {
        public int id;
        public string name;
        public string value; // optionId
    }
}
