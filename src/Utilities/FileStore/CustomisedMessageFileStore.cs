/*
 * Caches a channel's customised messages as JSON in the customised_message folder.
 */
using Newtonsoft.Json;
using Utilities;

namespace Utilities.FileStore
{
    public class CustomisedMessageFileStore : FileTextStore<CustomisedMessage>
    {
        public CustomisedMessageFileStore(string channelId) : base("customised_message", channelId) {}
    }
}
