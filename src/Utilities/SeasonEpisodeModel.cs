/*
 * Declares the episode data shapes in three parallel layers that share EpisodeRoot. The network
 * layer holds typed nested objects filled by Newtonsoft.Json. The local layer holds every value as
 * a string or bool property so it fits an SQLite table. The presenter layer uses a DateTime
 * airDate and FilePath-based images. SeasonEpisode, SeasonEpisodeLocal and SeasonEpisodeNetwork
 * are the set that SeasonEpisodeMapper converts between; the MiniMedia and Movie types follow the
 * same layering. JsonProperty attributes map API key names onto the member names used here.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
    /// <summary>
    /// Members shared by every layer. episodeNumber, seasonNumber and duration are kept as strings,
    /// not numbers, in all of them.
    /// </summary>
    public class EpisodeRoot
    {
        public string id { get; set; }

        public string name { get; set; }

        public string episodeNumber { get; set; }

        public string synopsis { get; set; }

        public string synopsisHtmlTags { get; set; }

        public string seasonSynopsis { get; set; }

        public int typeId { get; set; }

        public string seasonNumber { get; set; }

        public string duration { get; set; }

        public string audioType { get; set; }

    }

    /// <summary>
    /// Uses get/set properties rather than fields because SQLite-net maps public properties to
    /// columns. posters, avAssets and season, which are objects in the network layer, are held here
    /// as plain strings, one per column.
    /// </summary>
    public class EpisodeLocalRoot : EpisodeRoot
    {
        /// <summary>
        /// A string here because SeasonEpisodeMapper stores the presenter's DateTime in its
        /// ToString form.
        /// </summary>
        public string airDate { get; set; }
        public string posters { get; set; }
        public string avAssets { get; set; }
        public string seasonId { get; set; }
        public string season { get; set; }
        public string channelId { get; set; }
    }

    /// <summary>
    /// Public fields that Json.NET fills during deserialization.
    /// </summary>
    public class EpisodeNetworkRoot : EpisodeRoot
    {
        public string airDate;

        public Posters posters;

        public Posters posters2;

        public List<AVAsset> avAssets;

        public NestedSeason season;
    }

    /// <summary>
    /// airDate here is already parsed into a DateTime, and seasonId is a flat string instead of the
    /// network layer's nested season object.
    /// </summary>
    public class EpisodePresenterRoot : EpisodeRoot
    {
        public string seasonId;

        public DateTime airDate;

        public FilePathPosters posters;

        public FilePathPosters posters2;

        public List<AVAsset> avAssets;
    }

    /// <summary>
    /// The thumb paths are FilePath values so the same type can refer either to an API URL or to a
    /// local file.
    /// </summary>
    public class SeasonEpisode : EpisodePresenterRoot
    {
        public FilePath episodeThumbPath;
        public FilePath seasonThumbPath;

        public string seasonName;
        /// <summary>
        /// Holds the value that the network and local types call entitlementTypeId.
        /// </summary>
        public string cuEntitlementTypeId;

        public string classificationText;
        public string classificationUrl;
        public string classificationReason;

        /// <summary>
        /// Structured here, but stored as a JSON string in SeasonEpisodeLocal.insights.
        /// </summary>
        public InsightData insights;

        public bool encrypted;
    }

    /// <summary>
    /// Stored in the table named "SeasonEpisode".
    /// </summary>
    [SQLite.Table("SeasonEpisode")]
    public class SeasonEpisodeLocal : EpisodeLocalRoot
    {
        /// <summary>
        /// Built by SeasonEpisodeMapper from the episode id plus channelId, so the key is scoped
        /// per channel rather than per episode alone.
        /// </summary>
        [SQLite.PrimaryKey]
        public string primaryKey { get; set; }

        public string episodeThumbPath { get; set; }
        public string seasonThumbPath { get; set; }

        public string seasonName { get; set; }
        public string entitlementTypeId { get; set; }

        public string classificationText { get; set; }
        public string classificationUrl { get; set; }
        public string classificationReason { get; set; }
        public string insights { get; set; }
        public bool encrypted { get; set; }
    }

    /// <summary>
    /// Episode as parsed from the API.
    /// </summary>
    public class SeasonEpisodeNetwork : EpisodeNetworkRoot
    {
        /// <summary>
        /// The JSON key series_name fills seasonName. networkToPresenter does not read this field;
        /// it takes the season name from the nested season object.
        /// </summary>
        [JsonProperty(PropertyName = "series_name")]
        public string seasonName;

        [JsonProperty(PropertyName = "season_posters")]
        public ArtworkOptions seasonPosters;

        [JsonProperty(PropertyName = "cuEntitlementTypeId")]
        public string entitlementTypeId;

        [JsonProperty(PropertyName = "classification_text")]
        public string classificationText;

        /// <summary>
        /// The API key "classification" carries the classification URL.
        /// </summary>
        [JsonProperty(PropertyName = "classification")]
        public string classificationUrl;

        [JsonProperty(PropertyName = "classification_reason")]
        public string classificationReason;

        public InsightData insights;

        public bool encrypted;

        public ArtworkOptions artwork;
    }

    /// <summary>
    /// Presenter episode carrying reading material counts and seeAlso data in addition to the base
    /// presenter fields.
    /// </summary>
    public class MiniMediaEpisode : EpisodePresenterRoot
    {
        public NestedSeason season;
        public List<ContentTag> contentTags;
        public Series series;
        public List<PdfItem> pdfItems;
        public List<BibleItem> bibles;

        public bool hasVideo;
        public bool hasAudio;
        public bool showRead;

        public int pdfNum;
        public int bibleNum;

        // variables for single episodes
        public bool isSingleEpisode;
        public bool SharePrevented;

        // variables for seeAlso data
        public string regionId;
        public string author;
        public FilePath thumbPath;
        public string entitlementTypeId;

        public DonationInfo donationInfo;
    }

    /// <summary>
    /// Stored in the table "MiniMediaEpisodeLocal". series, contentTags, pdfItems, bibles and
    /// donationInfo are held as strings, one per column.
    /// </summary>
    [SQLite.Table("MiniMediaEpisodeLocal")]
    public class MiniMediaEpisodeLocal : EpisodeLocalRoot
    {
        [SQLite.PrimaryKey]
        public string primaryKey { get; set; }
        public string series { get; set; }
        public string contentTags { get; set; }
        public string pdfItems { get; set; }
        public string bibles { get; set; }

        public string thumbPath { get; set; }

        // variables for seeAlso data
        public string regionId { get; set; }
        public string author { get; set; }
        public string entitlementTypeId { get; set; }
        public string pdfPath { get; set; }

        public string donationInfo { get; set; }

        // variables for single episodes
        public bool isSingleEpisode { get; set; }
        public bool SharePrevented { get; set; }
    }

    public class MiniMediaEpisodeNetwork : EpisodeNetworkRoot
    {
        public string author;

        [JsonProperty(PropertyName = "pdfs")]
        public List<PdfItem> pdfItems;

        public List<BibleItem> bibles;

        public List<ContentTag> contentTags;

        [JsonProperty(PropertyName = "region_id")]
        public string regionId;

        /// <summary>
        /// The API key thumb_image fills thumbImageUrl, and the key pdfs fills pdfItems just above.
        /// </summary>
        [JsonProperty(PropertyName = "thumb_image")]
        public string thumbImageUrl;

        [JsonProperty(PropertyName = "cu_entitlement_type_id")]
        public string entitlementTypeId;

        public DonationInfo donationInfo;

        // variables for single episodes
        public bool isSingleEpisode;
        public bool SharePrevented;
    }

    /// <summary>
    /// Adds only insights to the base network fields.
    /// </summary>
    public class MovieEpisodeNetwork : EpisodeNetworkRoot
    {
        public InsightData insights;
    }

    public class UrlToShare
    {
        public string url;
    }

    /// <summary>
    /// The posters member has the same type as its parent, so a nested "posters" object with the
    /// same keys can be deserialized inside an ArtworkOptions.
    /// </summary>
    public class ArtworkOptions
    {
        public ArtworkOptions posters;
        public string large;
        public string normal;
        public string thumb;
        public string bannerFeature;
    }
}
