/*
 * Runs a registration form whose fields are fetched from the server. init loads the field
 * definitions and, when any field is a country picker, fetches the country list first, then hands
 * both to the view. register converts the filled-in fields into a DynamicRegisterModel and
 * validates it locally. Only when there are no errors and the device is online does it submit the
 * registration and then log in with the same email and password, reporting progress, API failures
 * and the logged-in state to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using DecoupledUtilities;
using Utilities;

namespace Utilities
{
    public class DynamicRegisterPresenter : DynamicAccountBasePresenter
    {
        IView view;
        string channelId;

        public DynamicRegisterPresenter(IView view, string channelId)
        {
            this.view = view;
            this.channelId = channelId;
        }

        public void init()
        {
            fetchFieldObservable(channelId, true)
                .Subscribe((newFields) =>
                {
                    //Find if there are any country fields
                    if (newFields.Where(country => country.type == DynamicRegisterFieldType.Country).IsNotNullOrEmpty())
                    {
                        //Request country list
                        List<Country> countries = VodRegisterApi.getCountriesObservable().Wait();
                        // The country list is fetched synchronously with Wait inside this
                        // callback, so populateCountries runs before populateDynamicFields for the
                        // same field set.
                        view.populateCountries(countries);
                    }
                    view.populateDynamicFields(newFields);
                });
        }

        public void register(List<DynamicRegisterField> fields, bool TNCAccepted)
        {
            // Precondition: fields must hold a required field for each of the five mandatory ids,
            // or getRegisterModelFromFields throws from First before any validation runs.
            DynamicRegisterModel rm = getRegisterModelFromFields(fields, TNCAccepted);

            string error = getFieldErrors(rm);

            if (string.IsNullOrEmpty(error))
            {
                if (view.hasInternet())
                {
                    view.showProgress();

                    var registerObs = DynamicRegisterApi.getRegisterObservable(rm, channelId);
                    var loginObs = AccountApi.getLoginObservable(rm.email, rm.password, channelId);
                    // Concat subscribes to the login only after the registration completes, and a
                    // registration error ends the chain without logging in; items are ignored and
                    // success is signalled by completion.
                    RxUtil.applySchedulers(registerObs.Concat(loginObs))
                        .Subscribe((unit)=>
                        {

                        }, (ex) =>
                        {
                            // Only forbidden responses show their message to the user, while any
                            // error hides the progress indicator.
                            ApiForbiddenException ex1 = ex as ApiForbiddenException;
                            if (ex1 != null)
                            {
                                view.showDefaultDialog("Register failed", ex1.Message);
                            }
                            view.hideProgress();
                        }, () =>
                        {
                            view.showLoggedInDialog("Success", "Your account has been created and we've logged you in.");
                            view.saveLoginDetails(rm.email, rm.password);
                            view.hideProgress();
                        });
                }
            }
            else
            {
                view.showDefaultDialog("Registration Unsuccessful", error);
            }
        }

        /// <summary>
        /// Splits the form in two. Fields whose attributeId is in REQUIRED_ATTR_LIST are left out
        /// of attributes, and the rest become attributes, marked optional when not required. The
        /// five mandatory values are read by id from fields flagged as required, and First throws
        /// InvalidOperationException if one of them is absent or not flagged.
        /// </summary>
        DynamicRegisterModel getRegisterModelFromFields(List<DynamicRegisterField> fields, bool TNCAccepted)
        {
            DynamicRegisterModel m = new DynamicRegisterModel();
            m.attributes = new List<DynamicRegisterAttribute>();
            
            foreach (DynamicRegisterField f in fields.Where(f => !REQUIRED_ATTR_LIST.Contains(f.attributeId)))
            {
                m.attributes.Add(new DynamicRegisterAttribute
                {
                    id = f.attributeId,
                    name = f.label,
                    value = f.value,
                    optional = !f.isRequiredField
                });
            }
            
            DynamicRegisterField firstNameField = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.FirstName);
            DynamicRegisterField lastNameField = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.LastName);
            DynamicRegisterField emailField = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.Email);
            DynamicRegisterField passwordField = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.Password);
            DynamicRegisterField confirmPasswordField = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.ConfirmPassword);
            
            m.firstName = firstNameField.value;
            m.lastName = lastNameField.value;
            m.email = emailField.value;
            m.password = passwordField.value;
            m.passwordConfirmation = confirmPasswordField.value;
            // The terms flag goes out as the string "1" or "0"; getFieldErrors checks for "0".
            m.termsAndConditions = TNCAccepted ? "1" : "0";
            return m;
        }

        /// <summary>
        /// Collects every problem rather than stopping at the first, one newline-terminated line
        /// each, then trims the trailing newline, so an empty result means valid. For example a
        /// blank first name plus mismatched passwords gives "Please enter a First Name\nPasswords
        /// don't match". The password checks form an else-if chain, so at most one password message
        /// appears.
        /// </summary>
        string getFieldErrors(DynamicRegisterModel r)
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

            // Required dynamic attributes use the field label in the message, for example a label
            // "Phone" gives "Please enter your Phone".
            foreach (DynamicRegisterAttribute a in r.attributes)
            {
                if (!a.optional && string.IsNullOrWhiteSpace(a.value))
                {
                    errors += $"Please enter your {a.name}\n";
                }
            }

            if (r.termsAndConditions == "0")
            {
                errors += "You need accept the terms and conditions\n";
            }

            return errors.Trim();
        }

        public interface IView : BasePresenter.IBaseView, BasePresenter.IProgressView
        {
            void populateDynamicFields(List<DynamicRegisterField> fields);

            void saveLoginDetails(string email, string password);
            
            void showLoggedInDialog(string title, string message);
            
            void populateCountries(List<Country> countries);
        }
    }
}
