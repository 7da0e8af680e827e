/*
 * Caches a channel's list of events as JSON text in the events folder.
 */
using Newtonsoft.Json;
using Utilities;
using System.Collections.Generic;
using Utilities.FileStore;

namespace Utilities.FileStore
{
    public class EventsFileStore : FileTextStore<List<EventItem>>
    {
        public EventsFileStore(string channelId) : base("events", channelId) {}
    }
}
