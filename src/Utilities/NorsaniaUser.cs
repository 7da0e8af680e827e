/*
 * Static sign-in state for a partner account. isLoggedIn reads the stored account and preference
 * values, and LogOut clears them along with the cached authenticator results. The static fields
 * build their helpers from Application.Context when the class is first used, so that context must
 * exist by then.
 */
using Android.App;
using DecoupledUtilities;
using Utilities;
using System.Collections.Generic;
using Xamarin.Auth;

namespace Utilities
{
    public static class NorsaniaUser
    {
        public static AuthenticatorCompletedEventArgs completedArgs = null;
        public static AuthenticatorErrorEventArgs errorArgs = null;
        static IPreferenceHelper prefHelper = FenveRa.PreferencesHelperAndroid.getInstance();
        static NorsaniaAccountStoreInterface accountStore = new FenveRa.NorsaniaAccountStoreAndroid(Application.Context);

        public static bool isLoggedIn()
        {
            IEnumerable<Xamarin.Auth.Account> accounts = accountStore.getAccounts();
            string clientId = prefHelper.getClientId();
            string clientSecret = prefHelper.getClientSecret();

            // All three must be present; only then does the stored auth result decide.
            if (accounts.IsNullOrEmpty() || string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(clientSecret))
            {
                return false;
            }

            return prefHelper.GetAuthResult();
        }

        public static void LogOut()
        {
            // User data is cleared for the Norsania channel partner even when not signed in;
            // otherwise only when signed in.
            if(BuildConfig.channelPartner == ChannelPartner.Norsania || isLoggedIn())
            {
                User.clearData();
            }

            // The check above must run first, because it reads the account and client details that
            // these two calls remove.
            prefHelper.deleteNorsaniaDetails();
            accountStore.deleteAccount();
            completedArgs = null;
            errorArgs = null;
        }
    }
}
