/*
 * JSON shapes for a tag list reply: a data array of tags, each with an integer id and a name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
    #region ContentTagData
    public class ContentTagData
    {
		[JsonProperty(PropertyName = "data")]
        public List<ContentTag> data;
    }

    public class ContentTag
    {
		[JsonProperty(PropertyName = "id")]
        public int id;

		[JsonProperty(PropertyName = "name")]
        public string name;
    }

    #endregion
}
