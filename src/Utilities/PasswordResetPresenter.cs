/*
 * Runs a two-step password reset: the user enters an email to get a security code, then enters the
 * code with a new password. The email field carries state between the steps. It is set when the
 * request step completes, or when init is given a saved email, which jumps straight to the code
 * step. Each step validates locally, shows any problem in a dialog and registers its request
 * through addSubscription.
 */
using System;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class PasswordResetPresenter : BasePresenter
    {
        const string TITLE = "Password Reset";
        const string PRODUCT_SECURITY_FIELD_TITLE = "Enter Security Code";
        const string FINISH_BUTTON_TEXT = "Reset Password";
        const string PRODUCT_INIT_BUTTON_TEXT = "Send Security Code";
        const string PRODUCT_INIT_MESSAGE = "Please enter your email and we'll send you a code to reset your password.";
        const string PRODUCT_SECURITY_FIELD_MESSAGE = "We've sent you an email. Enter the security code from your email to reset your password.";
        const string PRODUCT_RESET_SUCCESS_MESSAGE = "Your password has been successfully reset.";

        const string ERROR_EMPTY_EMAIL = "Please enter your email.";
        const string ERROR_INVALID_EMAIL = "Please enter a valid email.";
        const string ERROR_EMPTY_PASSWORD = "Please enter a password.";
        const string ERROR_EMPTY_CODE = "Please enter the security code.";
        const string ERROR_EMAIL_NOT_REGISTERED = "Sorry, this email isn't registered.";

        private IView view;
        private ProductType type;
        /// <summary>
        /// Read by resetPasswordWithCode, which validates this stored value rather than taking an
        /// email parameter.
        /// </summary>
        public string email;

        public PasswordResetPresenter(IView view, ProductType type)
        {
            this.view = view;
            this.type = type;
        }

        /// <summary>
        /// A null or empty savedEmail shows the email-entry step; any other value is stored and the
        /// security-code step is shown without a new request.
        /// </summary>
        public void init(string savedEmail = null)
        {
            if (string.IsNullOrEmpty(savedEmail))
            {
                view.setTitle(TITLE);
                view.showMessage(PRODUCT_INIT_MESSAGE);
                view.setButtonText(PRODUCT_INIT_BUTTON_TEXT);
                view.showEmailField();
            }
            else
            {
                email = savedEmail;
                view.setTitle(PRODUCT_SECURITY_FIELD_TITLE);
                view.showMessage(PRODUCT_SECURITY_FIELD_MESSAGE);
                view.setButtonText(FINISH_BUTTON_TEXT);
                view.showSecurityCodeFields();
            }
        }

        public void requestPasswordReset(string channelId, string email)
        {
            // The parameter shadows the email field; it is trimmed here and copied into the field
            // only once the request completes. A null email throws on Trim.
            email = email.Trim();
            if (string.IsNullOrEmpty(email))
            {
                view.showDefaultDialog(TITLE, ERROR_EMPTY_EMAIL);
                return;
            }
            if (!EmailChecker.IsValidEmail(email))
            {
                view.showDefaultDialog(TITLE, ERROR_INVALID_EMAIL);
                return;
            }
            var resetObs = PasswordResetRepository.Instance.requestPasswordResetEmail(email, channelId);
            addSubscription(RxUtil.applySchedulers(resetObs)
                .Subscribe((unit) => {},
                    (ex) =>
                    {
                        // Only a 401 Unauthorized response is mapped to the not-registered
                        // message. On any error the screen stays on the email step, because the
                        // step switch happens only on completion.
                        ApiException ex1 = ex as ApiException;
                        if (ex1 != null && ex1.getStatusCode() == System.Net.HttpStatusCode.Unauthorized)
                        {
                            view.showDefaultDialog(TITLE, ERROR_EMAIL_NOT_REGISTERED);
                        }
                    },
                    () =>
                    {
                        this.email = email;
                        view.setTitle(PRODUCT_SECURITY_FIELD_TITLE);
                        view.showMessage(PRODUCT_SECURITY_FIELD_MESSAGE);
                        view.setButtonText(FINISH_BUTTON_TEXT);
                        view.showSecurityCodeFields();
                    }
                ));
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: stored email present, stored email
        /// valid, password, then code. For example an empty password with a valid stored email
        /// shows only the empty-password message.
        /// </summary>
        public void resetPasswordWithCode(string password, string securityCode)
        {
            if (string.IsNullOrEmpty(email))
            {
                view.showDefaultDialog(TITLE, ERROR_EMPTY_EMAIL);
                return;
            }
            if (!EmailChecker.IsValidEmail(email))
            {
                view.showDefaultDialog(TITLE, ERROR_INVALID_EMAIL);
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                view.showDefaultDialog(TITLE, ERROR_EMPTY_PASSWORD);
                return;
            }
            if (string.IsNullOrEmpty(securityCode))
            {
                view.showDefaultDialog(TITLE, ERROR_EMPTY_CODE);
                return;
            }

            var resetObs = PasswordResetRepository.Instance.resetPasswordWithCode(email, password, securityCode);
            addSubscription(RxUtil.applySchedulers(resetObs)
                .Subscribe((unit) => { }, (ex) =>
                        {
                            // Only ApiUnauthorizedException messages are shown; on completion the
                            // success dialog is shown before the view is closed.
                            ApiUnauthorizedException ex1 = ex as ApiUnauthorizedException;
                            if (ex1 != null)
                            {
                                view.showDefaultDialog(TITLE, ex1.Message);
                            }
                        },
                        () =>
                        {
                            view.showDefaultDialog(TITLE, PRODUCT_RESET_SUCCESS_MESSAGE);
                            view.close();
                        }
                ));
        }

        public interface IView
        {
            void setTitle(string title);
            void showMessage(string message);
            void hideMessage();
            void setButtonText(string text);
            void showDefaultDialog(string title, string message);
            void showEmailField();
            void showSecurityCodeFields();
            void close();
        }
    }
}
