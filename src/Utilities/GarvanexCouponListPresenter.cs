/*
 * Drives the coupon and offer list screens. Each fetch checks connectivity and shows progress,
 * then either subscribes to an API observable or reads lists User already holds, and ends by
 * handing a list, an empty prompt or a detail item to the view. FetchOffers saves the whole offer
 * set into User and then ShowOffers filters it, so FetchOfferDetail finds offers only after a
 * FetchOffers call has stored them. Coupon details, by contrast, are requested from the API each
 * time. Subscriptions go through addSubscription so the base unsubscribe can drop them.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using DecoupledUtilities;
using Newtonsoft.Json;
using System.Linq;
namespace Utilities
{
    /// <summary>
    /// Presenter for the discount and offer list screens. Coupons and offers are fetched from the API (the
    /// offers into what User keeps); offer details and favourites are read from what User holds.
    /// </summary>
    public class GarvanexCouponListPresenter : BasePresenter
    {

        /// <summary>
        /// Shown when a category fetch returns nothing and no city filter is active.
        /// </summary>
        const string EMPTY_CATEGORY_TEXT = "Sorry, there are currently no discounts in this category available in your region.";

        public interface IView : IBaseView, IProgressView
        {
            void ShowCouponList(List<GarvanexCouponModel> coupons, bool isFromFavourite);
            void ShowOfferList(List<GarvanexGalraRoCouponOffers> coupons, bool isFromFavourite);
            void showEmptyCouponList(string emptyPrompt);
            void ShowCouponDetail(GarvanexCouponModel coupon);
            void ShowOfferDetail(GarvanexGalraRoCouponOffers coupon);
            void ShowUpdateMembershipNoDialog(string title, string message);
        }

        IView view;

        public GarvanexCouponListPresenter(IView view)
        {
            this.view = view;
        }

        public void FetchAllCoupons(string channelId)
        {
            // With no internet each fetch returns at once without touching the view, so no
            // progress indicator is left showing.
            if (!view.hasInternet()) return;

            view.showProgress();
            // Null user and category ask for coupons without those filters, unlike FetchCoupons.
            var tempObs = GarvanexApi.getGarvanexCouponsObservable(channelId,null,null);
            // The subscription is registered so unsubscribe() can drop it. If the request fails,
            // the progress indicator is hidden (the error bus shows the failure).
            addSubscription(

                RxUtil.applySchedulers(tempObs)
                      .Subscribe(coupons =>
                      {
                          view.ShowCouponList(coupons, false);
                          view.hideProgress();
                      }, error => view.hideProgress())
            );

        }

        public void FetchFavrouiteCoupons(string channelId){

            if (!view.hasInternet()) return;

            view.showProgress();


            // Favourites come from User alone and no request is made, so progress is shown and
            // hidden within the same call.
            if (User.getFavouriteCoupons() != null && User.getFavouriteCoupons().Count > 0){

                view.ShowCouponList(User.getFavouriteCoupons(), true);

            }else{

                view.showEmptyCouponList("No favourites selected");
            }

            view.hideProgress();
        }

        public void FetchFavrouiteOffers(string channelId)
        {

            if (!view.hasInternet()) return;

            view.showProgress();


            if (User.getFavouriteOffers() != null && User.getFavouriteOffers().Count > 0){
                
                view.ShowOfferList(User.getFavouriteOffers(), true);

            } else {

                view.showEmptyCouponList("No offers selected");
            }

            view.hideProgress();
        }

    public void FetchOffers(string channelId, string userId, string categoryId )
    {
        if (!view.hasInternet()) return;
        view.showProgress();
        // On success the full offer set is saved before any filtering, so later category changes
        // and FetchOfferDetail read from what User keeps. ShowOffers hides the progress.
        addSubscription(RxUtil.applySchedulers(GarvanexApi.getGarvanexOffersObservable(channelId, userId)).Subscribe(all =>
        {
            User.saveAllOffers(all);
            ShowOffers(categoryId);
        }, error => view.hideProgress()));
    }

    void ShowOffers(string categoryId)
    {
        var filteredList = new List<GarvanexGalraRoCouponOffers>();

        // An empty or null category keeps every stored offer; otherwise only offers whose category
        // equals it exactly are kept.
        var offers = string.IsNullOrEmpty(categoryId) ? User.getAllOffers() : User.getAllOffers().FindAll(x => x.category == categoryId);

        // With city filters set, the result is the union of per-city matches in filter order. An
        // offer is matched only on its first location; an offer without locations matches no city.
        if (User.getFilteredCities()?.Any() == true)
        {
                        foreach (var city in User.getFilteredCities())
            {
                filteredList.AddRange(
                    offers.FindAll(x => x.locations?.FirstOrDefault()?.address.city == city)
                );
            }

            offers = filteredList;
        }

        view.hideProgress();

        // When city filters are set, the list is shown even if it is empty. For example, filters
        // for two cities that match no offer give an empty ShowOfferList, not EMPTY_CATEGORY_TEXT.
        if (offers.IsNotNullOrEmpty() || User.getFilteredCities()?.Any() == true)
        {
            view.ShowOfferList(offers, false);
            return;
        }

        view.showEmptyCouponList(EMPTY_CATEGORY_TEXT);
    }


        public void FetchCoupons( string channelId, string userId, string categoryId ){

            if (!view.hasInternet()) return;

            view.showProgress();
            var tempObs = GarvanexApi.getGarvanexCouponsObservable(channelId, userId, categoryId);
            addSubscription(

                RxUtil.applySchedulers(tempObs)
                      .Subscribe(coupons =>
                      {
                          view.hideProgress();
                          // Progress is hidden before the branch, so both the list and the empty
                          // prompt appear without the loader.
                          if (coupons.IsNotNullOrEmpty())
                          {
                              view.ShowCouponList(coupons, false);
                              return;
                          }
                          view.showEmptyCouponList(EMPTY_CATEGORY_TEXT);
                      }, error => view.hideProgress())
            );

        }
        public void FetchCouponDetail(string channelId, string userId, int couponId)
        {
            if (!view.hasInternet()) return;

            view.showProgress();
            var tempObs = GarvanexApi.fetchCouponDetails(couponId, channelId, userId);            
            addSubscription(

                RxUtil.applySchedulers(tempObs)
                        .Subscribe(coupon =>
                        {
                            ShowCouponDetail(coupon);
                            view.hideProgress();
                        },
                        exception => {
            // Every failure of the detail request, whatever its cause, is reported as an invalid
            // membership number.
            view.hideProgress();
            view.ShowUpdateMembershipNoDialog("Update Membership Number","Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation.");
            }

            )
            );


        }
        public void ShowCouponDetail(GarvanexCouponModel coupon)
        {
            view.ShowCouponDetail(coupon);
        }

        public void FetchOfferDetail(string channelId, string userId, string couponId)
        {
            if (!view.hasInternet()) return;

            view.showProgress();   
            
            // Looked up by id among the offers saved by the last FetchOffers. If none matches,
            // Find returns null and that null is passed to the view.
            var offer = User.getAllOffers().Find(x => x.id == couponId);
            
            ShowOfferDetail(offer);
            view.hideProgress();
        }
        public void ShowOfferDetail(GarvanexGalraRoCouponOffers coupon)
        {
            view.ShowOfferDetail(coupon);
        }
    }
}
