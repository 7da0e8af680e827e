/*
 * Builds request URLs for the backend by appending query strings to the base address in
 * Constants.api. The video, audio and PDF play URLs all go through one private builder and differ
 * only by their mediaType value. The play and offline-play URLs end with the same platform,
 * version and app-type fragments, which come from the small helper methods at the bottom. Values
 * are concatenated as given, without escaping.
 */
using System;
using Newtonsoft.Json;

namespace Utilities
{
    public static class ApiUrlUtil
    {
        const string DEVICE_TYPE_ANDROID = "android";
        const string DEVICE_TYPE_IOS = "ios";

        /// <summary>
        /// The type number goes in through string.Format and the rest by concatenation.
        /// AppTypeConfig.getAppType() is joined with a bare '&amp;' on each side, so it is expected
        /// to supply its own key=value text.
        /// </summary>
        public static string WatchListUrl(string channelId, string userId, string profileId, int typeId)
        {
            return string.Format("{0}/users/profiles/watchlist?type={1}", Constants.api, typeId)
            + "&include=watchlistable&channelPartnerId=" + channelId + '&' + AppTypeConfig.getAppType()
            + "&profileId=" + profileId + "&userId=" + userId;
        }

        /// <summary>
        /// profileId is concatenated as the first parameter, and string.Format fills
        /// channelPartnerId and titleType after it.
        /// </summary>
        public static string ViewHistoryUrl(string channelId, string profileId, int typeId)
        {
            return Constants.api + "/users/profiles/playhistory?profileId=" + profileId + string.Format("&channelPartnerId={0}&titleType={1}&watchable", channelId, typeId);
        }
        /// <summary>
        /// VideoAssetUrl, AudioAssetUrl and PdfAssetUrl pass mediaType "1", "2" and "3"
        /// respectively to MediaAssetUrl. firebaseToken is optional and is left out of the query
        /// when it is null or empty.
        /// </summary>
        public static string VideoAssetUrl(bool isAndroid, string osVersion, string channelId, string profileId, string episodeId, string firebaseToken = null)
        {
            return MediaAssetUrl(isAndroid, osVersion, channelId, profileId, episodeId, "1", firebaseToken);
        }
        public static string AudioAssetUrl(bool isAndroid, string osVersion, string channelId, string profileId, string episodeId, string firebaseToken = null)
        {
            return MediaAssetUrl(isAndroid, osVersion, channelId, profileId, episodeId, "2", firebaseToken);
        }
        public static string PdfAssetUrl(bool isAndroid, string osVersion, string channelId, string profileId, string episodeId, string firebaseToken = null)
        {
            return MediaAssetUrl(isAndroid, osVersion, channelId, profileId, episodeId, "3", firebaseToken);
        }

        public static string OfflinePlayUrl(bool isAndroid,
                                            string osVersion,
                                            string channelId,
                                            string profileId)
        {
            
            // Example: channelId "7", an empty profileId, isAndroid true and osVersion "13" give
            // Constants.api + "/offlinePlay?channelPartnerId=7&platform=android&version=13&",
            // followed by the app-type fragment.
            var url = Constants.api + "/offlinePlay?channelPartnerId=" + channelId;
            if(!String.IsNullOrEmpty(profileId)){
                url += "&profileId=" + profileId;
            }
            url += '&' + OsType(isAndroid)
                + '&' + OsVersion(osVersion)
                + '&' + AppTypeConfig.getAppType();
                        
            return url;
        }

        /// <summary>
        /// Takes no parameters, because the device token and launch records travel in the POST body
        /// built by OfflineHelper.SendOfflineData.
        /// </summary>
        public static string OfflineLaunchUrl(){
            return Constants.api + "/notification/registerOffline";
        }
        static string MediaAssetUrl(bool isAndroid,
                                   string osVersion,
                                   string channelId,
                                   string profileId,
                                   string episodeId,
                                   string mediaType,
                                   string firebaseToken)
        {
            // episodeId opens the query so that every later parameter can start with '&'.
            // profileId and applicationToken are added only when non-empty. channelPartnerId is
            // always written, and a null channelId concatenates as an empty value.
            var url = Constants.api + "/play?episodeId=" + episodeId;
            if(!String.IsNullOrEmpty(profileId)){
                url += "&profileId=" + profileId;
            }
            if(!String.IsNullOrEmpty(firebaseToken)){
                url += "&applicationToken=" + firebaseToken;
            }
            url += "&channelPartnerId=" + channelId + '&'
                + MediaType(mediaType) + '&' + OsType(isAndroid)
                + '&' + OsVersion(osVersion) + '&'
                + AppTypeConfig.getAppType();
            return url;
        }       

        /// <summary>
        /// Returns a complete "platform=..." pair rather than a bare value, so callers join it with
        /// '&amp;' only. Any false argument yields "ios".
        /// </summary>
        public static string OsType(bool isAndroid)
        {
            string platform = isAndroid ? DEVICE_TYPE_ANDROID : DEVICE_TYPE_IOS;
            return "platform=" + platform;
        }
        public static string OsVersion(string osVersion)
        {
            return "version=" + osVersion;
        }
        public static string MediaType(string mediaType)
        {
            return "mediaType=" + mediaType;
        }
    }
}
