/*
 * Lists the user's Norsania work queues and adds a person to a workflow through the
 * OAuth-protected API. The two public methods wrap private tasks in
 * NorsaniaUtil.CheckTokenBeforeTask, which either refreshes an expired token first or calls
 * showLoginMessage. Each task shows progress, routes unexpected errors to ErrorBus and always
 * hides progress in its finally block.
 */
using DecoupledUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace Utilities
{
    public class NorsaniaWorkflowPresenter
    {
        private readonly IView view;
        private readonly String baseUrl;
        private readonly Xamarin.Auth.Account account;
        private readonly NorsaniaAccountStoreInterface accountStore;
        private readonly IPreferenceHelper prefHelper;

        /// <summary>
        /// Shown both when the list comes back empty and when the endpoint returns 404.
        /// </summary>
        private const string EMPTY_WORKFLOW = "Sorry, you don’t have any workflows setup yet.";

        public NorsaniaWorkflowPresenter(IView view, NorsaniaAccountStoreInterface accountStoreInterface, IPreferenceHelper prefHelper)
        {
            this.view = view;
            // Unlike the roster presenter, this reads the first norsania config entry
            // unconditionally, so construction throws when that list is empty.
            baseUrl = NavDelegate.getInstance().config.norsania[0].configValue;
            accountStore = accountStoreInterface;
            this.prefHelper = prefHelper;
            // The account is taken once here and used for every request this presenter makes.
            account = accountStore.GetAccount();
           
        }

        public void fetchWorkflow()
        {
            NorsaniaUtil.CheckTokenBeforeTask(
                baseUrl, accountStore , prefHelper , FetchWorkflowOnly,
                view.showLoginMessage);
        }

        public void addPersonToWorkflow(int personId, int queueId, int workflowId)
        {
            NorsaniaUtil.CheckTokenBeforeTask(
                baseUrl, accountStore, prefHelper, () => AddPersonToWorkflowOnly(personId,queueId,workflowId),
                view.showLoginMessage);
        }

        /// <summary>
        /// An empty or missing work-queue list and a 404 response both end in the same
        /// empty-workflow message. The filtered catch is tried before the general one, so only
        /// other errors reach ErrorBus.
        /// </summary>
        private async Task FetchWorkflowOnly()
        {
            view.showProgress();
            try
            {
                var response = await OAuth2RequestUtil.GetOAuth2RequestAsync<NorsaniaWorkflowList>(baseUrl + "/apiv2/workqueues", null, account);
                
                if (response.workQueues.IsNotNullOrEmpty())
                {
                    view.showWorkflow(response.workQueues);
                }
                else
                {
                    view.showEmptyWorkflow(EMPTY_WORKFLOW);
                }
            }
            catch (Exception error) when (error is NonSuccessApiException nonSuccessError && (nonSuccessError.StatusCode == HttpStatusCode.NotFound))
            {
                view.showEmptyWorkflow(EMPTY_WORKFLOW);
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

        private async Task AddPersonToWorkflowOnly(int personId, int queueId, int workflowId)
        {
            view.showProgress();
            try
            {
                var postData = new NorsaniaWorkflowPerson()
                {
                    unique_id = personId,
                    queue_id = queueId,
                    workflow_id = workflowId
                };
                // The person id is sent as unique_id alongside the queue and workflow ids, and the
                // server's message is passed straight to the view.
                var response = await OAuth2RequestUtil.PostOAuth2RequestAsyncWithReturn<NorsaniaResponse>
                    (baseUrl + "/apiv2/workqueues/addperson", postData, account);

                view.showAddWorkflowOutput(response.message);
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

        public interface IView : BasePresenter.IProgressView
        {
            void showWorkflow(List<NorsaniaWorkflow> items);
            void showEmptyWorkflow(string message);
            void showAddWorkflowOutput(string message);
            void showLoginMessage();
        }

    }
}
