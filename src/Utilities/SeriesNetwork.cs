/*
 * Describes the API shape of a series and maps series between that shape, the in-app Series and
 * the SQLite SeriesLocal row. JSON attributes rename three API fields onto the shared property
 * names. Mapping from the network also converts each embedded episode through
 * MiniMediaEpisodeMapper; the local mappings carry only series-level fields.
 */
using System.Collections.Generic;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities {
    public class SeriesNetwork : SeriesRoot {
        public Posters posters;
        public string channelPartnerId { get; set; }
        /// <summary>
        /// The API's isVisible flag is what fills hasSeries.
        /// </summary>
        [JsonProperty(PropertyName = "isVisible")]
        public bool hasSeries { get; set; }

        public string classificationReason { get; set; }
        public string classification { get; set; }
        public string classificationText { get; set; }
        public List<MiniMediaEpisodeNetwork> episodes { get; set; }
        /// <summary>
        /// Snake-case API names are mapped onto the property names used by Series and SeriesLocal.
        /// </summary>
        [JsonProperty(PropertyName = "cu_entitlement_type_id")]
        public string entitlementTypeId { get; set; }
        [JsonProperty(PropertyName = "audio_layout")]
        public string audioType { get; set; }
        public int voucherOnly { get; set; }
    }

    public static class SeriesMapper {
        /// <summary>
        /// Builds a minimal row from loose values, leaving synopsis, classification and the other
        /// descriptive columns unset.
        /// </summary>
        public static SeriesLocal NewSeriesLocal(string channelId, bool hasSeries, string seriesId, string seriesName, string seriesThumbPath) {
            return new SeriesLocal() {
                primaryKey = OfflineHelper.GetPrimaryKey(seriesId, channelId),
                id = seriesId,
                hasSeries = hasSeries,
                name = seriesName,
                thumbPath = seriesThumbPath,
                channelId = channelId,
            };
        }

        /// <summary>
        /// s.thumbPath is dereferenced and must be non-null; its Path is stored as a string.
        /// channelPartnerId and episodes are not copied, and channelId comes from the argument.
        /// </summary>
        public static SeriesLocal SeriesToLocal(Series s, string channelId) {
            return new SeriesLocal() {
                primaryKey = OfflineHelper.GetPrimaryKey(s.id, channelId),
                id = s.id,
                hasSeries = s.hasSeries,
                name = s.name,
                synopsis = s.synopsis,
                thumbPath = s.thumbPath.Path,
                classificationReason = s.classificationReason,
                channelPartnerName = s.channelPartnerName,
                classification = s.classification,
                classificationText = s.classificationText,
                copyright = s.copyright,
                entitlementTypeId = s.entitlementTypeId,
                audioType = s.audioType,
                voucherOnly = s.voucherOnly,
                channelId = channelId
            };
        }

        /// <summary>
        /// Rebuilds the thumbnail as a File-typed path. channelPartnerId and episodes stay unset,
        /// since the row has no such columns.
        /// </summary>
        public static Series LocalToSeries(SeriesLocal local) {
            return new Series() {
                id = local.id,
                hasSeries = local.hasSeries,
                name = local.name,
                synopsis = local.synopsis,
                thumbPath = FilePath.FromFile(local.thumbPath),
                classificationReason = local.classificationReason,
                channelPartnerName = local.channelPartnerName,
                classification = local.classification,
                classificationText = local.classificationText,
                copyright = local.copyright,
                entitlementTypeId = local.entitlementTypeId,
                audioType = local.audioType,
                voucherOnly = local.voucherOnly
            };
        }

        public static Series NetworkToSeries(SeriesNetwork seriesNetwork) {
            // Null input gives null output, which lets getSeries pass a null API result straight
            // through Select.
            if (seriesNetwork == null) {
                return null;
            }

            // posters may be null; thumbPath is then built from a null URL.
            Series series = new Series() {
                id = seriesNetwork.id,
                channelPartnerId = seriesNetwork.channelPartnerId,
                channelPartnerName = seriesNetwork.channelPartnerName,
                hasSeries = seriesNetwork.hasSeries,
                name = seriesNetwork.name,
                synopsis = seriesNetwork.synopsis,
                thumbPath = FilePath.FromApiUrl(seriesNetwork.posters?.normal),
                classificationReason = seriesNetwork.classificationReason,
                classification = seriesNetwork.classification,
                classificationText = seriesNetwork.classificationText,
                copyright = seriesNetwork.copyright,
                entitlementTypeId = seriesNetwork.entitlementTypeId,
                audioType = seriesNetwork.audioType,
                voucherOnly = seriesNetwork.voucherOnly
            };
            // Episodes are set only when the API returned some; otherwise series.episodes stays
            // null rather than an empty list.
            if (seriesNetwork.episodes.IsNotNullOrEmpty()) {
                List<MiniMediaEpisode> episodes = new List<MiniMediaEpisode>();
                foreach (MiniMediaEpisodeNetwork eNetwork in seriesNetwork.episodes) {
                    episodes.Add(MiniMediaEpisodeMapper.NetworkToMiniMediaEpisode(eNetwork));
                }
                series.episodes = episodes;
            }
            return series;
        }

    }

}
