/*
 * Builds a login dialog in code with email and password fields, an error line, a progress bar and
 * buttons. Logging in trims the email, shows progress and asks the account API to log in to the
 * current channel. On success the credentials are stored through an encrypting keystore, and then
 * the helper passed to the constructor is told. On failure the progress bar hides and the error
 * line says why. A password-reset button appears only when the hosting activity is a
 * NavigationActivity.
 */
using System;
using System.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Email and password for the current channel; a login that the server accepts keeps the credentials and goes on through the
    /// login helper, a refused one says so here.
    /// </summary>
    public class LoginDialogFragment : DialogFragment
    {
        /// <summary>
        /// Supplied by the caller, which decides what happens after a successful login; this dialog
        /// passes itself to it.
        /// </summary>
        readonly LoginHelper loginHelper;
        EditText etEmail, etPassword;
        TextView tvError;
        ProgressBar progressBar;

        public LoginDialogFragment(LoginHelper loginHelper)
        {
            this.loginHelper = loginHelper;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "Login" });
            layout.AddView(etEmail = new EditText(Context) { Hint = "Email" });
            layout.AddView(etPassword = new EditText(Context) { Hint = "Password" });
            layout.AddView(tvError = new TextView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            addButton(layout, "Log in", login);
            if (Activity is NavigationActivity navActivity)
            {
                // Dismisses the dialog first, so it does not stay on top of the reset page.
                addButton(layout, "Forgot password?", () =>
                {
                    Dismiss();
                    navActivity.replaceFragment(new PasswordResetFragment(), "password_reset_fragment");
                });
            }
            return layout;
        }

        void addButton(LinearLayout layout, string text, Action action)
        {
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) => action();
            layout.AddView(button);
        }

        void login()
        {
            // Only the email is trimmed; the password is sent exactly as typed.
            string email = etEmail.Text.Trim(), password = etPassword.Text;
            // Clears the error from an earlier attempt before the new attempt starts.
            tvError.Visibility = ViewStates.Gone;
            progressBar.Visibility = ViewStates.Visible;
            AccountApi.getLoginObservable(email, password, User.GetCurrentChannelId()).applySchedulers().Subscribe(unit =>
            {
                // The details are saved before loginSuccess runs, so they are already stored when
                // the helper continues.
                new AndroidLoginKeystore(UtilAndroid.GetEncryptionRoutine(Activity)).saveLoginDetails(email, password);
                loginHelper.loginSuccess(this);
            }, ex =>
            {
                progressBar.Visibility = ViewStates.Gone;
                // A 401 status means the credentials were wrong. Any other failure shows the
                // internet message, including exceptions that are not ApiException, where the
                // null-conditional yields null.
                tvError.Text = (ex as ApiException)?.getStatusCode() == HttpStatusCode.Unauthorized ? "Your email or password is incorrect." : Constants.MESSAGE_INTERNET;
                tvError.Visibility = ViewStates.Visible;
            });
        }
    }
}
