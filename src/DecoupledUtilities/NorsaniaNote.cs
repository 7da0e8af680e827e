/*
 * Data shapes that Newtonsoft.Json fills from and writes to note, paging, settings and group
 * payloads, with JsonProperty attributes mapping snake_case keys onto camelCase members.
 * NorsaniaNoteCreate holds the writable note fields. NorsaniaNoteUpdate copies them and, when
 * built from a create object, adds a _method of "PUT". Most values stay strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DecoupledUtilities
{
    public class NorsaniaNoteVisibleTo
    {
        /// <summary>
        /// role, group, etc.
        /// </summary>
        public string type;
        /// <summary>
        /// The JsonProperty name, not the field name, sets the key, so renaming this field leaves
        /// the JSON key group_id unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "group_id")]
        public string groupId;
        [JsonProperty(PropertyName = "group_name")]
        public string groupName;
    }


    public class NorsaniaNoteType
    {
        public string name;
        public string id;
    }

    public class NorsaniaNoteColorCode
    {
        public string code;
        public string name;
    }

    public class NorsaniaNoteCreatedBy
    {
        /// <summary>
        /// The JSON key unique_id binds to a field named id.
        /// </summary>
        [JsonProperty(PropertyName = "unique_id")]
        public string id;
        public string name;
    }

    public class NorsaniaNoteItemPermission
    {
        public string edit;
        public string delete;
    }

    public class NorsaniaPaging
    {
        public int total;
        public int pages;
        [JsonProperty(PropertyName = "thispage")]
        public int thisPage;
    }

    public class NorsaniaNoteCreate
    {
        public string unique_id { get; set; }
        /// <summary>
        /// for is a C# keyword, so the property has another name and JsonProperty restores the key
        /// for.
        /// </summary>
        [JsonProperty(PropertyName = "for")]
        public string forType { get; set; }
        public string visibility { get; set; }
        public string text { get; set; }
        public string color_code { get; set; }
        public string note_type_id { get; set; }
        public string visibility_group { get; set; }

        public NorsaniaNoteCreate()
        {
        }

        /// <summary>
        /// Copies every property by reference; strings are immutable, so the copy shares no mutable
        /// state. A null other throws NullReferenceException.
        /// </summary>
        public NorsaniaNoteCreate(NorsaniaNoteCreate other)
        {
            unique_id = other.unique_id;
            forType = other.forType;
            visibility = other.visibility;
            text = other.text;
            color_code = other.color_code;
            note_type_id = other.note_type_id;
            visibility_group = other.visibility_group;
        }
    }

    public class NorsaniaNoteUpdate : NorsaniaNoteCreate
    {
        /// <summary>
        /// Only the copying constructor sets this to PUT. The parameterless constructor leaves it
        /// null, and Newtonsoft.Json writes null unless its settings drop null values.
        /// </summary>
        public string _method { get; set; }

        public NorsaniaNoteUpdate()
        {
        }

        /// <summary>
        /// The base copy runs first and _method is set after it, so the update carries the same
        /// values as the source.
        /// </summary>
        public NorsaniaNoteUpdate(NorsaniaNoteCreate norsaniaNoteCreate) : base(norsaniaNoteCreate)
        {
            _method = "PUT";
        }
    }

    public class NorsaniaNoteSettings
    {
        [JsonProperty(PropertyName = "color_codes")]
        public List<NorsaniaNoteColorCodeItem> colorCodes;
        [JsonProperty(PropertyName = "for")]
        public List<NorsaniaNoteForItem> forTypes;
        [JsonProperty(PropertyName = "note_types")]
        public List<NorsaniaNoteTypeItem> noteTypes;
    }

    public class NorsaniaNoteColorCodeItem
    {
        public string code;
        public string number;
        public string text;
    }

    public class NorsaniaNoteForItem
    {
        public string code;
        public string text;
    }

    public class NorsaniaNoteTypeItem
    {
        public string id;
        public string text;
    }

    public class NorsaniaNoteGroup
    {
        public List<NorsaniaNoteGroupItem> groups;
    }

    public class NorsaniaNoteGroupItem
    {
        public string id;
        public string name;
        [JsonProperty(PropertyName = "group_type")]
        public NorsaniaNoteGroupType groupType;
        public string locked;
        [JsonProperty(PropertyName = "can_see_content")]
        public string canSeeContent;
        [JsonProperty(PropertyName = "can_do_tasks")]
        public string canDoTasks;
        /// <summary>
        /// The JSON key use_as_visible_to binds to canVisibleTo.
        /// </summary>
        [JsonProperty(PropertyName = "use_as_visible_to")]
        public string canVisibleTo;
    }

    public class NorsaniaNoteGroupType
    {
        public string id;
        public string name;
    }
}
