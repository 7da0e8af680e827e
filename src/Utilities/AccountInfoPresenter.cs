/*
 * Loads a user's account details into a view and sends edited details back. init fetches the
 * account for the stored user id and pushes first name, last name and the phone, account-number
 * and company attributes into the view. saveAccountInfo checks connectivity and the two name
 * fields, rebuilds an AccountModel from the form values and submits it. Both calls go through
 * RxUtil.applySchedulers and share only the view and userId given to the constructor.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    public class AccountInfoPresenter : BasePresenter
    {
        /// <summary>
        /// Attribute ids carried in UserAttribute.id; only the phone, account-number and company
        /// ids are matched or sent below.
        /// </summary>
        const int ATTR_FIRST_NAME_ID = 0;
        const int ATTR_LAST_NAME_ID = 1;
        const int ATTR_PHONE_ID = 6;
        const int ATTR_ACCT_NO_ID = 7;
        const int ATTR_COMPANY_ID = 8;

        IView view;
        string userId;

        public AccountInfoPresenter(IView view, string userId)
        {
            this.view = view;
            this.userId = userId;
        }

        public void init()
        {
            view.showProgress();
            RxUtil.applySchedulers(AccountApi.getAccountInfo(userId))
                .Subscribe((AccountModel account) =>
                {
                    view.hideProgress();
                    view.setFirstName(account.firstName);
                    view.setLastName(account.lastName);
                    // Attributes with a null or empty value are skipped, so the matching view
                    // field keeps its earlier content, and ids other than the three handled cases
                    // fall through the switch. For example {id = 7, value = "A123"} calls
                    // setAccountNumber("A123"), while {id = 6, value = ""} leaves the phone field
                    // untouched.
                    foreach (UserAttribute a in account.attributes)
                    {
                        if (!string.IsNullOrEmpty(a.value))
                        {
                            switch (a.id)
                            {
                                case ATTR_PHONE_ID:
                                    view.setPhone(a.value);
                                    break;
                                case ATTR_ACCT_NO_ID:
                                    view.setAccountNumber(a.value);
                                    break;
                                case ATTR_COMPANY_ID:
                                    view.setCompany(a.value);
                                    break;
                            }
                        }
                    }
                });
        }

        public void saveAccountInfo(string firstName, string lastName, string email, string phone, string accountNo, string company)
        {
            // Without connectivity the method does nothing further here.
            if (view.hasInternet())
            {
                if (string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName))
                {
                    view.showDefaultDialog("Missing fields", "Please enter your first name and last name");
                    return;
                }
                // All three attributes are sent even when their value is empty, unlike
                // GbRegisterPresenter, which drops empty ones.
                AccountModel model = new AccountModel
                {
                    userId = userId,
                    firstName = firstName,
                    lastName = lastName,
                    email = email,
                    attributes = new List<UserAttribute>()
                    {
                        new UserAttribute(){id = ATTR_PHONE_ID, label = "Phone", value = phone},
                        new UserAttribute(){id = ATTR_ACCT_NO_ID, label = "Account Number", value = accountNo},
                        new UserAttribute(){id = ATTR_COMPANY_ID, label = "Company", value = company}
                    }
                };

                RxUtil.applySchedulers(AccountApi.updateAccountInfo(model))
                    .Subscribe((unit) =>
                    {
                        view.showDefaultDialog("Account updated", "Your account details have been updated");
                    });
            }
        }

        public interface IView : BasePresenter.IBaseView, BasePresenter.IProgressView
        {
            void setFirstName(string firstName);

            void setLastName(string lastName);

            void setPhone(string phone);

            void setAccountNumber(string accountNumber);

            void setCompany(string company);
        }
    }
}
