/*
 * Loads a user's donations for one channel and hands them to a view. A flag chooses between the
 * recent-transaction list and the recurring-gift list. fetchData shows progress, logs the matching
 * screen view and subscribes to the chosen request. On success, SetupTable hides progress and
 * either fills the table or shows an empty-state prompt; on error only the progress is hidden.
 */
using System;
using System.Collections.Generic;
using DecoupledUtilities;

namespace Utilities
{
    public class DonationListPresenter : BasePresenter
    {

        public interface IView : IBaseView, IProgressView
        {
            void setupTable(List<TransactionModel> list);

            void SetupEmptyTable(string emptyPrompt, string buttonText);
        }

        private IView view;
        
        private IAnalytics analytics;
        
        public DonationListPresenter(IView view,IAnalytics analytics)
        {
            this.view = view;
            this.analytics = analytics;
        }

        public void fetchData(bool isHistoryTable, string channelId)
        {
            view.showProgress();
            // true takes the history request; false takes the recurring request, each with its own
            // analytics screen name.
            if (isHistoryTable)
            {
                analytics.sendScreenView(GaConst.ScreenName.TransactionHistory);
                var dataObs = FinancialApi.GetRecentTransactionsObservable(User.getUserId(), channelId);
                dataObs.applySchedulers().Subscribe((list) =>
                {
                    SetupTable(list);
                }, error => view.hideProgress());
            }
            else
            {
                analytics.sendScreenView(GaConst.ScreenName.RecurringGiving);
                var dataObs = FinancialApi.GetRecurringTransactionObservable(User.getUserId(), channelId);
                dataObs.applySchedulers().Subscribe((list) =>
                {
                    SetupTable(list);
                }, error => view.hideProgress());
            }
        }
        
        private void SetupTable(List<TransactionModel> transactionList)
        {
            view.hideProgress();
            // Null and zero-length lists both end here, so the view gets the prompt and button
            // text instead of an empty table.
            if (transactionList.IsNullOrEmpty())
            {
                view.SetupEmptyTable("You haven't made any gifts yet.","Get Started");
                return;
            }
            view.setupTable(transactionList);
        }
    }
}
