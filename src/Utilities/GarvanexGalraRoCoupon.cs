/*
 * Data shapes for a paged offers response. A root holds data, made of a list of offers, plus
 * paging cursors and a next link. Each offer carries a merchant and locations with address,
 * coordinates and distance. Separate small types carry message and licence replies and instant
 * redemption codes.
 */
using System.Collections.Generic;

namespace Utilities
{
	public class GarvanexGalraRoCoupon
	{
		public GarvanexGalraRoCouponData data;

		public GarvanexGalraRoCouponPaging paging;


	}

    /// <summary>
    /// Unlike GarvanexGalraRoCoupon, whose data is a single object, this wraps a list of data
    /// objects under the same data key.
    /// </summary>
    public class GarvanexGalraRoCouponModel
    {
		[Newtonsoft.Json.JsonProperty(PropertyName = "data")]
		public List<GarvanexGalraRoCouponData> data;
    }

	public class GarvanexGalraRoMessageModel
	{
		public string message;
	}

	public class GarvanexGalraRoLicenseModel
	{
		public bool hasUnredeemedGalraRoLicense;
		public string message;
	}

	public class GarvanexGalraRoCouponData
	{
		public List<GarvanexGalraRoCouponOffers> offers;
	}

	public class GarvanexGalraRoCouponPaging
	{
		public GarvanexGalraRoCouponCursor cursors;

		public string next;
	}

	public class GarvanexGalraRoCouponCursor
	{
		public string after;

		public string before;
	}

	public class GarvanexGalraRoCouponMerchat
	{
		public string id;

		public string name;

		public string description;

		public string website;
	}

	public class GarvanexGalraRoCouponLocation
	{
		public string id;
		public string phone;
		public GarvanexGalraRoCouponAddress address;
		public GarvanexCoordinate coords;
		public double distance;
	}

	/// <summary>
	/// Holds a redemption UUID plus two nested shapes: a plain redemption code, and a redirect
	/// described by a target and an HTTP method and URI.
	/// </summary>
	public class instantRedemptionCode
    {
		public string redemptionUUID;
		public redemptionCodeModel instantRedemption;
		public redirectRedemptionModel redirectRedemption;
    }

	public class redirectRedemptionModel 
	{
		public string target;
		public redemptionRequest request;
	}

	public class redemptionCodeModel 
	{
		public string redemptionCode;
	}

	public class redemptionRequest 
	{
		public string method;
		public string uri;
	}

	public class GarvanexCoordinate
	{
		public decimal lat;

		/// <summary>
		/// The @ escapes the C# keyword, so the member is named long and binds a JSON key of that
		/// name.
		/// </summary>
		public decimal @long;
	}

	public class GarvanexGalraRoCouponAddress
	{
		public string streetAddress;
		public string suburb;
		public string state;
		public string postcode;
		public string country;
		public string city;
	}

	public class GarvanexGalraRoCouponOffers
	{
		public string id;
		public string description;
		public string category;
		public string cuisine;
		public string logo;
		public double distance { get; set; }
		public GarvanexGalraRoCouponMerchat merchant;
		public List<GarvanexGalraRoCouponLocation> locations;
	}
}
