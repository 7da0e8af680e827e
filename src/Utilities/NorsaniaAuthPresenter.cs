/*
 * Drives the sign-in flow for the Norsania service. getOAuth2Authenticator posts the username and
 * password to the userauthorise endpoint and saves the returned URLs, id and site secret in
 * preferences. It then builds an OAuth2Authenticator that the view runs. CheckAuthentication skips
 * sign-in when a user is already logged in, and silently re-authenticates from stored details when
 * they exist. The authenticator's Completed handler stores the result and account; its Error
 * handler asks the view to show an error.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using ModernHttpClient;
using Newtonsoft.Json;
using Xamarin.Auth;

namespace Utilities
{
    public class NorsaniaAuthPresenter
    {
        public interface IView
        {
            void goToSearchPage();

            void showAuthError();

            void ExitAuthPage();

            void RequestAuthentication(WebRedirectAuthenticator authenticator);
        }

        IView view;
        NorsaniaAccountStoreInterface accountStore;
        IPreferenceHelper prefHelper;
        string baseUrl;

        public bool declinedAuthentication = false;

        public NorsaniaAuthPresenter(IView view, NorsaniaAccountStoreInterface accountStore, IPreferenceHelper prefHelper)
        {
            this.view = view;
            this.accountStore = accountStore;
            this.prefHelper = prefHelper;
            // Taken from the first norsania config entry, so construction needs that entry to
            // exist.
            this.baseUrl = NavDelegate.getInstance().config.norsania[0].configValue;
        }

        public IObservable<WebRedirectAuthenticator> getOAuth2Authenticator(string username, string password)
        {
            // Runs the whole request synchronously on the subscribing thread, blocking on
            // PostAsync.
            return Observable.Create<WebRedirectAuthenticator>(observer =>
            {
                string url = baseUrl + "/apiv2/oauth2/userauthorise";

                var httpClient = new HttpClient(new NativeMessageHandler());
                var formData = new MultipartFormDataContent();
                formData.Add(new StringContent(username), "username");
                formData.Add(new StringContent(password), "password");
                // Credentials travel as multipart form fields; the client is disposed right after
                // the blocking call and before the response is read.
                var post = httpClient.PostAsync(url, formData).Result;
                httpClient.Dispose();

                // Any other status, such as a server error, errors the sequence too.
                switch (post.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var content = post.Content.ReadAsStringAsync().Result;
                        var norsaniaAuth = JsonConvert.DeserializeObject<NorsaniaAuthoriseResponse>(content);

                        var clientSecret = norsaniaAuth.clientSecret;
                        var uniqueId = norsaniaAuth.unique_id;
                        var siteSecret = norsaniaAuth.site_secret;

                        //Save id and secret
                        prefHelper.saveRosterUrl(norsaniaAuth.url.roster);
                        prefHelper.saveMycalendar(norsaniaAuth.url.mycalendar);
                        prefHelper.saveUniqueId(norsaniaAuth.unique_id.ToString());
                        prefHelper.saveSiteSecret(norsaniaAuth.site_secret);

                        // Also saves the username as client id and the client secret before
                        // building the authenticator the view will run.
                        var authenticator = this.GetNorsaniaAuthenticator(username, clientSecret);

                        observer.OnNext(authenticator);
                        break;
                    case HttpStatusCode.Unauthorized:
                        observer.OnError(new ApiUnauthorizedException("Your username or password is incorrect. Please try again."));
                        break;
                    case HttpStatusCode.Forbidden:
                        observer.OnError(new ApiForbiddenException("You have tried too many times. Please try again later"));
                        break;
                    default:
                        observer.OnError(new Exception("Sorry, we couldn't sign you in at the moment. Please try again later."));
                        break;
                }
                // Called on every branch; after OnError the sequence has already ended, so only
                // the OK branch actually completes normally.
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Does nothing when there is no login and no stored detail, so the view stays on its own
        /// sign-in UI.
        /// </summary>
        public void CheckAuthentication()
        {

            //Check already login
            if (NorsaniaUser.isLoggedIn())
            {
                view.ExitAuthPage();
                return;
            }

            //If user has login detail, login
            if (User.HasNorsaniaLoginDetail())
            {
                var userAccount = User.getAccount();
                var norsaniaLoginDetail = userAccount.norsania;
                var authentication = this.GetNorsaniaAuthenticator(norsaniaLoginDetail.username,
                    norsaniaLoginDetail.clientSecret);
                view.RequestAuthentication(authentication);
            }
        }

        //Authenticated
        private void onAuthenticationCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            // Saves the outcome whether or not authentication succeeded; only success stores the
            // event args and the account.
            prefHelper.SaveAuthResult(e.IsAuthenticated);
            if (e.IsAuthenticated)
            {
                NorsaniaUser.completedArgs = e;
                accountStore.saveAccount(e.Account);
            }
        }

        //Auth Error
        private void onAuthenticationError(object sender, AuthenticatorErrorEventArgs e)
        {
            // Because ShowErrors is false on the authenticator, this view call is the only way an
            // authentication error reaches the user.
            view.showAuthError();
        }

        /// <summary>
        /// Creates a fresh authenticator with new handlers on each call, using the username as
        /// OAuth2 client id and an empty scope.
        /// </summary>
        private WebRedirectAuthenticator GetNorsaniaAuthenticator(string username, string clientSecret)
        {
            prefHelper.saveClientId(username);
            prefHelper.saveClientSecret(clientSecret);

            // Authorize, redirect and token URLs all derive from baseUrl, so they follow whichever
            // server the first config entry names.
            var authenticator = new OAuth2Authenticator(
                username,
                clientSecret,
                "",
                new Uri(baseUrl + "/apiv2/oauth2/authorise"),
                new Uri(baseUrl + "/apiv2_auth"),
                new Uri(baseUrl + "/apiv2/oauth2/token")
            );

            authenticator.Completed += onAuthenticationCompleted;
            authenticator.Error += onAuthenticationError;
            authenticator.ShowErrors = false;

            return authenticator;
        }

    }
}
