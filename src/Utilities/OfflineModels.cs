/*
 * Plain field holders for offline play and launch events and for the summaries built from them;
 * playedAt and openedAt are kept as text.
 */
namespace Utilities
{
    public class OfflinePlayEvent
    {
        public int episodeId;
        public int mediaType;
        public int entitlementTypeId;
        /// <summary>
        /// Stored as an int rather than a bool.
        /// </summary>
        public int isDrm;
        public string playedAt;
    }

    public class OfflineLaunchEvent
    {
        public string userId;
        public string channelPartnerId;
        public string openedAt;
    }

    public class OfflineLaunchModel
    {
        public string applicationToken;
        public string summary;
    }

    public class OfflinePlayModel
    {
        public string titleList;
    }
}
