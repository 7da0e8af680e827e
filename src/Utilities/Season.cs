/*
 * Season models for network and cache. SeasonRoot holds the scalar fields both use, and Season
 * adds nested objects and lists. SeasonLocal also derives from SeasonRoot but stores those extras
 * as strings.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class SeasonRoot
    {
        public string id { get; set; }
        public string name { get; set; }
        public string seasonNumber { get; set; }
        public string synopsis { get; set; }
        public string copyright { get; set; }
        public string yearOfProduction { get; set; }
        public bool voucherOnly { get; set; }
        public string classificationText { get; set; }
        public string classificationReason { get; set; }
    }

    public class Season : SeasonRoot
    {
        public FilePathPosters posters;

        public FilePathBanners banners;

        public FilePath thumbPath;

        public FilePath bannerPath;

        public List<Extra> extras;

        public List<Trailer> trailers;

        public Classification classification;

        public string entitlementTypeId;

		public string audioType;

        public bool encrypted;

        public List<Genre> genres;

        /// <summary>
        /// episodes has no counterpart in SeasonLocal, so it is not carried into the cached row.
        /// </summary>
        public List<SeasonEpisode> episodes;
    }
}
