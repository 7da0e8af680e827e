/*
 * Caches a channel's system config as JSON in the system_config folder.
 */
using Newtonsoft.Json;
using Utilities;

namespace Utilities.FileStore
{
    public class SystemConfigFileStore : FileTextStore<SystemConfig>
    {
        public SystemConfigFileStore(string channelId) : base("system_config", channelId) {}
    }
}
