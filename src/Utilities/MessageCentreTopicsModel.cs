/*
 * Topic holds an id, a name and a subscribed flag; UnsubscribedTopic writes its id under
 * 'notification_topic_id'.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class Topic
    {
        public int id;

        public string name;

        public bool subscribed;
    }

    public class UnsubscribedTopic
    {
        [JsonProperty(PropertyName = "notification_topic_id")]
        public int id;
    }
}
