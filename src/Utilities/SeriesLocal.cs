/*
 * Defines the series model in two forms that share the SeriesRoot fields. Series is used in the
 * app and carries a FilePath thumbnail and its episode list. SeriesLocal is a SQLite row with a
 * plain string thumbnail path and the owning channel.
 */
using System.Collections.Generic;
using DecoupledUtilities;
using SQLite;

namespace Utilities {
    public class SeriesRoot {
        public string id { get; set; }
        public string name { get; set; }
        public string seasonNumber { get; set; }
        public string synopsis { get; set; }
        public string copyright { get; set; }
        public string yearOfProduction { get; set; }
        public string channelPartnerName { get; set; }
    }

    public class Series : SeriesRoot {
        public string channelPartnerId { get; set; }
        public bool hasSeries { get; set; }
        public FilePath thumbPath { get; set; }
        public string classificationReason { get; set; }
        public string classification { get; set; }
        public string classificationText { get; set; }
        public List<MiniMediaEpisode> episodes { get; set; }
        public string entitlementTypeId { get; set; }
        public string audioType { get; set; }
        public int voucherOnly { get; set; }
    }

    [Table("SeriesLocal")]
    public class SeriesLocal : SeriesRoot {
        /// <summary>
        /// Combines series id and channel via OfflineHelper.GetPrimaryKey, set by the SeriesMapper
        /// methods, so the key depends on both.
        /// </summary>
        [PrimaryKey]
        public string primaryKey { get; set; }
        public string seriesId { get; set; }
        public bool hasSeries { get; set; }
        public string thumbPath { get; set; }
        public string classificationReason { get; set; }
        public string classification { get; set; }
        public string classificationText { get; set; }
        public string entitlementTypeId { get; set; }
        public string audioType { get; set; }
        public int voucherOnly { get; set; }
        public string channelId { get; set; }
    }
}
