/*
 * Caches a channel's system functions as JSON text in the system_functions folder.
 */
using Newtonsoft.Json;
using Utilities;
using Utilities.FileStore;

namespace Utilities.FileStore
{
    public class SystemFunctionFileStore : FileTextStore<SystemFunction>
    {
        public SystemFunctionFileStore(string channelId) : base("system_functions", channelId) {}
    }
}
