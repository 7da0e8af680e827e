/*
 * Searches Norsania people by name and reports the results to the view. Every search runs inside
 * NorsaniaUtil.CheckTokenBeforeTask, which gets the task as a factory and a callback that shows
 * the login message. The constructor runs that check once with an empty task, so a missing or
 * stale login is flagged before any search.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DecoupledUtilities;
using Xamarin.Auth;

namespace Utilities
{
    public class NorsaniaSearchPresenter : BasePresenter
    {
        public interface IView : IBaseView, IProgressView
        {
            void showSearchLoading();

            void hideSearchLoading();

            void showSearchResults(NorsaniaPersonList results);

            void showEmptySearchResults();

            void showLoginMessage();
        }

        private readonly NorsaniaSearchPresenter.IView view;
        private readonly NorsaniaAccountStoreInterface accountStore;
        private readonly IPreferenceHelper prefHelper;

        private readonly string baseUrl;

        public NorsaniaSearchPresenter(NorsaniaSearchPresenter.IView view, NorsaniaAccountStoreInterface accountStore, IPreferenceHelper prefHelper)
        {
            this.view = view;
            this.accountStore = accountStore;
            this.prefHelper = prefHelper;
            this.baseUrl = NavDelegate.getInstance().config.norsania[0].configValue;

            // The empty task makes this a pure token check at construction; only the login message
            // callback can have a visible effect.
            NorsaniaUtil.CheckTokenBeforeTask(baseUrl, accountStore, prefHelper, () => new Task(() =>
            {
            }), view.showLoginMessage);

        }

        public void searchForPerson(String queryString)
        {

            // With no internet nothing happens at all, not even the loading indicator.
            if (view.hasInternet())
            {
                this.view.showSearchLoading();
                NorsaniaUtil.CheckTokenBeforeTask(baseUrl, accountStore, prefHelper, () => this.performSearchQuery(queryString), view.showLoginMessage);
            }
        }

        private async Task performSearchQuery(string queryString)
        {
            try
            {
                // Uses the first stored account; First throws when the store is empty, and the
                // finally block still hides loading.
                var account = accountStore.getAccounts().First();

                queryString = queryString.Trim();

                // A query that is empty after trimming sends no request and leaves the previous
                // results on screen.
                if (queryString.Length >= 1)
                {
                    var response = await OAuth2RequestUtil.GetOAuth2Request(baseUrl + "/apiv2/people/search/name/" + Uri.EscapeDataString(queryString), null, account).GetResponseAsync();
                    NorsaniaPersonList personList = JsonUtil.ParseObjectFromJson<NorsaniaPersonList>(response.GetResponseText());

                    if (personList.people.IsNotNullOrEmpty())
                    {
                        view.showSearchResults(personList);
                    }
                    else
                    {
                        view.showEmptySearchResults();
                    }
                }
            }
            finally
            {
                // Also when the request or parsing throws; the token check then reports the failure.
                this.view.hideSearchLoading();
            }
        }
    }
}
