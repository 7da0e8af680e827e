/*
 * Describes an audio asset in three shapes (a SQLite row, an API payload and an in-app model
 * wrapping a FilePath) and converts between them. The row keeps both the original URL and the
 * downloaded file path, so mapping it back gives a File-typed FilePath that still knows its URL.
 */
using SQLite;

namespace Utilities {
    [Table("AudioAssetLocal")]
    public class AudioAssetLocal {
        /// <summary>
        /// Set by AudioAssetToLocal from id and channelId through OfflineHelper.GetPrimaryKey;
        /// unlike video rows, no asset type goes into the key.
        /// </summary>
        [PrimaryKey]
        public string primaryKey { get; set; }
        public string id { get; set; }
        public string assetUrl { get; set; }
        public string assetFilePath { get; set; }
        public string channelId { get; set; }
        
    }

    public class AudioAssetNetwork {
        public string assetUrl;
    }

    public class AudioAsset {
        public FilePath assetPath;
    }

    public static class AudioAssetMapper {
        public static AudioAssetLocal AudioAssetToLocal(AudioAsset asset, string id, string channelId, string filePath) {
            return new AudioAssetLocal() {
                primaryKey = OfflineHelper.GetPrimaryKey(id, channelId),
                id = id,
                assetFilePath = filePath,
                assetUrl = asset.assetPath.url,
                channelId = channelId,
            };
        }

        public static AudioAsset LocalToAudioAsset(AudioAssetLocal local) {
            return new AudioAsset() {
                assetPath = new FilePath() {
                    type = FilePathType.File,
                    filePath = local.assetFilePath,
                    url = local.assetUrl
                },
            };
        }

        /// <summary>
        /// Only the URL is set and the path is typed Api; no file path exists on this side.
        /// </summary>
        public static AudioAsset NetworkToAudioAsset(AudioAssetNetwork networkAudioAsset) {
            return new AudioAsset() {
                assetPath = new FilePath() {
                    type = FilePathType.Api,
                    url = networkAudioAsset.assetUrl
                }
            };
        }
    }
}
