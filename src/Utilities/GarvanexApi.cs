using System;
using System.Collections.Generic;

namespace Utilities
{
	public static class GarvanexApi
	{
		static string query(string channelId, string userId)
		{
			return "?channelPartnerId=" + channelId + "&userId=" + userId;
		}

		public static IObservable<List<GarvanexCouponModel>> getGarvanexCouponsObservable(string channelId, string userId, string categoryId)
		{
			return ApiUtil.GetApiCallListObservable<GarvanexCouponModel>(Constants.api + "/coupons" + query(channelId, userId) + "&categoryId=" + categoryId + "&" + AppTypeConfig.getAppType());
		}

		public static IObservable<GarvanexCouponModel> fetchCouponDetails(int couponId, string channelId, string userId)
		{
			return ApiUtil.GetApiCallObservable<GarvanexCouponModel>(Constants.api + "/coupons/" + couponId + query(channelId, userId) + "&" + AppTypeConfig.getAppType(), ErrorHandleType.ToObserver);
		}

		/// <summary>
		/// Any failure gives a model without a valid access code (no licence).
		/// </summary>
		public static IObservable<EntertainmentModel> getSubscriptionCouponObservable(string channelId, string userId)
		{
			return ApiUtil.GetGarvanexApiCallObservable<EntertainmentModel>(Constants.api + "/coupons/subscription" + query(channelId, userId) + "&" + AppTypeConfig.getAppType(), ErrorHandleType.NoLicense);
		}
	}
}
