/*
 * Data shapes for coupon JSON: a full coupon record, a carousel summary whose snake_case property
 * names match JSON keys directly, a latest-flag message, and a batch of updated coupons with an
 * integer timestamp. Only the two timestamp properties need JsonProperty attributes; the other
 * members bind by their own names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Utilities
{
	public class GarvanexCouponModel
    {
		public int id { get; set; }

		/// <summary>
		/// Both timestamps map from the snake_case keys created_at and updated_at and are typed
		/// object, so the property type enforces no particular shape.
		/// </summary>
		[JsonProperty(PropertyName = "created_at")]
		public object createdAt { get; set; }

		[JsonProperty(PropertyName = "updated_at")]
		public object updatedAt { get; set; }
		public int organisationId { get; set; }
		public string couponOrgName { get; set; }
		public string discountProviderName { get; set; }
		public string contactEmail;
		public string authenticationId { get; set; }
		public string description { get; set; }
		public string phoneNumber { get; set; }
		public string website { get; set; }
		public string couponCode { get; set; }
		public string listImage { get; set; }
		public string logoImage { get; set; }
		public string marketingImage { get; set; }
		public bool showBarcode { get; set; }
		public string pdfUrl { get; set; }
		public string groupId;
        public int couponGroupId { get; set; }
	}

	public class GarvanexCouponCarouselModel
    {
		public int coupon_id { get; set; }
		public string coupon_title { get; set; }
		public string discount_provider_name { get; set; }
		public string marketing_image { get; set; }
	}

	public class GarvanexLatestMessage
	{
		public string message;
		public bool latest;
	}

	public class GarvanexLatestCoupons
    {
		public int timeStamp;
		public List<GarvanexCouponModel> updatedCoupons { get; set; }

	}
}
