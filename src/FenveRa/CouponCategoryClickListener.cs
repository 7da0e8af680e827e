/*
 * Handles a tap on a coupon category. When there is internet, it either asks a logged-out user to
 * log in (if coupon login is switched on) or opens the coupon list for the stored category id in
 * the navigation activity.
 */
using System;
using Android.Views;
using Java.Lang;

namespace FenveRa
{
    public class CouponCategoryClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly string categoryId;
        private readonly NavigationActivity navActivity;

        public CouponCategoryClickListener(NavigationActivity navActivity, string categoryId)
        {
            this.categoryId = categoryId;
            this.navActivity = navActivity;
        }

        public void OnClick(View v)
        {
            // When hasInternet returns false, the tap does nothing further.
            if(UtilAndroid.hasInternet(navActivity, true)) {
                if (Utilities.NavDelegate.getInstance().functions.couponLogin && !Utilities.User.isLoggedIn)
                {
                    // The early return keeps a logged-out user from reaching the coupon list when
                    // coupon login is on.
                    var loginHelper = LoginHelper.createLoginHelper(navActivity, Utilities.BuildConfig.productType, false);
                    loginHelper.showAskForLoginDialog("Access to this feature is restricted. Please register a new account for this app, or simply login if you have done so already.", "Close", null);
                    return;
                }
                var fragment = GarvanexCouponListFragment.NewInstance("yes", categoryId);
                navActivity.replaceFragment(fragment, "coupon_category_item");
            }
        }
    }
}
