/*
 * Smaller shapes read from the same configuration JSON as SystemConfig: per-button display data, a
 * view holding only the six PDF keys, and a wrapper whose field 'original' holds a full
 * SystemConfig.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Utilities
{
    public class ButtonData
    {
        public ButtonType type;

        public string replaceName;

        public string androidIcon;

        public string appleIcon;
    }

    public class PdfButtons
    {
        /// <summary>
        /// These six keys must stay identical to the matching ones in SystemConfig for both types
        /// to read the same data.
        /// </summary>
        [JsonProperty(PropertyName = "PDF Reader")]
        public List<ConfigItem> pdf;

        [JsonProperty(PropertyName = "Second PDF")]
        public List<ConfigItem> pdf2;

        [JsonProperty(PropertyName = "Third PDF")]
        public List<ConfigItem> pdf3;

        [JsonProperty(PropertyName = "Fourth PDF")]
        public List<ConfigItem> pdf4;

        [JsonProperty(PropertyName = "Fifth PDF")]
        public List<ConfigItem> pdf5;

        [JsonProperty(PropertyName = "Sixth PDF")]
        public List<ConfigItem> pdf6;
    }

    public class SSconfig
    {
        public SystemConfig original;
    }
}
