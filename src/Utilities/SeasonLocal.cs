/*
 * SQLite row for a cached season; it inherits SeasonRoot's columns and stores the nested season
 * data as strings.
 */
using SQLite;

namespace Utilities
{
    [Table("SeasonLocal")]
    public class SeasonLocal: SeasonRoot
    {
        /// <summary>
        /// The row is keyed on primaryKey rather than on the inherited id, and seasonId and
        /// channelId are stored as separate columns.
        /// </summary>
        [PrimaryKey]
        public string primaryKey { get; set; }
        public string posters { get; set; }
        public string banners { get; set; }
        public string thumbPath { get; set; }
        public string bannerPath { get; set; }
        public string seasonId { get; set; }
        public string classificationUrl { get; set; }
        public string entitlementTypeId { get; set; }
        public string audioType { get; set; }
        public bool encrypted { get; set; }
        public string genres { get; set; }
        public string channelId { get; set; }
    }
}
