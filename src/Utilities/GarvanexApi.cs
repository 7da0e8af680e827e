/*
 * Builds coupon and offer requests for one channel partner and user, and returns them as
 * observables. Offers are spread over pages, so they are gathered by following each page's next
 * link in turn and joining all the pages into one list. The subscription coupon goes through a
 * separate ApiUtil call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Utilities
{
	public static class GarvanexApi
	{
		static string query(string channelId, string userId)
		{
			// Always starts with "?", so every caller adds its further parameters with "&".
			return "?channelPartnerId=" + channelId + "&userId=" + userId;
		}

		public static IObservable<List<GarvanexCouponModel>> getGarvanexCouponsObservable(string channelId, string userId, string categoryId)
		{
			// The category id narrows the coupons to one category.
			return ApiUtil.GetApiCallListObservable<GarvanexCouponModel>(Constants.api + "/coupons" + query(channelId, userId) + "&categoryId=" + categoryId + "&" + AppTypeConfig.getAppType(), ErrorHandleType.Both);
		}

		public static IObservable<GarvanexCouponModel> fetchCouponDetails(int couponId, string channelId, string userId)
		{
			return ApiUtil.GetApiCallObservable<GarvanexCouponModel>(Constants.api + "/coupons/" + couponId + query(channelId, userId) + "&" + AppTypeConfig.getAppType(), ErrorHandleType.ToObserver);
		}

		public static IObservable<List<GarvanexGalraRoCouponOffers>> getGarvanexOffersObservable(string channelId, string userId)
		{
			return getGarvanexOffersObservable(Constants.api + "/coupons/offers" + query(channelId, userId) + "&" + AppTypeConfig.getAppType());
		}

		/// <summary>
		/// The offers of a page and of every page its paging's next link leads to.
		/// </summary>
		static IObservable<List<GarvanexGalraRoCouponOffers>> getGarvanexOffersObservable(string url)
		{
			// Pages are fetched one after another, because each next link comes from the previous
			// response. A page with no paging or no next link ends the chain. Page order is kept:
			// with three pages the result is page one's offers, then page two's, then page
			// three's.
			return ApiUtil.GetApiCallObservable<GarvanexGalraRoCoupon>(url, ErrorHandleType.Both).SelectMany(page => page.paging?.next == null ? Observable.Return(page.data.offers)
				: getGarvanexOffersObservable(page.paging.next).Select(rest => page.data.offers.Concat(rest).ToList()));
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
