/*
 * Fetches a person's notes from a Norsania server and hands them to a view, or shows an
 * empty-table prompt when there are none. The constructor reads the base URL from the app config
 * and takes the account from the store. It then runs a token check: on success it fetches notes
 * for the given person, and on failure it asks the view to show a login message. The account is
 * captured once at construction, so every later fetch uses that same account object.
 */
using DecoupledUtilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace Utilities
{
	public class NorsaniaNoteListPresenter : BasePresenter
	{
        private const string NOTE_LIST_URL_SUFFIX = "/apiv2/notes/list/";

		private readonly IView view;
        private readonly Xamarin.Auth.Account account;
        private readonly string baseUrl;

        private NorsaniaAccountStoreInterface accountStoreInterface;
        private IPreferenceHelper prefHelper;

        public interface IView : IBaseView, IProgressView
		{
			void ShowNoteList(List<NorsaniaNoteItem> noteList);
            void SetupEmptyTable(string emptyPrompt);
            void showLoginMessage();
		}

        public NorsaniaNoteListPresenter(IView view, string personId, NorsaniaAccountStoreInterface accountStoreInterface, IPreferenceHelper prefHelper)
		{
			this.view = view;
            // The base url is always the first entry of the norsania config list, which must not
            // be empty.
            this.baseUrl = NavDelegate.getInstance().config.norsania[0].configValue;
            this.prefHelper = prefHelper;
            this.accountStoreInterface = accountStoreInterface;
            this.account = accountStoreInterface.GetAccount();

            NorsaniaUtil.CheckTokenBeforeTask(baseUrl, accountStoreInterface, prefHelper,
                () => FetchNoteListFromPerson(personId),
                () => view.showLoginMessage());
        }

        public async Task FetchNoteListFromPerson(string personId)
        {
            // A null or empty person id returns without showing progress or calling the server.
            if (!personId.IsNullOrEmpty())
            {
                view.showProgress();
                var url = baseUrl + NOTE_LIST_URL_SUFFIX + personId;
                // Request errors go to ErrorBus rather than to the view. The finally block hides
                // progress whether the request succeeds or fails.
                try
                {
                    var noteList = await OAuth2RequestUtil.GetOAuth2RequestAsync<NorsaniaNoteResult>
                        (url, null, account);
                    if (noteList.items.IsNotNullOrEmpty())
                        view.ShowNoteList(noteList.items);
                    else
                        view.SetupEmptyTable("This person does not have any notes");
                }
                catch (Exception error)
                {
                    ErrorBus.PostThirdPartyError(error);
                }
                finally
                {
                    view.hideProgress();
                }
            }
        }
    }
}
