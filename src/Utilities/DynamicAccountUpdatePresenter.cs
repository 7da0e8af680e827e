/*
 * Presents the edit-account form built from the channel's dynamic registration fields. init
 * fetches the field definitions and the current account info together, pairs each field with its
 * stored value and hands them to the view in two groups. The three update methods all turn the
 * edited fields into an AccountModel, check required values and send it through AccountApi; they
 * differ only in which dialogs they show. channelId is used only for the field fetch and userId
 * only for the model that is sent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Utilities;
using System;
using System.Reactive;
using DecoupledUtilities;

namespace Utilities
{
    public class DynamicAccountUpdatePresenter : DynamicAccountBasePresenter
    {
        string channelId;
        string userId;

        IView view = null;

        public DynamicAccountUpdatePresenter(IView view, string channelId, string userId)
        {
            this.view = view;
            this.channelId = channelId;
            this.userId = userId;
        }
        
        public interface IView : IBaseView, IProgressView
        {
            void populateCountries(List<Country> countries);
            void populateDynamicFields(List<(DynamicRegisterField, string)> fields);
            void populateDynamicFieldsNew(List<(DynamicRegisterField, string)> fields);
            void showDefaultErrorDialog(string title, string message);
        }

		public void init()
        {
            view.showProgress();
            // As the register form does: with a country field, the countries are fetched and reach the view before the
            // fields, so country pickers have data when they are built.
            List<Country> countries = null;
            var fieldObservable = fetchFieldObservable(channelId, false);
            // Do runs when the field list arrives, and if any field is a country picker it blocks
            // on the country fetch with Wait. As a result, countries is set before Zip combines
            // fields with account info and the subscriber reads it.
            fieldObservable = fieldObservable.Do(fields => countries = fields.Any(f => f.type == DynamicRegisterFieldType.Country)
                ? VodRegisterApi.getCountriesObservable().Wait() : null);
            // Fetches account info for User.getUserId(); the constructor's userId is used only
            // when building the update model.
            var userInfoObservable = AccountApi.getAccountInfo(User.getUserId());
            var zippedObservable = Observable.Zip(fieldObservable, userInfoObservable, (field, info) => Tuple.Create(field, info));
            zippedObservable.applySchedulers().Subscribe(tuple =>
            {
                if (countries != null)
                {
                    view.populateCountries(countries);
                }
                var fieldValuesList = new List<(DynamicRegisterField field, string value)>();
                foreach (var field in tuple.Item1)
                {
                    // Mandatory ids take their value from the account info, and both password
                    // fields are given empty strings.
                    switch (field.attributeId)
                    {
                        case (int)MandatoryDynamicFieldIds.FirstName:
                            fieldValuesList.Add((field, tuple.Item2.firstName));
                            break;
                        case (int)MandatoryDynamicFieldIds.LastName:
                            fieldValuesList.Add((field, tuple.Item2.lastName));
                            break;
                        case (int)MandatoryDynamicFieldIds.Email:
                            fieldValuesList.Add((field, tuple.Item2.email));
                            break;
                        case (int)MandatoryDynamicFieldIds.Password:
                            fieldValuesList.Add((field, ""));
                            break;
                        case (int)MandatoryDynamicFieldIds.ConfirmPassword:
                            fieldValuesList.Add((field, ""));
                            break;
                    }
                    // Any field whose attributeId matches a stored attribute also gets that value,
                    // skipping id -1 on either side. A field matched by both the switch and an
                    // attribute is therefore added twice.
                    foreach (var attr in tuple.Item2.attributes.OrEmpty())
                    {
                        if (attr.id != -1 && field.attributeId != -1
                            && field.attributeId == attr.id)
                        {
                            fieldValuesList.Add((field, attr.value));
                        }
                    }
                }
                // The first two pairs go to populateDynamicFields and the rest to
                // populateDynamicFieldsNew; for example, five pairs split as two and three. Pair
                // order follows the fetched field list.
                view.populateDynamicFields(fieldValuesList.Take(2).ToList());
                view.populateDynamicFieldsNew(fieldValuesList.GetRange(2,fieldValuesList.Count-2));
                view.hideProgress();
            }, (ex) =>
            {
                // A failure of either fetch hides progress and shows the exception message as the
                // title, with a fixed connection message.
                view.hideProgress();
                view.showDefaultErrorDialog(ex.Message, "Unable to connect to server, please try again later.");
            });
		}

		/// <summary>
		/// Collects one line per problem: a combined line when the first or last name is null or
		/// empty, then one per required field whose value is blank or whitespace. With no problems
		/// and a connection it sends the update, and any send error is shown as the email-taken
		/// dialog. Without a connection nothing is shown.
		/// </summary>
		public void updateAccount(List<DynamicRegisterField> fields)
		{
			AccountModel currentAccount = getAccountModelFromFields(fields);

			string missingStr = "";
			if (string.IsNullOrEmpty(currentAccount.firstName) || string.IsNullOrEmpty(currentAccount.lastName))
			{
				missingStr += "Please enter your first name and last name\n";
			}
			foreach (DynamicRegisterField field in fields)
			{
				if (field.isRequiredField && string.IsNullOrWhiteSpace(field.value))
				{
					missingStr += "Please enter your " + field.label + "\n";
				}
			}

            if (string.IsNullOrEmpty(missingStr))
			{
                if (view.hasInternet())
                {
                    AccountApi.updateAccountInfo(currentAccount).applySchedulers().Subscribe(unit =>
                     {
                         view.showDefaultDialog("Account updated", "Your account details have been updated");
                     }, error =>
                     {
                         view.showDefaultDialog("Error", "This email address has already been taken. Please use another one.");
                     });
                }
			}
			else
			{
				view.showDefaultDialog("Missing fields", missingStr);
			}
		}
        /// <summary>
        /// Same validation and send as updateAccount, but missing fields show no dialog and send
        /// errors are ignored; only success is reported.
        /// </summary>
        public void updateAccountNew(List<DynamicRegisterField> fields)
        {
            AccountModel currentAccount = getAccountModelFromFields(fields);

            string missingStr = "";
            if (string.IsNullOrEmpty(currentAccount.firstName) || string.IsNullOrEmpty(currentAccount.lastName))
            {
                missingStr += "Please enter your first name and last name\n";
            }
            foreach (DynamicRegisterField field in fields)
            {
                if (field.isRequiredField && string.IsNullOrWhiteSpace(field.value))
                {
                    missingStr += "Please enter your " + field.label + "\n";
                }
            }

            if (string.IsNullOrEmpty(missingStr))
            {
				if (view.hasInternet())
				{
					AccountApi.updateAccountInfo(currentAccount).applySchedulers().Subscribe(unit =>
					{
						view.showDefaultDialog("Account updated", "Your account details have been updated");
					}, error =>
					{
					});
				}            }
        }
        /// <summary>
        /// Same validation and send again, with no dialog for missing fields, success or failure.
        /// </summary>
        public void updateAccountBack(List<DynamicRegisterField> fields)
        {
            AccountModel currentAccount = getAccountModelFromFields(fields);

            string missingStr = "";
            if (string.IsNullOrEmpty(currentAccount.firstName) || string.IsNullOrEmpty(currentAccount.lastName))
            {
                missingStr += "Please enter your first name and last name\n";
            }
            foreach (DynamicRegisterField field in fields)
            {
                if (field.isRequiredField && string.IsNullOrWhiteSpace(field.value))
                {
                    missingStr += "Please enter your " + field.label + "\n";
                }
            }

            if (string.IsNullOrEmpty(missingStr))
            {
				if (view.hasInternet())
				{
					AccountApi.updateAccountInfo(currentAccount).applySchedulers().Subscribe(unit =>
					{
					}, error =>
					{
					});
				}
            }
        }

		public override bool IncludeEmail()
		{
			return false;
		}

		/// <summary>
		/// First throws InvalidOperationException unless a required field exists for each of first
		/// name, last name and email. Every field whose attributeId is not in REQUIRED_ATTR_LIST
		/// becomes a UserAttribute with its id and value, so the sent model lists exactly those
		/// attributes.
		/// </summary>
		AccountModel getAccountModelFromFields(List<DynamicRegisterField> fields)
		{
			var firstName = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.FirstName);
			var lastName = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.LastName);
			var email = fields.First(f => f.isRequiredField && f.attributeId == (int)MandatoryDynamicFieldIds.Email);

			var user = new AccountModel
			{
				userId = userId,
				firstName = firstName.value,
				lastName = lastName.value,
				email = email.value
			};

			List<UserAttribute> attributes = new List<UserAttribute>();
			var optionalFields = fields.Where(f => !REQUIRED_ATTR_LIST.Contains(f.attributeId));
            foreach (var field in optionalFields)
			{
				attributes.Add(new UserAttribute
				{
					id = field.attributeId,
					value = field.value
				});
			}

			user.attributes = attributes;

			return user;
		}
    }
}
