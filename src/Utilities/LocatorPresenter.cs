/*
 * Runs a store search for the locator screen. It trims the query, checks connectivity and shows
 * progress, then either lists the stores or shows the empty-result message.
 */
using DecoupledUtilities;
using System;
using System.Collections.Generic;

namespace Utilities
{
    public class LocatorPresenter : BasePresenter
    {
        #region Interface

        public interface IView : IBaseView, IProgressView
        {
            void showStoreSearchResults(List<LocatorResult> results);
            void showEmptySearchResultsMessage();
        }
        #endregion

        #region interactive methods
        LocatorPresenter.IView view;

        public LocatorPresenter(LocatorPresenter.IView view)
        {
            this.view = view;
        }

        public void fetchSearchResults(string queryString, string channelPartnerId)
        {
            // Trimming first means surrounding spaces never reach the search request.
            queryString = queryString.Trim();
            if (!view.hasInternet()) return;

            view.showProgress();
            RxUtil.applySchedulers(LocatorApi.GetSearchQuery(queryString, channelPartnerId)).Subscribe( results =>
            {
                // Progress is hidden before either outcome is shown.
                view.hideProgress();
                if (results.Count > 0)
                {
                    view.showStoreSearchResults(results);
                    return;
                }
                view.showEmptySearchResultsMessage();
            });
        }

        #endregion
    }
}
