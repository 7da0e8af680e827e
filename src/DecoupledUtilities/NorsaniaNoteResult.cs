/*
 * Deserialization shapes for a list of notes. JsonProperty attributes map the snake_case JSON keys
 * onto C# field names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DecoupledUtilities
{
    public class NorsaniaNoteResult
    {
        public List<NorsaniaNoteItem> items;
    }

    public class NorsaniaNoteItem
    {
		/// <summary>
		/// "note_id" in the JSON is mapped to id.
		/// </summary>
		[JsonProperty(PropertyName = "note_id")]
		public string id;
        /// <summary>
        /// "for" is a C# keyword, so the JSON key is bound to forType.
        /// </summary>
        [JsonProperty(PropertyName = "for")]
        public NorsaniaNoteForItem forType;
        [JsonProperty(PropertyName = "date_saved")]
        public string dateSaved;
        /// <summary>
        /// This field and permissions have no attribute, so they bind by their own names.
        /// </summary>
        public string text;
        [JsonProperty(PropertyName = "visible_to")]
        public NorsaniaNoteVisibleTo visibleTo;
        [JsonProperty(PropertyName = "created_by")]
        public NorsaniaNoteCreatedBy createdBy;
        [JsonProperty(PropertyName = "note_type")]
        public NorsaniaNoteType noteType;
        [JsonProperty(PropertyName = "color_code")]
        public NorsaniaNoteColorCode colorCode;
        public NorsaniaNoteItemPermission permissions;
    }
}
