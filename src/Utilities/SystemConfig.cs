/*
 * Maps the app configuration JSON, where each feature is a key naming a list of ConfigItem
 * entries, onto one field per key. The attribute string, not the field name, picks the JSON key,
 * so a field can be renamed freely but changing a string changes what is read. A key missing from
 * the JSON leaves its field null, so readers must check before using a list. PdfButtons repeats
 * the six PDF keys and must be kept in step.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Utilities
{
    public class SystemConfig
    {
        /// <summary>
        /// Field names do not always follow their keys: facebook reads 'Social Media' while
        /// facebookPage reads a different key, and pushpay reads 'Giving'.
        /// </summary>
        [JsonProperty(PropertyName = "Social Media")]
        public List<ConfigItem> facebook;

        [JsonProperty(PropertyName = "Giving")]
        public List<ConfigItem> pushpay;

        [JsonProperty(PropertyName = "External Link")]
        public List<ConfigItem> external;

        [JsonProperty(PropertyName = "External Link Two")]
        public List<ConfigItem> external2;

        [JsonProperty(PropertyName = "External Link Three")]
        public List<ConfigItem> external3;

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

        [JsonProperty(PropertyName = "App Banner")]
        public List<ConfigItem> banner;

        /// <summary>
        /// Stream and resource keys also bind to lists; each list may hold several ConfigItem
        /// entries, in the order of the JSON array.
        /// </summary>
        [JsonProperty(PropertyName = "YouTube Live Stream")]
        public List<ConfigItem> stream;

        [JsonProperty(PropertyName = "Custom Resources")]
        public List<ConfigItem> resource;

        [JsonProperty(PropertyName = "Additional Media Resources One")]
        public List<ConfigItem> resource2;

        [JsonProperty(PropertyName = "Additional Media Resources Two")]
        public List<ConfigItem> resource3;

        [JsonProperty(PropertyName = "Locator")]
        public List<ConfigItem> locator;

        [JsonProperty(PropertyName = "Norsania Directory")]
        public List<ConfigItem> norsania;

        [JsonProperty(PropertyName = "Coupons")]
        public List<ConfigItem> coupons;

        [JsonProperty(PropertyName = "Blog")]
        public List<ConfigItem> blog;

        /// <summary>
        /// The fields blog2 to blog4 read two App Web Embed keys and a form embed key, while later
        /// embeds use webN fields whose keys end in digits. 'App Web Embed Two' spells its number
        /// out, unlike 'App Web Embed 3' onward, so any new key must copy the exact spelling the
        /// JSON uses.
        /// </summary>
        [JsonProperty(PropertyName = "App Web Embed")]
        public List<ConfigItem> blog2;

        [JsonProperty(PropertyName = "Form Embed")]
        public List<ConfigItem> blog3;

        [JsonProperty(PropertyName = "App Web Embed Two")]
        public List<ConfigItem> blog4;

        [JsonProperty(PropertyName = "App Web Embed 3")]
        public List<ConfigItem> web3;

        [JsonProperty(PropertyName = "App Web Embed 4")]
        public List<ConfigItem> web4;

        [JsonProperty(PropertyName = "App Web Embed 5")]
        public List<ConfigItem> web5;

        [JsonProperty(PropertyName = "App Web Embed 6")]
        public List<ConfigItem> web6;

        [JsonProperty(PropertyName = "App Web Embed 7")]
        public List<ConfigItem> web7;

        [JsonProperty(PropertyName = "App Web Embed 8")]
        public List<ConfigItem> web8;

        [JsonProperty(PropertyName = "App Web Embed 9")]
        public List<ConfigItem> web9;

        [JsonProperty(PropertyName = "App Web Embed 10")]
        public List<ConfigItem> web10;

        [JsonProperty(PropertyName = "App Web Embed 11")]
        public List<ConfigItem> web11;

        [JsonProperty(PropertyName = "App Web Embed 12")]
        public List<ConfigItem> web12;

        [JsonProperty(PropertyName = "App Web Embed 13")]
        public List<ConfigItem> web13;

        [JsonProperty(PropertyName = "App Web Embed 14")]
        public List<ConfigItem> web14;

        [JsonProperty(PropertyName = "App Web Embed 15")]
        public List<ConfigItem> web15;

        [JsonProperty(PropertyName = "App Web Embed 16")]
        public List<ConfigItem> web16;

        [JsonProperty(PropertyName = "Contact Us")]
        public List<ConfigItem> contactUs;

        [JsonProperty(PropertyName = "Shopping List")]
        public List<ConfigItem> shoppingList;

        [JsonProperty(PropertyName = "Return to Master Channel")]
        public List<ConfigItem> returnToMasterChannel;

        [JsonProperty(PropertyName = "Facebook")]
        public List<ConfigItem> facebookPage;

        [JsonProperty(PropertyName = "Norsania Form One")]
        public List<ConfigItem> norsaniaFormone;

        [JsonProperty(PropertyName = "Norsania Form Two")]
        public List<ConfigItem> norsaniaFormtwo;

        [JsonProperty(PropertyName = "Norsania Tools")]
        public List<ConfigItem> norsaniaFormembed;

        [JsonProperty(PropertyName = "Custom Live Stream")]
        public List<ConfigItem> customlivestream;

        [JsonProperty(PropertyName = "Audio Live Stream One")]
        public List<ConfigItem> audiostream1;

        [JsonProperty(PropertyName = "Audio Live Stream Two")]
        public List<ConfigItem> audiostream2;

        [JsonProperty(PropertyName = "Subscription Coupons")]
        public List<ConfigItem> subscriptionCoupons;
    }

    /// <summary>
    /// One entry in a feature list. encrypted is an integer, not a bool, and nothing here decrypts
    /// configValue; configItem and configValue stay raw strings, and systemFunctionId is a plain
    /// number.
    /// </summary>
    public class ConfigItem
    {
        public int encrypted;

        public string configItem;

        public string configValue;

        public int systemFunctionId;
    }
}
