/*
 * Runs the giving screen. It loads a channel's sites, appeals and the user's giving reference in
 * one combined request, narrows the appeals by site and adapts the form to the chosen appeal. It
 * also validates the payment fields and turns a gift into a transaction token and payment URL.
 * FetchData must succeed before OnSiteSelected or ContinueWithCreditCard is called, because both
 * read the appeal list it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using DecoupledUtilities;
using Utilities.Api;

namespace Utilities
{
    public class GiveHomePresenter : BasePresenter
    {
        /// <summary>
        /// The empty-string default means no preselection; FetchData skips preselection when the id
        /// equals it or is null.
        /// </summary>
        public const string INVALID_APPEAL_ID = "";
        public const string CONTINUE_WITH_CARD = "Continue with Card";
        private const string CONFIGRATION_PROBLEM = "Sorry, there is a problem with the configuration of your account.\r\n\r\nPlease contact BeldeLor Customer Service.";
        private const string NO_APPEAL_PROBLEM = "We're setting up a new way for you to give to us.\r\n\r\nPlease check back here soon for more information.";
        private const string NO_APPEAL_TIP = "Tip: If you are an administrator, please ensure you have setup an appeal.";
        public const string LOGIN_OR_SKIP_TITLE = "Login";
        public const string LOGIN_OR_SKIP_MESSAGE = "We recommend you register and login before making your gift. Then you can see your giving history, and we can send you a tax receipt at the end of the year.";
        public const string SPECIAL_PAY_LOGIN_MESSAGE = "Please login if you wish to create a recurring donation on ";

        private readonly IView view;
        private readonly string currencyCode;
        private readonly string preselectAppealId;

        /// <summary>
        /// Every appeal of the channel from the last successful FetchData; it is null before that
        /// call.
        /// </summary>
        private List<AppealModel> allApeals;

        private IAnalytics analytics;
        
        public interface IView
        {
            void showProgress();
            void hideProgress();
            void hidePageAndShowMessage(string message, string adminMessage);
            void showError(string message);
            void SetSites(List<OrgSite> sites);
            void HideSiteSpinner(string siteId);
            void ShowFrequencySelector();
            void HideFrequencySelector();
            void SetGivingRefNumber(string refNumber);
            void SetAppeals(List<AppealModel> appeals);
            void forceSelectAppeal(AppealModel appeal);

            void OpenTransactionUrl(string url);
            /**
             * 禁止捐款编辑
             */
            void preventDonationValueEdit();
            /**
             * 打开捐款编辑
             * appeal 没有填写内容，那么强制用户编辑
             */
            void allowDonationValueEdit();
        }

        public GiveHomePresenter(IView view, 
            IAnalytics analytics, 
            string currencyCode,
            string preselectAppealId = INVALID_APPEAL_ID)
        {
            this.view = view;
            this.currencyCode = currencyCode;
            this.preselectAppealId = preselectAppealId;
            this.analytics = analytics;
        }

        public void FetchData(Channel channel, string userId, string email)
        {
            analytics.sendScreenView(GaConst.ScreenName.Giving);

            // A channel missing either commission value counts as misconfigured: the page is
            // replaced by a message and no request is made.
            if(string.IsNullOrEmpty(channel.commissionRate) || string.IsNullOrEmpty(channel.fixedCommissionInCents))
            {
                view.hidePageAndShowMessage(CONFIGRATION_PROBLEM, "");
                return;
            }

            view.showProgress();

            var siteObs = VodChannelApi.getOrgSiteDataObservable(channel.id);
            
            var appealObs = FinancialApi.GetAppealsObservable(channel.id);

            var refNumObservable = FinancialApi.GetReferenceNumberObservable(channel.id, userId, email);

            // Zip waits until all three requests have emitted once, so the screen is filled in one
            // pass; if the appeal or reference request fails, no tuple arrives and the progress is
            // hidden (the error bus shows the failure).
            var zippedObs = Observable.Zip(siteObs, appealObs, refNumObservable,
                (OrgChannelData site, List<AppealModel> appeal, GivingReference number) => (site, appeal, number));
            addSubscription(zippedObs.applySchedulers().Subscribe((tuple) =>
            {
                view.hideProgress();
                
                allApeals = tuple.appeal;

                var sites = tuple.site.sites;
                var siteCount = sites.Count;
                var appealCount = allApeals.Count;

                // With no appeals or no sites there is nothing to give to, so the page is replaced
                // by the setup message and nothing else is filled in.
                if (appealCount == 0 || siteCount == 0)
                {
                    view.hidePageAndShowMessage(NO_APPEAL_PROBLEM, NO_APPEAL_TIP);
                    return;
                }


                var givingRef = tuple.number;

                if (givingRef != null)
                {
                    view.SetGivingRefNumber(givingRef.givingNumber);
                }

                // A single site is chosen automatically: its spinner is hidden and its appeals are
                // loaded. If there is also a single appeal, that appeal is selected too. For
                // example, one site with three appeals loads all three sorted by name, with none
                // forced.
                if (siteCount == 1)
                {
                    var theSite = sites[0];
                    var theSiteId = theSite.id;
                    view.HideSiteSpinner(theSiteId);

                    OnSiteSelected(theSiteId);
                    if (appealCount == 1)
                    {
                        view.forceSelectAppeal(allApeals[0]);
                    }
                }
                else
                {
                    view.SetSites(sites);
                }

                // Preselection runs after the site handling, so it overrides it. The appeal's own
                // site is selected, its form rules are applied, and then it is forced as the
                // selection. An id that is not in the list is ignored.
                if (preselectAppealId != null && preselectAppealId != INVALID_APPEAL_ID)
                {
                    var selectedAppeal = allApeals.Find(appealModel => appealModel.id == preselectAppealId);
                    if (selectedAppeal != null)
                    {
                        OnSiteSelected(selectedAppeal.siteId);
                        OnAppealSelected(selectedAppeal);
                        view.forceSelectAppeal(selectedAppeal);
                    }
                }
            }, error => view.hideProgress()));
        }

        public void ContinueWithCreditCard(string userId,
            string profileId, string channelId,
            string amount, string appealId, string siteId, string interval, DateTime startDate, bool payCommission, string referenceNumber)
        {
            var appealName = "";
            // The name is used only for the analytics event. It stays empty when no appeal
            // matches, and with duplicate ids the last match wins.
            foreach (var appeal in allApeals)
            {
                if (appeal.id == appealId)
                {
                    appealName = appeal.name;
                }
            }
            
            analytics.sendEvent(GaEventFactory.getContinueWithCardEvent(appealName));
            
            view.showProgress();
            string startDateString = DateTimeUtil.FormatDateForSendingTransaction(startDate);

            // The commission choice is sent as the string "1" or "0" in the tip parameter.
            var tipAmount = payCommission ? "1" : "0";

            var tokenObs = FinancialApi.GetTransactionToken(userId, profileId,
                channelId, 
                amount,
                appealId,
                siteId,
                interval,
                startDateString,
                tipAmount, referenceNumber);
            
            addSubscription(tokenObs.applySchedulers().Subscribe((transactionToken) =>
            {
                view.hideProgress();
                var token = transactionToken.token;
                
                // The token and channel id go into the query string, and the result of
                // BuildConfig.onServer is the address the view opens.
                var url = BuildConfig.onServer("https://give.beldelor.com/?tk=" + token + "&channelPartnerId=" + channelId);
                
                view.OpenTransactionUrl(url);
            }, error => view.hideProgress()));
        }

        public string ValidatePaymentInput(string amount, string siteId, string appealId, string interval, DateTime startDate)
        {
            var stringBuilder = new StringBuilder();
            if (string.IsNullOrEmpty(appealId))
                stringBuilder.AppendStringInNewLineIfNotEmpty("Please select an Appeal");

            if (string.IsNullOrEmpty(siteId))
                stringBuilder.AppendStringInNewLineIfNotEmpty("Please select a site");

            // Amounts below 1, e.g. "0.50", fail; the message shows 1 formatted with this
            // presenter's currency code.
            if (StringUtil.ParseDoubleNum(amount)<1)
            {
                var displayMinAmount = StringUtil.FormatCurrencyValue(1, currencyCode);
                stringBuilder.AppendStringInNewLineIfNotEmpty("Please ensure gift is over " + displayMinAmount + " to continue.");
            }

            // The start date is checked only when an interval is given; today passes, and only
            // earlier dates fail.
            if (!string.IsNullOrEmpty(interval) && startDate < DateTime.Today)
                stringBuilder.AppendStringInNewLineIfNotEmpty("Please enter a valid start date");

            // Each failed check appends one message, so an empty result means every check passed.
            return stringBuilder.ToString();
        }

        public void OnSiteSelected(string siteId)
        {
            //更新项目列表
            var filteredAppeals = allApeals.Where(appeal => appeal.siteId == siteId).OrderBy(x => x.name).ToList();
            view.SetAppeals(filteredAppeals);
        }

        public void OnAppealSelected(AppealModel appeal)
        {
            // The frequency selector appears only when isRecurring is exactly true; any other
            // value hides it.
            if (appeal.isRecurring == true)
            {
                view.ShowFrequencySelector();
            }
            else
            {
                view.HideFrequencySelector();
            }

            // An appeal with no preset amount, or a preset of "0", lets the donor type a value;
            // any other preset locks the field.
            if (string.IsNullOrEmpty(appeal.amount) || appeal.amount == "0")
            {
                view.allowDonationValueEdit();
            }
            else
            {
                view.preventDonationValueEdit();
            }
        }
    }
}
