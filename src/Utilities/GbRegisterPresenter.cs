/*
 * Registers a new account from a fixed form that adds phone, account number and company to a
 * DynamicRegisterModel, then logs the user in with the same credentials. It also builds the terms
 * and privacy page addresses for a channel. Local validation runs first, and the network step runs
 * only when there are no errors and the view reports connectivity.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class GbRegisterPresenter : BasePresenter
    {
        /// <summary>
        /// Attribute ids sent in DynamicRegisterAttribute.id; they are the same numbers
        /// AccountInfoPresenter reads back.
        /// </summary>
        const int ATTR_ID_PHONE = 6;
        const int ATTR_ID_ACCT_NO = 7;
        const int ATTR_ID_COMPANY = 8;

        IView view;

        public GbRegisterPresenter(IView view)
        {
            this.view = view;
        }

        public void register(DynamicRegisterModel r, string phone, string accountNumber, string company, string channelId)
        {
            string error = getRegisterErrors(r, phone, company);
            if (string.IsNullOrEmpty(error))
            {
                if (view.hasInternet())
                {
                    // Any attributes already on the model are replaced. Phone and company have
                    // passed the non-blank check by now, so they are always added, while the
                    // account number is optional and sent only when non-empty.
                    r.attributes = new List<DynamicRegisterAttribute>();

                    if (!string.IsNullOrEmpty(phone))
                    {
                        r.attributes.Add(new DynamicRegisterAttribute{id = ATTR_ID_PHONE, value = phone});
                    }
                    if (!string.IsNullOrEmpty(accountNumber))
                    {
                        r.attributes.Add(new DynamicRegisterAttribute{id = ATTR_ID_ACCT_NO, value = accountNumber});
                    }
                    if (!string.IsNullOrEmpty(company))
                    {
                        r.attributes.Add(new DynamicRegisterAttribute{id = ATTR_ID_COMPANY, value = company});
                    }

                    var registerObs = DynamicRegisterApi.getRegisterObservable(r, channelId);
                    var loginObs = AccountApi.getLoginObservable(r.email, r.password, channelId);
                    // SelectMany starts the login for each item the registration emits, so success
                    // is handled in onNext; a registration that completes without emitting never
                    // logs in.
                    RxUtil.applySchedulers(registerObs.SelectMany((unit) => loginObs))
                        .Subscribe((unit) =>
                        {
                            view.saveLoginDetails(r.email, r.password);
                            view.showLoggedInDialog("Success", "Your account has been created and we've logged you in.");
                        }, (ex) =>
                        {
                            // Only forbidden responses are shown; other errors produce no message
                            // here.
                            ApiForbiddenException ex1 = ex as ApiForbiddenException;
                            if (ex1 != null)
                            {
                                view.showDefaultDialog("Register failed", ex1.Message);
                            }
                        });
                }
            }
            else
            {
                view.showDefaultDialog("Missing fields", error);
            }
        }

        /// <summary>
        /// Both URL builders choose by BuildConfig.productType: the Product build uses one page
        /// endpoint with a channelId parameter, any other build uses the v3 endpoint with
        /// channelPartnerId, and the result is passed through BuildConfig.onServer.
        /// </summary>
        public static string getTncUrl(string channelId)
        {
            if (BuildConfig.productType != ProductType.Product)
            {
                return BuildConfig.onServer($"https://vodapi.example/v3/page?pageName=terms-and-conditions&channelPartnerId={channelId}");
            }
            return BuildConfig.onServer($"https://api3.example/page?pageName=terms-and-conditions&channelId={channelId}");
        }

        public static string getPrivacyUrl(string channelId)
        {
            if (BuildConfig.productType != ProductType.Product)
            {
                return BuildConfig.onServer($"https://vodapi.example/v3/page?pageName=privacy-policy&channelPartnerId={channelId}");
            }
            return BuildConfig.onServer($"https://api3.example/page?pageName=privacy-policy&channelId={channelId}");
        }

        /// <summary>
        /// Same accumulate-and-trim scheme as the dynamic form, except that phone and company are
        /// also required while the account number is not. For example an empty phone and company
        /// with everything else valid returns "Please enter your Phone number\nPlease enter your
        /// company's name".
        /// </summary>
        string getRegisterErrors(DynamicRegisterModel r, string phone, string company)
        {
            string errors = "";
            if (string.IsNullOrWhiteSpace(r.firstName))
            {
                errors += "Please enter a First Name\n";
            }
            if (string.IsNullOrWhiteSpace(r.lastName))
            {
                errors += "Please enter a Last Name\n";
            }

            if (string.IsNullOrWhiteSpace(r.email))
            {
                errors += "Please enter an Email\n";
            }
            else if (!EmailChecker.IsValidEmail(r.email))
            {
                errors += "Invalid email format\n";
            }

            if (string.IsNullOrWhiteSpace(phone))
            {
                errors += "Please enter your Phone number\n";
            }

            if (string.IsNullOrWhiteSpace(company))
            {
                errors += "Please enter your company's name\n";
            }
            if (string.IsNullOrWhiteSpace(r.password))
            {
                errors += "Please enter a Password\n";
            }
            else if (string.IsNullOrWhiteSpace(r.passwordConfirmation))
            {
                errors += "Please enter your password again\n";
            }
            else if (!r.password.Equals(r.passwordConfirmation))
            {
                errors += "Passwords don't match\n";
            }

            if (r.termsAndConditions == "0")
            {
                errors += "You need accept the terms and conditions\n";
            }

            return errors.Trim();
        }

        public interface IView : BasePresenter.IBaseView, BasePresenter.IProgressView
        {
            void saveLoginDetails(string email, string password);

            void showLoggedInDialog(string title, string message);
        }
    }
}
