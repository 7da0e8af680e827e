/*
 * Drives the detail screen for one recurring gift. It formats the gift's amount, frequency, card
 * and next payment date for display, then loads the past payments made under the same
 * subscription, and it can cancel the subscription. SetupUIAndFetchData must run before
 * cancelTransaction, because it stores the transaction whose subscription id and appeal name the
 * cancel request and analytics event use. Each request shows progress first and hides it on both
 * success and error.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class EditRecurringDonationPresenter : BasePresenter
    {
        // Cancel dialog constants
        private const string TITLE_CANCEL_SUCCESS = "Cancellation Succeeded";
        private const string TITLE_CANCEL_FAIL = "Cancellation Failed";
        private const string MESSAGE_RECURRING_CANCEL_SUCCESS = "Your recurring gift has been cancelled.";
        private const string MESSAGE_RECURRING_CANCEL_FAIL = "Sorry, we were unable to cancel your recurring gift. Please try again.";
        private const string EMPTY_TRANSACTION_HISTORY = "You currently do not have any past transactions.";

        public interface IView
        {
            void showProgress();
            void hideProgress();
            void showHistory(List<TransactionModel> payments);
            void setupDonationDetails(string description);
            void setupAppeal(string appeal);
            void setupAmount(string amount);
            void setupFrequency(string frequency);
            void SetupNextPaymentDate(DateTime nextPaymentDate, string nextDateAndFrequency);
            void SetupCardDetails(string cardDetail);

            void ShowCancelSuccess(string title, string message);
            void ShowCancelFail(string title, string message);

            void showEmptyTransactionMessage(string message);
        }

        private IView view;
        /// <summary>
        /// Set by SetupUIAndFetchData and read by cancelTransaction, so it is null until the first
        /// call.
        /// </summary>
        private TransactionModel _transaction;
        
        private IAnalytics analytics;
        
        public EditRecurringDonationPresenter(IView view, IAnalytics analytics)
        {
            this.view = view;
            this.analytics = analytics;
        }
        
        public void SetupUIAndFetchData(TransactionModel transaction)
        {
            analytics.sendScreenView(GaConst.ScreenName.RecurringGivingDetail);
            
            _transaction = transaction;

            // The raw interval feeds three renderings: a capitalised label for the frequency
            // field, a phrase for the summary sentence, and, combined with the next date, the
            // next-payment caption.
            var intervalString = StringUtil.CapitaliseFirstLetter(transaction.interval);
            var frequency = StringUtil.FormatFrequency(transaction.interval);

            var cardDetail = StringUtil.GetPaymentAccount(transaction.cards_brand, transaction.cards_last4);
            // expected_date is converted from UTC to local time before formatting, so the
            // displayed day follows the device's zone; the same local value is passed to
            // SetupNextPaymentDate.
            var datetime = DateTimeUtil.ConvertUtcToLocalDate(transaction.expected_date);
            var nextPaymentDate = DateTimeUtil.FormatDate(datetime, "dddd dd MMMM yyyy");

            var nextDateAndInterval =StringUtil.NextRecurringTransactionInfo(datetime,transaction.interval);
            
            // The cents amount is formatted with the currency of the user's current channel, not
            // with anything stored on the transaction.
            var currency = User.getCurrentChannel().currency;
            var displayAmount = StringUtil.FormatAmountInCents(transaction.amount, currency);

            view.setupDonationDetails("You are presently giving "+displayAmount+" "+frequency +
                                                ".\r\nYour next gift will be made on " + nextPaymentDate+".");
            view.setupAmount(displayAmount);
            view.setupAppeal(transaction.appeal_name);
            view.setupFrequency(intervalString);
            view.SetupCardDetails(cardDetail);
            view.SetupNextPaymentDate(datetime, nextDateAndInterval);

            FetchPastTransactions(transaction.subscription_id);
        }

        private void FetchPastTransactions(string subscription_id)
        {
            var transactionObs = FinancialApi.GetPastTransactionOfRecurringObservable(subscription_id);
            view.showProgress();
            transactionObs.applySchedulers().Subscribe((payments) =>
            {
                view.hideProgress();
                // An empty list replaces the history with a fixed message rather than showing an
                // empty list.
                if (payments.Count > 0)
                    view.showHistory(payments);
                else
                {
                    view.showEmptyTransactionMessage(EMPTY_TRANSACTION_HISTORY);
                }
            }, error => view.hideProgress());
        }

        public void cancelTransaction()
        {
            view.showProgress();
            analytics.sendEvent(GaEventFactory.getCancelRecurringTransactionEvent(_transaction.appeal_name));
            var cancelObs = FinancialApi.GetCancelDonationObservable(_transaction.subscription_id);
            cancelObs.applySchedulers().Subscribe((message) =>
            {
                view.hideProgress();
                // The reply's data string, converted with ToBool, picks the success or fail
                // dialog. A request error only hides progress and shows neither dialog.
                if (message.apiMessage.ToBool())
                {
                    view.ShowCancelSuccess(TITLE_CANCEL_SUCCESS, MESSAGE_RECURRING_CANCEL_SUCCESS);
                }
                else
                {
                    view.ShowCancelFail(TITLE_CANCEL_FAIL, MESSAGE_RECURRING_CANCEL_FAIL);
                }
            }, error => view.hideProgress());
        }
    }
}
