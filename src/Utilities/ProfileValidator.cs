/*
 * Checks a profile form and returns a dictionary from ProfileError to message text, where an empty
 * dictionary means the form passed. Two constructors prepare the checks, one for updating an
 * existing profile and one for adding a new one. The flag they set decides whether a PIN is
 * required and which PIN message is shown. validateProfileDetails runs the name, PIN, gender and
 * birthday checks in that order, and each check adds at most one entry.
 */
using System;
using System.Collections.Generic;
using Utilities;
using Newtonsoft.Json;

namespace Utilities
{

    #region ProfileError

    public class ProfileValidator
    {
        private string firstName;
        private string lastName;
        private string pin;
        private string confirmPin;
        private string gender;
		private string birthday;
        public Dictionary<ProfileError, string> errorDict;
        /// <summary>
        /// True only when built by the add-profile constructor; it makes the PIN mandatory and
        /// selects the "create" wording.
        /// </summary>
        private bool addProfileChecker;
        /// <summary>
        /// For updates the confirmation comes from the model's confirmPin, and a blank pin leaves
        /// the PIN out of validation.
        /// </summary>
        public ProfileValidator(UpdateProfileModel r)
        {
            errorDict = new Dictionary<ProfileError, string>();
            firstName = r.firstName;
            lastName = r.lastName;
            pin = r.pin;
            confirmPin = r.confirmPin;
			birthday = r.dateOfBirth;
            gender = r.gender;
            this.addProfileChecker = false;

        }
        /// <summary>
        /// For new profiles the confirmation is passed in as a separate argument instead of being
        /// read from the model.
        /// </summary>
        public ProfileValidator(AddProfileModel m, string pinConfirm)
        {
            errorDict = new Dictionary<ProfileError, string>();
            firstName = m.firstName;
            lastName = m.lastName;
            pin = m.pin;
            confirmPin = pinConfirm;
            gender = m.gender;
			birthday = m.dateOfBirth;
            addProfileChecker = true;
        }
        public enum ProfileError
        {
            FirstNameError,
            LastNameError,
            PinError,
            ConfirmPinError,
            GenderError,
			BirthdayError,
        }

        /// <summary>
        /// Adds to the shared errorDict. A second call on one instance would Add existing keys and
        /// throw ArgumentException.
        /// </summary>
        public Dictionary<ProfileError, string> validateProfileDetails()
        {
            
            validateFirstName();
            validateLastName();
            
            // PIN rules run when a PIN was entered or a profile is being added. An update with a
            // blank pin adds nothing, while an add with a blank pin gets PinError.
            if (!String.IsNullOrWhiteSpace(pin) || addProfileChecker)
            {
                validatePin();
            }
            validateGender();
			validateBirthday();

            return errorDict;
        }

        private void validateFirstName()
        {
            
            if (String.IsNullOrWhiteSpace(firstName))
            {
                errorDict.Add(ProfileError.FirstNameError, Constants.REGISTER_FIRST_NAME_EMPTY_ERROR);
            }
        }

        private void validateLastName()
        {
            if (String.IsNullOrWhiteSpace(lastName))
            {
                errorDict.Add(ProfileError.LastNameError, Constants.REGISTER_LAST_NAME_EMPTY_ERROR);
            }
        }

        private void validatePin()
        {
            
            if (String.IsNullOrWhiteSpace(pin))
            {
                if(addProfileChecker)
                    errorDict.Add(ProfileError.PinError, "Please create a PIN Number");
                else
                errorDict.Add(ProfileError.PinError, "Please enter a pin");
            }
            else
            {
                validateConfirmPin();
            }
        }

        private void validateConfirmPin()
        {
            if (String.IsNullOrWhiteSpace(confirmPin))
            {
                errorDict.Add(ProfileError.ConfirmPinError, "Please enter your PIN again");
            }
            else
            {
                // pin is non-blank at this point, so Equals is never called on null. The
                // comparison is ordinal, so "1234" against " 1234" fails.
                if (!pin.Equals(confirmPin))
                {
                    errorDict.Add(ProfileError.ConfirmPinError, "The PINs don't match");
                }
            }
        }

        private void validateGender()
        {
            
            // Uses IsNullOrEmpty, unlike the name checks, so a gender of " " passes. Birthday
            // below follows the same rule.
            if (String.IsNullOrEmpty(gender))
            {
                errorDict.Add(ProfileError.GenderError, "Please choose a Gender");
            }
        }

		private void validateBirthday()
		{
			
			if (String.IsNullOrEmpty(birthday))
			{
				errorDict.Add(ProfileError.BirthdayError, Constants.REGISTER_BIRTHDAY_EMPTY_ERROR);
			}
		}

    }
    #endregion
}
