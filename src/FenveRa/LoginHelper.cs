using System;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Asks for a login and, once the login dialog reports success, finishes it the way the product does (the subclasses).
    /// </summary>
    public abstract partial class LoginHelper
    {
        protected readonly BaseActivity activity;

        protected LoginHelper(BaseActivity activity)
        {
            this.activity = activity;
        }

        public abstract void loginSuccess(DialogFragment dialog);
        public abstract void loginSuccess(WebViewDialog webView);
        public abstract void registerSuccess(DialogFragment dialog);

        /// <summary>
        /// The first button runs action (it may be null) and closes; the second opens the login.
        /// </summary>
        public void showAskForLoginDialog(string message, string buttonText, Action action)
        {
            var dialog = new BaseCustomDialogFragment
            {
                Title = Constants.ASK_FOR_LOGIN_TITLE,
                Message = message,
                FirstBtnText = buttonText,
                FirstBtnListener = action,
                SecondBtnText = "Login",
                SecondBtnListener = showLoginDialog
            };
            UtilAndroid.ShowSupportDialog(activity, dialog, false);
        }

        /// <summary>
        /// Opens the login dialog, which reports back through loginSuccess.
        /// </summary>
        public void showLoginDialog()
        {
            UtilAndroid.ShowSupportDialog(activity, new LoginDialogFragment(this), true);
        }
    }
}
