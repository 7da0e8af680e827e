/*
 * Checks a user's membership for a channel and, if it passes, fetches a coupon subscription that
 * decides what the view opens. The coupon request is made only inside the membership check's
 * success handler, and it is registered with addSubscription alongside the outer subscription. A
 * valid access code loads the returned URL; otherwise the view shows a no-license or guest-mode
 * dialog. A failed membership check shows one of two dialogs, chosen by status code.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Utilities.Api;

namespace Utilities
{
    public class EntertainmentCouponsPresenter : BasePresenter
    {

        public interface IView : IProgressView
        {
            void LoadUrl(String url);
            void LoadExternalUrl(String url);
            void ShowMembershipIncorrectDialog(String title, String message);
            void ShowGuestModeDialog(String url);
            void ShowNolicenseDialog();
            void ShowMembershipOnHoldDialog(String title, String message);
        }

        private readonly IView view;
        
        public EntertainmentCouponsPresenter(IView view)
        {
            this.view = view;
        }

        public void FetchUrl(string channelId, string userId)
        {
            view.showProgress();

            var memberObservable = MembershipApi.CheckMembershipNumber(channelId, userId);
            var observable = memberObservable.applySchedulers().Subscribe(unit =>
            {
                var coupons = GarvanexApi.getSubscriptionCouponObservable(channelId,userId);
                addSubscription(coupons.applySchedulers().Subscribe(model =>
                {
                    view.hideProgress();
                    //有ACCESSCODE
                    if (model.validAccessCode == true)
                    {
                        view.LoadUrl(model.url);
                    }
                    else
                    {
                        // Without a valid access code, a url of exactly "no" means no license; any
                        // other value is handed to the guest-mode dialog.
                        if (model.url=="no")
                        {
                            view.ShowNolicenseDialog();
                        }
                        else
                        {
                            view.ShowGuestModeDialog(model.url);
                        }
                    }
                }));
            }, error =>
            {
                view.hideProgress();
                // A 404 means the membership number was rejected. Any other error status is
                // treated as an on-hold membership, and that message names the current channel's
                // contact company and phone number.
                if ((int)((ApiException)error).getStatusCode() == 404)
                {
                    view.ShowMembershipIncorrectDialog("Update Membership Number", 
                        "Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation.");
                    return;
                }
                view.ShowMembershipOnHoldDialog("Membership on hold", 
                    "Your membership is currently on hold. Please check that your account is up to date and try again, or contact " + User.getCurrentChannel().contactInfo.companyName + " on " + User.getCurrentChannel().contactInfo.phoneNumber );
            });
            addSubscription(observable);
        }
    }
}
