/*
 * Groups data carriers for episode rows, library and entitlement entries and API error replies,
 * plus RegisterValidator. RegisterValidator copies a RegisterModel's fields when it is
 * constructed. getErrorToMessageDict then runs each field check in turn, and every failed field
 * adds one message to a shared dictionary keyed by Error. It returns that dictionary, and an empty
 * result means every check passed. The birthday check runs only when the current channel requires
 * demographic data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
    #region SeasonTableItems
    /// <summary>
    /// One row in a season's episode table. isTrailer and isExtra default to false and trailer_id
    /// and season_id default to null, so a plain episode row only needs its episode fields filled
    /// in.
    /// </summary>
    public class SeasonTableItems
    {
        public bool isTrailer = false;
        public bool isExtra = false;
        public string trailer_id = null;
        public string season_id = null;
        public string cu_entitlement_type_id;
        public string episodeTitle;
        public string duration;
        public string synopsis;
        public string episode_translation_id;
        public FilePath episodeThumbPath;
        public string episode_id;

        public string episode_number;
        public string episodeTitleWithNumber;

        public InsightData insights;
    }
    #endregion

    #region MediaTableItems
	public class EntitlementItem
	{
		public string title;
		public string id;
		public string showtype;
		public string imageUrl;
		public string translationId;
		public string synopsis;
		public string synopsisSeason;
		public bool isEpisode;
		public string seasonId;
		public string copyright;
		public string episodeNumber;
		public string seasonNumber;
		/// <summary>
		/// Image is typed as object, so any image representation fits here and readers must cast it
		/// back to the type that was stored.
		/// </summary>
		public object Image;
		public string episodeTranslationId;
		public List<string> episodeTranslationIdList;
		public string watchedAt;
	}

	public class LibraryItem
	{
		public string title;
		public string id;
		public string episodeTranslationId;
		public string seasonId;
		public List<string> episodeTranslationIdList;
		public LibraryItemType type;
		public FilePath thumbPath;
		public bool isDownloaded;
    }
	#endregion

	/// <summary>
	/// Carries an error reply: status_code as an int and status as a separate string, together with
	/// error and message texts.
	/// </summary>
	public class ErrorMessage
    {
        public int status_code;
        public string error;
        public string message;
        public string status;
    }

    #region RegisterValidator

    public class RegisterValidator
    {
        private string firstName;
        private string lastName;
        private string email;
        private string gender;
        private string password;
        private string confirmPassword;
        private string tncAccepted;
		private string birthday;

        /// <summary>
        /// Public and filled in place. Each check adds at most one entry per Error key, so Add
        /// never meets a duplicate within a single run.
        /// </summary>
        public Dictionary<Error, string> errorToMessageDict;

        /// <summary>
        /// Copies the model's values once, so setting properties on the RegisterModel afterwards
        /// has no effect on this validator.
        /// </summary>
        public RegisterValidator(RegisterModel r)
        {
            errorToMessageDict = new Dictionary<Error, string>();
            firstName = r.firstName;
            lastName = r.lastName;
            email = r.email;
            gender = r.gender;
            password = r.password;
			birthday = r.birthday;
            confirmPassword = r.password_confirmation;
            tncAccepted = r.terms_and_conditions;
        }


        public enum Error
        {
            FirstNameError,
            LastNameError,
            EmailError,
            GenderError,
            PasswordError,
            ConfirmPasswordError,
            TncError,
			BirthdayError,
        }

        /// <summary>
        /// Every call adds to the same dictionary. A second call on one instance would Add keys
        /// that are already present and throw ArgumentException, so use a new validator for each
        /// attempt.
        /// </summary>
        public Dictionary<Error, string> getErrorToMessageDict()
        {
            validateFirstName();
            validateLastName();
            validateEmail();
            validatePassword();
            validateTermsAndConditions();
            
			// The result of User.getCurrentChannel() is dereferenced here, so it must not be null
			// when validation runs.
			if(User.getCurrentChannel().isDemographicRequired){
				validateBirthday();
			}
            
            return errorToMessageDict;
        }

        private void validateFirstName()
        {
            if (String.IsNullOrWhiteSpace(firstName))
            {
                errorToMessageDict.Add(Error.FirstNameError, Constants.REGISTER_FIRST_NAME_EMPTY_ERROR);
            }
        }

        private void validateLastName()
        {
            if (String.IsNullOrWhiteSpace(lastName))
            {
                errorToMessageDict.Add(Error.LastNameError, Constants.REGISTER_LAST_NAME_EMPTY_ERROR);
            }
        }

        private void validateEmail()
        {
            if (String.IsNullOrWhiteSpace(email))
            {
                errorToMessageDict.Add(Error.EmailError, Constants.REGISTER_EMAIL_EMPTY_ERROR);
            }
            else
            {
                if (!DecoupledUtilities.EmailChecker.IsValidEmail(email))
                {
                    errorToMessageDict.Add(Error.EmailError, Constants.REGISTER_EMAIL_INVALID_ERROR);
                }
            }
        }

        private void validateGender()
        {
            // Only null fails this check; an empty or blank string passes.
            if (gender == null)
            {
                errorToMessageDict.Add(Error.GenderError, Constants.REGISTER_GENDER_EMPTY_ERROR);
            }
        }

		private void validateBirthday(){
			// Whitespace-only input counts as missing, for example "  ".
			if (String.IsNullOrWhiteSpace(birthday))
			{
				errorToMessageDict.Add(Error.BirthdayError, Constants.REGISTER_BIRTHDAY_EMPTY_ERROR);
			}
		}

        /// <summary>
        /// The confirmation is checked only when a password was given. A blank password therefore
        /// yields one PasswordError and no ConfirmPasswordError.
        /// </summary>
        private void validatePassword()
        {
            if (String.IsNullOrWhiteSpace(password))
                errorToMessageDict.Add(Error.PasswordError, Constants.REGISTER_PASSWORD_EMPTY_ERROR);
            else
                validateConfirmPassword();
        }

        private void validateConfirmPassword()
        {
            if (String.IsNullOrWhiteSpace(confirmPassword))
            {
                errorToMessageDict.Add(Error.ConfirmPasswordError, "Please enter your password again.");
            }
            else
            {
                // password is non-blank at this point, so Equals is never called on null. The
                // comparison is ordinal and case-sensitive, so "abc" against "ABC" adds an error.
                if (!password.Equals(confirmPassword))
                {
                    errorToMessageDict.Add(Error.ConfirmPasswordError, "Passwords don't match.");
                }
            }
        }

        private void validateTermsAndConditions()
        {
            // Only the exact string "0" counts as not accepted; null, "" and "1" all pass.
            if (tncAccepted == "0")
            {
                errorToMessageDict.Add(Error.TncError, Constants.REGISTER_TNC_ERROR);
            }
        }

    }

    #endregion
}
