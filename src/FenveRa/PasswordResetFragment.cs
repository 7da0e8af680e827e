/*
 * Runs a two-step password reset through one button whose job depends on presenter state. While
 * presenter.email is null, a click asks for a reset for the typed email in the current channel.
 * After that, a click sends the new password and the trimmed security code. The presenter moves
 * the form between steps through the IView methods, showing the email field and then the code and
 * password fields, and close pops the back stack.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The password reset: the email to send a security code to, then the code and the new password.
    /// </summary>
    public class PasswordResetFragment : BaseFragment, PasswordResetPresenter.IView
    {
        PasswordResetPresenter presenter;
        TextView tvTitle, tvMessage;
        EditText etEmail, etCode, etPassword;
        Button button;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(tvTitle = new TextView(Context));
            layout.AddView(tvMessage = new TextView(Context));
            layout.AddView(etEmail = new EditText(Context) { Hint = "Email", Visibility = ViewStates.Gone });
            layout.AddView(etCode = new EditText(Context) { Hint = "Security code", Visibility = ViewStates.Gone });
            layout.AddView(etPassword = new EditText(Context) { Hint = "New password", Visibility = ViewStates.Gone });
            layout.AddView(button = new Button(Context));
            button.Click += (s, e) =>
            {
                // presenter.email serves as the step marker: null means no security code has been
                // asked for yet.
                if (presenter.email == null)
                    presenter.requestPasswordReset(User.GetCurrentChannelId(), etEmail.Text);
                else
                    presenter.resetPasswordWithCode(etPassword.Text, etCode.Text.Trim());
            };
            // The presenter is made after every view exists, so init can set the title, message,
            // button text and fields at once.
            presenter = new PasswordResetPresenter(this, BuildConfig.productType);
            presenter.init();
            return layout;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.CustomPasswordReset;
        }

        public void setTitle(string title)
        {
            tvTitle.Text = title;
        }

        public void showMessage(string message)
        {
            tvMessage.Text = message;
            tvMessage.Visibility = ViewStates.Visible;
        }

        public void hideMessage()
        {
            tvMessage.Visibility = ViewStates.Gone;
        }

        public void setButtonText(string text)
        {
            button.Text = text;
        }

        public void showEmailField()
        {
            etEmail.Visibility = ViewStates.Visible;
        }

        public void showSecurityCodeFields()
        {
            etEmail.Visibility = ViewStates.Gone;
            // The email field hides, and the code and password fields show together for the second
            // step.
            etCode.Visibility = etPassword.Visibility = ViewStates.Visible;
        }

        public void close()
        {
            Activity.SupportFragmentManager.PopBackStack();
        }
    }
}
