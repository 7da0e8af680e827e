/*
 * Declares the season model read from the API and two small shapes nested in season and episode
 * payloads. SeasonMapper.NetworkToSeason turns SeasonNetwork's images, classification and typed
 * episode list into a presenter Season.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
	public class SeasonNetwork : SeasonRoot
	{
		public Classification classification { get; set; }

		/// <summary>
		/// The API key audio_layout fills audioType.
		/// </summary>
		[JsonProperty(PropertyName = "audio_layout")]
		public string audioType;

		[JsonProperty(PropertyName = "cu_entitlement_type_id")]
		public string entitlementTypeId { get; set; }

		public bool encrypted;

		public Posters posters;
		public Banners banners;

		public List<SeasonEpisodeNetwork> episodes;

		public List<Extra> extras;
		public List<Trailer> trailers;

		public string ethosRating { get; set; }

		public List<Genre> genres;
	}

	public class SeasonBannerOptionsNao
	{
		public string large;
	}

	/// <summary>
	/// The season object embedded in episode payloads. getEpisode reads its posters thumb, and
	/// networkToPresenter reads its id and name.
	/// </summary>
	public class NestedSeason
	{
		public string id;
		public string name;
		public Posters posters;
		public string voucherOnly;
		public FilePath thumbPath;
	}
}
