/*
 * Caches a channel's org and site data as JSON in the org_sites folder.
 */
using Newtonsoft.Json;
using Utilities;
using Utilities.FileStore;

namespace Utilities.FileStore
{
    public class OrgSiteFileStore : FileTextStore<OrgChannelData>
    {
        public OrgSiteFileStore(string channelId) : base("org_sites", channelId) { }
    }
}
