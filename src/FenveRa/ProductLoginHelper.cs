/*
 * Login helper that acts after a dialog login or registration succeeds. It dismisses the dialog,
 * stores the user's token and id with auto-login enabled, marks the user as logged in and opens
 * the navigation activity on the UI thread. A web view login success does nothing here.
 */
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    public class ProductLoginHelper : LoginHelper
    {
        public ProductLoginHelper(BaseActivity navActivity) : base(navActivity)
        {
        }

        public override void loginSuccess(DialogFragment dialog)
        {
            dialog.Dismiss();
            saveLoginDetails();
        }

        public override void loginSuccess(WebViewDialog webView)
        {
        }

        public override void registerSuccess(DialogFragment dialog)
        {
            dialog.Dismiss();
            saveLoginDetails();
        }

        private void saveLoginDetails()
        {
            PreferencesHelperAndroid prefsHelper = PreferencesHelperAndroid.getInstance();
            prefsHelper.saveAccount(new Account() { authToken = User.getToken(), userId = User.getUserId() });
            prefsHelper.saveAutoLoginEnabled(true);
            User.isLoggedIn = true;
            activity.RunOnUiThread(() =>
            {
                UtilAndroid.StartNavigationActivity(activity);
            });
        }

    }
}
