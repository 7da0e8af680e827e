/*
 * Binds two numeric JSON keys to message items, each with a name, a title and a message text; a
 * key missing from the JSON leaves its field null.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class CustomisedMessage
    {
        [JsonProperty(PropertyName = "91001")]
        public CustomisedMessageItem guestMode;

        [JsonProperty(PropertyName = "91002")]
        public CustomisedMessageItem secondCustomType;
    }

    public class CustomisedMessageItem
    {
        public string name;
        public string title;
        public string message;
    }
}
