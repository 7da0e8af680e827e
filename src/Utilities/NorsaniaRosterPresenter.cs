/*
 * Exchanges a roster PIN for roster and calendar URLs. FetchRosterUrl posts the PIN to the
 * Norsania roster endpoint, loads any returned URLs into the view, and stores them, along with a
 * unique id and a site secret, through the preference helper. The request goes through
 * ThirdPartyApiUtil, without the OAuth token check that the other Norsania presenters here use.
 */
using DecoupledUtilities;
using System;
using System.Reactive.Linq;
using Xamarin.Auth;

namespace Utilities
{
    public class NorsaniaRosterPresenter : BasePresenter
    {
        private readonly String baseUrl;
        private readonly IView view;
        private readonly NorsaniaAccountStoreInterface accountStore;
        private readonly IPreferenceHelper prefHelper;

        public NorsaniaRosterPresenter(IView view, NorsaniaAccountStoreInterface accountStoreInterface, IPreferenceHelper prefHelper)
        {
            this.view = view;
            // With the norsania function off the base URL is empty, so the request goes to a
            // relative path.
            if (NavDelegate.getInstance().functions.norsania)
            {
                baseUrl = NavDelegate.getInstance().config.norsania[0].configValue;
            }
            else
                baseUrl = "";
            accountStore = accountStoreInterface;
            this.prefHelper = prefHelper;
        }

        public void FetchRosterUrl(String pin)
        {
            view.showProgress();
            var url = baseUrl + "/apiv2/rosters/pincode";
            var payload = new NorsaniaRosteRequestPayload { pincode = pin };

            ThirdPartyApiUtil.PostApiCallObservable<NorsaniaRosterResponse>(url, payload)
                .applySchedulers()
                .Subscribe(respose =>
                {
                    view.hideProgress();
                    // Each response field is handled on its own when it is non-blank. If both
                    // rosterUrl and myCalendar are present, LoadUrl is called twice and the
                    // calendar URL loads last.
                    if(!string.IsNullOrWhiteSpace(respose?.rosterUrl))
                    {
                        view.LoadUrl(respose.rosterUrl);
                        prefHelper.saveRosterUrl(respose.rosterUrl);
                    }
                    if (!string.IsNullOrWhiteSpace(respose?.myCalendar))
                    {
                        view.LoadUrl(respose.myCalendar);
                        prefHelper.saveMycalendar(respose.myCalendar);
                    }
                    // A null response makes this whole null-conditional chain null, so the check
                    // also skips it.
                    if(!string.IsNullOrWhiteSpace(respose?.uniqueid.ToString()))
                    {
                        prefHelper.saveUniqueId(respose.uniqueid.ToString());
                    }
                    if (!string.IsNullOrWhiteSpace(respose?.sitesecret))
                    {
                        prefHelper.saveSiteSecret(respose.sitesecret);
                    }
                },
                error =>
                {
                    view.hideProgress();
                    // A non-success response whose message is a JSON object is read as a Norsania
                    // error and shown in an incorrect-PIN dialog with its error text; any other
                    // error goes to ErrorBus.
                    if (error is NonSuccessApiException apiException && JsonUtil.IsValidJsonObject(error.Message))
                    {
                        var parsedNorsaniaError = JsonUtil.ParseObjectFromJson<NorsaniaErrorMessage>(error.Message);
                        view.showDefaultDialog("Sorry, your PIN is Incorrect", parsedNorsaniaError.error);
                    }
                    else
                    {
                        ErrorBus.PostThirdPartyError(error);
                    }
                });
        }

        public new interface IView : IBaseView, IProgressView
        {
            void LoadUrl(String url);
        }
    }
}
