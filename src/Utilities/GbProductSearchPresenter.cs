/*
 * Runs product searches for a view, keeping at most one search subscription alive so a newer query
 * replaces the previous one.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

namespace Utilities
{
    public class GbProductSearchPresenter : BasePresenter
    {
        private IView view;
        /// <summary>
        /// Subscription of the search in flight; cancelSearch disposes it and sets it back to null.
        /// </summary>
        private IDisposable disposable;

        public GbProductSearchPresenter(IView view)
        {
            this.view = view;
        }

        void cancelSearch()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }

        public void search(string query, string channelId)
        {
            // Surrounding whitespace is removed before sending; a null query throws here.
            query = query.Trim();
            if (view.hasInternet())
            {
                view.showProgress();
                var productObs = ProductSearchApi.getProductSearchResults(channelId, query);
                // Disposing the earlier search before subscribing means a slower, older response
                // cannot overwrite the results of this query.
                cancelSearch();
                disposable = RxUtil.applySchedulers(productObs)
                    .Subscribe((GbProductSearchResult results) =>
                    {
                        // Zero products shows the empty-results message instead of the results;
                        // progress is hidden on success and on error.
                        if (results.products.Count > 0)
                        {
                            view.showResults(results);
                        }
                        else
                        {
                            view.showEmptyResultsMessage("Sorry, no product matches your search.");
                        }
                        view.hideProgress();
                    }, error => view.hideProgress());
            }
        }

        public void clickProductResultLink(GbProduct product)
        {
            view.goToProductSelectScreen(product);
        }

        public interface IView : IBaseView, IProgressView
        {
            void showResults(GbProductSearchResult result);
            void showEmptyResultsMessage(string message);
            void goToProductSelectScreen(GbProduct product);
        }
    }
}
