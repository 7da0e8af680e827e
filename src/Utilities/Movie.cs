/*
 * Defines movie and video asset data in three shapes: MovieNetwork as deserialized from the API
 * with Json.NET, Movie as used in the app, and MovieLocal and VideoAssetLocal as SQLite table rows
 * in which nested objects and dates are held in string columns. FilePath carries either a local
 * file path or a URL, tagged by FilePathType, and Path returns whichever one the tag selects. Drm
 * and Chromecast hold the extra values needed to play an asset with DRM or to cast it.
 */
namespace Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Disposables;
    using Newtonsoft.Json;
    using SQLite;

    /**
    * class to FilePath, contain file and web path
    */
    public class FilePath {
        public FilePathType type;
        public string filePath;
        public string url;

        public static FilePath FromApiUrl(string url) {
            // Only url is set, so for this instance Path returns the url and filePath stays null.
            return new FilePath {type = FilePathType.Api, url = url};
        }

        public static FilePath FromFile(string filePath) {
            // Only filePath is set with the File tag, so IsLocalFile is true and Path returns the
            // file path.
            return new FilePath {type = FilePathType.File, filePath = filePath};
        }

		public string Path
		{
			get
			{
				// Only the File tag selects filePath; any other tag returns url, even if only
				// filePath was filled in.
				return this.IsLocalFile ? this.filePath : this.url;
			}
		}

		public bool IsLocalFile
		{
			get
			{
				return this.type == FilePathType.File;
			}
		}

		public bool IsUrl {
			get {
				return type == FilePathType.Api;
			}
		}
	}

	/**
     * Movie class returned by the API
     */
	public class MovieRoot
	{
		public string id { get; set; }
        public string name { get; set; }
		public string synopsis { get; set; }
        public string copyright { get; set; }
        public string yearOfProduction { get; set; }
        public int typeId { get; set; }
        public string classificationReason { get; set; }
        public string classificationText { get; set; }
		public string duration { get; set; }
		public string audioType { get; set; }
    }

	/**
     * Movie class returned by the API
     */
	public class Movie : MovieRoot {
        
        public List<Extra> extras { get; set; }
        
        public List<Trailer> trailers { get; set; }
        
        public InsightData insights { get; set; }

        public List<Genre> genres { get; set; }
        
        public FilePathPosters posters { get; set; }
        
        public FilePathBanners banners { get; set; }
        
        public DateTime airDate { get; set; }
        
        public Classification classification { get; set; }

        public Classification classificationCustom { get; set; }

        public CarouselImage carouselImage { get; set; }

		// This is the cover photo that will be displayed in limited views
        public FilePath thumbPath {get;set;}

        public FilePath bannerPath { get; set; }

        public string movieEpisodeId { get; set; }

        public string entitlementTypeId { get; set; }

		public bool encrypted { get; set; }
	}

    /// <summary>
    /// Maps this class to the SQLite table named Movie; primaryKey is the table key, so each stored
    /// row needs a distinct value.
    /// </summary>
    [Table("Movie")]
    public class MovieLocal : MovieRoot
	{
        [PrimaryKey]
        public string primaryKey { get; set; }

        /// <summary>
        /// These properties share names with Movie's object, list and DateTime properties but are
        /// strings here, so moving between the two shapes needs each of them converted.
        /// </summary>
        public string posters { get; set; }

        public string banners { get; set; }

        public string insights { get; set; }

        public string genres { get; set; }

        public string airDate { get; set; }

        public string classification { get; set; }

        public string movieEpisodeId { get; set; }

        public string entitlementTypeId { get; set; }

        public bool encrypted { get; set; }

        public string thumbPath { get; set; }

        public string bannerPath { get; set; }

        /// <summary>
        /// Movie has no channelId, so the channel is supplied separately when a movie is saved and
        /// is kept on the row.
        /// </summary>
        public string channelId { get; set; }
    }

    public class MovieNetwork : MovieRoot {
		public Posters posters { get; set; }

		public Banners banners { get; set; }

		public List<Genre> genres { get; set; }

		public List<Extra> extras { get; set; }

		public List<Trailer> trailers { get; set; }

		public List<MovieEpisodeNetwork> episodes { get; set; }

		public Classification classification { get; set; }

        public Classification classificationCustom { get; set; }

        /// <summary>
        /// JsonProperty maps the snake_case JSON keys to entitlementTypeId and endDate; the other
        /// properties bind by name, which Json.NET matches case-insensitively by default.
        /// </summary>
        [JsonProperty(PropertyName = "cu_entitlement_type_id")]
        public string entitlementTypeId { get; set; }

		[JsonProperty(PropertyName = "end_date")]
		public object endDate { get; set; }

		public string studio { get; set; }

		public bool encrypted { get; set; }
	}

	/**
	 * a simple video asset that hold the path to asset 
	 */
	public class VideoAsset {
		public string name;
		public bool encrypted;
        public long lastPosition;
        /// <summary>
        /// A single FilePath stands in for the separate assetUrl and assetFilePath columns of
        /// VideoAssetLocal and the plain assetUrl of VideoAssetNetwork.
        /// </summary>
        public FilePath assetPath;
        public string entitlementId;
        public Drm drm;
        public Chromecast chromecast;
	}

    /// <summary>
    /// Maps to the SQLite table VideoAssetLocal; drm and chromecast, which are objects on
    /// VideoAsset, are held here as strings.
    /// </summary>
    [Table("VideoAssetLocal")]
    public class VideoAssetLocal
    {
        [PrimaryKey]
        public string primaryKey { get; set; }

        public string id { get; set; }

        public int type { get; set; }

        public string name { get; set; }

        public bool encrypted { get; set; }

        public long lastPosition { get; set; }

        /// <summary>
        /// The URL and the file path get their own columns, matching the two fields a FilePath can
        /// carry.
        /// </summary>
        public string assetUrl { get; set; }

		public string assetFilePath { get; set; }

		public string entitlementId { get; set; }

		public string drm { get; set; }

		public string chromecast { get; set; }

		public string channelId { get; set; }
    }

	public class VideoAssetNetwork
	{
		public string name;
		public bool encrypted;
		public long lastPosition;
		/// <summary>
		/// The network form has only a URL, with no local file path.
		/// </summary>
		public string assetUrl;
		public string entitlementId;
		public Drm drm;
		public Chromecast chromecast;
	}

    /**
     * this is for playing asset as drm protected
     */
    public class Drm {
        public string  drmAssetId;
        public string  merchant;
        public string  sessionId;
        public string  assetUrl;
        public string  fairplayLicenseServerUrl;
        public string  fairplayLicenseServerCertUrl;
    }

    /// <summary>
    /// Chromecast keeps its own asset URL and session id, separate from those in Drm.
    /// </summary>
    public class Chromecast{
        public string assetUrl;
        public string sessionId;
	}
}
