/*
 * Converts video assets between the API shape, the in-app VideoAsset and the SQLite
 * VideoAssetLocal row, keeping DRM and Chromecast data as JSON text in the row.
 */
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities {
    public static class VideoAssetMapper {
        /// <summary>
        /// The key mixes in the asset type, so one id in one channel can hold a separate row per
        /// VideoAssetType; the type is also stored as its int value. asset.assetPath must be
        /// non-null.
        /// </summary>
        public static VideoAssetLocal VideoAssetToLocal(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType type) {
            return new VideoAssetLocal() {
                primaryKey = OfflineHelper.GetPrimaryKey(id, channelId, type),
                id = id,
                name = asset.name,
                encrypted = asset.encrypted,
                lastPosition = asset.lastPosition,
                assetUrl = asset.assetPath.url,
                assetFilePath = filePath,
                entitlementId = asset.entitlementId,
                drm = JsonConvert.SerializeObject(asset.drm),
                chromecast = JsonConvert.SerializeObject(asset.chromecast),
                channelId = channelId,
                type = (int)type
            };
        }

        public static VideoAsset LocalToVideoAsset(VideoAssetLocal local) {
            // The FilePath is File-typed and keeps both the downloaded file path and the original
            // URL.
            return new VideoAsset() {
                name = local.name,
                encrypted = local.encrypted,
                lastPosition = local.lastPosition,
                assetPath = new FilePath() {
                    type = FilePathType.File,
                    filePath = local.assetFilePath,
                    url = local.assetUrl
                },
                entitlementId = local.entitlementId,
                drm = JsonConvert.DeserializeObject<Drm>(local.drm),
                chromecast = JsonConvert.DeserializeObject<Chromecast>(local.chromecast)
            };
        }

        public static VideoAsset NetworkToVideoAsset(VideoAssetNetwork assetNetwork) {
            // Network assets get an Api-typed path from the URL, and the drm and chromecast
            // objects are passed through unchanged.
            return new VideoAsset() {
                name = assetNetwork.name,
                encrypted = assetNetwork.encrypted,
                lastPosition = assetNetwork.lastPosition,
                assetPath = FilePath.FromApiUrl(assetNetwork.assetUrl),
                entitlementId = assetNetwork.entitlementId,
                drm = assetNetwork.drm,
                chromecast = assetNetwork.chromecast
            };
        }

    }


}
