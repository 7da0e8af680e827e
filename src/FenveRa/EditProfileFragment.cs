/*
 * Shows one profile in an editable form and saves changes through ProfileApi. setFormData fills
 * the fields, sliders and photo from an EditProfileFormModel and must run before
 * getCurrentFormData, saving, the date picker or the viewing-history button, since each of these
 * reads the stored model; showEmptyProfileMessage swaps the form for a message instead.
 * saveProfileDetails builds an UpdateProfileModel from the widgets and validates it, marking
 * failing fields or else sending the update, with slider restrictions added only for profiles
 * subscribed to parental controls. Results go back to the hosting activity through
 * EditProfileCallback.
 */
using System;
using System.Reactive;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics;
using Square.Picasso;
using Utilities;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;

namespace FenveRa
{
	public class EditProfileFragment : ProfileFormFragment, SeekBar.IOnSeekBarChangeListener
	{
		/// <summary>
		/// Implemented by the hosting activity; OnCreate casts Activity to ProfileSettingsActivity,
		/// so a host of any other type throws InvalidCastException there.
		/// </summary>
		public interface EditProfileCallback {
			void onProfileUpdated(int profileId);
			void onEmptyProfileClicked();
			void onViewingHistoryClicked(string profileId, string profileName);
		}

		EditProfileCallback callback;
		EditProfileFormModel currentFormData;
		/// <summary>
		/// Birthday being edited: set from the loaded model, then replaced when a date is picked,
		/// while currentFormData.birthday keeps the loaded value.
		/// </summary>
		DateTime currentBirthday;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			callback = (ProfileSettingsActivity) this.Activity;
		}
			
		public override void initializeLayout ()
		{
			base.initializeLayout ();

			this.btnViewingHistory.RoundedCornerWithTertiary();

		    tvEmptyProfileMessage.applyRoundedCorners(Color.White);
		    // SetAlpha takes 0 to 255, so 30 leaves the white rounded background only faintly
		    // visible.
		    tvEmptyProfileMessage.Background.SetAlpha(30);

            // The viewing-history button shows only in a ChannelPartner build whose partner is one
            // of these five; every other build hides it with Gone, so it takes no space.
            var channelPartners = new List<ChannelPartner>
            {
                ChannelPartner.MiriLix,
                ChannelPartner.Resonate,
                ChannelPartner.ElimNZ,
                ChannelPartner.CRC,
                ChannelPartner.FocusOnTheFamily
            }.ToList();
            if (BuildConfig.buildType == BuildType.ChannelPartner && channelPartners.Contains(BuildConfig.channelPartner))
            {
                btnViewingHistory.Visibility = ViewStates.Visible;
            }
            else 
            {
                btnViewingHistory.Visibility = ViewStates.Gone;
            }
            // Starting labels for the four sliders until setFormData writes the profile's own
            // values.
            tvLanguageValue.Text = "1";
            tvViolenceValue.Text = "1";
            tvSexValue.Text = "1";
            tvAdultValue.Text = "1";
		}


		public void setFormData(EditProfileFormModel formData)
		{
			// Undoes showEmptyProfileMessage, so the form is visible again whenever a profile is
			// loaded.
			tvEmptyProfileMessage.Visibility = ViewStates.Gone; 
			editLayoutWrapper.Visibility = ViewStates.Visible;

			this.tvBday.RequestFocus ();
			this.currentFormData = formData; 
			this.currentBirthday = formData.birthday;

			if (UtilAndroid.isTablet()) {
				// On tablets the scroll view animates over 500 ms until the top of the edit layout
				// reaches the top of the view.
				var scrollAnimator = ObjectAnimator.OfInt (scrollView, "scrollY", new int[] { this.editLayoutWrapper.Top });
				scrollAnimator.SetDuration (500);
				scrollAnimator.Start ();      
			}

			etFirst.Text = formData.firstName;
			etLast.Text = formData.lastName;

			// DateTime.MinValue means no birthday, so the label is cleared.
			if (formData.birthday != DateTime.MinValue) {
				tvBday.Text = DecoupledUtilities.DateTimeUtil.FormatDate (formData.birthday, "yyyy/MM/dd");
			} else {
				tvBday.Text = "";
			}

			etFirst.ClearFocus();

			if (formData.dpByteArray == null) {
				Picasso.With (Activity).Load (formData.displayUrl)
				.Fit ().CenterCrop ().Transform (new CircleTransformation ())
				.Into (this.imgDisplayPhoto);
			} else {
				// Keeping the bytes means a later save uploads this photo; when only a URL is
				// given, dpByteArray is left as it was.
				this.dpByteArray = formData.dpByteArray;

				Bitmap image = BitmapFactory.DecodeByteArray (
					formData.dpByteArray, 0,
					formData.dpByteArray.Length);

				this.imgDisplayPhoto.SetImageBitmap (image);
			}
				
			// Any value other than "m" or "f" leaves both radio buttons unchecked.
			if (formData.gender == "m") {
				rbMale.Checked = true;
				rbFemale.Checked = false;
			} else if (formData.gender == "f") {
				rbMale.Checked = false;
				rbFemale.Checked = true;
			} else {
				rbMale.Checked = false;
				rbFemale.Checked = false;
			}

			cbAdmin.Checked = formData.canAdmin;


			this.tvLanguageValue.Text = formData.insights.language.ToString();
			this.tvViolenceValue.Text = formData.insights.violence.ToString();
			this.tvSexValue.Text = formData.insights.sexual.ToString();
			this.tvAdultValue.Text = formData.insights.adult.ToString();

			// Progress is the stored level times 20, so a language level of 3 sets progress 60,
			// while the label above shows 3.
			sbLanguage.Progress = formData.insights.language * 20;
			sbViolence.Progress = formData.insights.violence * 20;
			sbSex.Progress = formData.insights.sexual * 20;
			sbAdult.Progress = formData.insights.adult * 20;

			if (!formData.subscribedToParentalControls) {
				this.disableRestrictions ();
			}
		}

		public EditProfileFormModel getCurrentFormData() {
			// Names, PIN fields, admin flag and slider values come from the widgets, and each
			// slider value is parsed from the label sliderMap pairs with it. The id, photo URL and
			// subscription flag come from the loaded model.
			EditProfileFormModel profileDetails = new EditProfileFormModel() {
				profileId = this.currentFormData.profileId,
				firstName = this.etFirst.Text,
				lastName = this.etLast.Text,
				birthday = currentBirthday,
				displayUrl = this.currentFormData.displayUrl,
				pin = this.etPin.Text,
				pinConfirm = this.etPinConfirm.Text,
				insights = new InsightsModel () {
					language = Convert.ToInt32 (sliderMap [this.sbLanguage].Text),
					violence = Convert.ToInt32 (sliderMap [this.sbViolence].Text),
					sexual = Convert.ToInt32 (sliderMap [this.sbSex].Text),
					adult = Convert.ToInt32 (sliderMap [this.sbAdult].Text)
				},
				canAdmin = this.cbAdmin.Checked,
				subscribedToParentalControls = this.currentFormData.subscribedToParentalControls,
				dpByteArray = this.dpByteArray
			};

			// With neither radio button checked, gender is not assigned here.
			if (rbMale.Checked) {
				profileDetails.gender = "m";
			} else if (rbFemale.Checked) {
				profileDetails.gender = "f";
			}

			return profileDetails;

			}
		public override void registerListeners() {
			base.registerListeners ();

			this.btnViewingHistory.Click += (object sender, System.EventArgs e) => {
				// With no connection the click does nothing further and the callback is not
				// called.
				if (!UtilAndroid.hasInternet(this.Activity, true)) {
					return;
				}
				// Passes the loaded first name, not any edit typed since.
				this.callback.onViewingHistoryClicked(this.currentFormData.profileId, this.currentFormData.firstName);
			};

			this.tvEmptyProfileMessage.Click += (object sender, System.EventArgs e) => {
				this.callback.onEmptyProfileClicked();
			};
		}

		public void showEmptyProfileMessage() {
			this.tvEmptyProfileMessage.Visibility = ViewStates.Visible;
			this.editLayoutWrapper.Visibility = ViewStates.Gone;
		 }

		protected override void showDatePickerDialog() {
			// The picker opens on the birthday from the loaded model, and the chosen date comes
			// back through onDateSelected.
			DatePickerFragment dialog = new DatePickerFragment (onDateSelected, this.currentFormData.birthday);
			dialog.Show (this.Activity.SupportFragmentManager, "datepicker_fragment");
		}

		void onDateSelected(DateTime dt) {
			// Stored separately so getCurrentFormData returns the picked date while the label
			// shows it as yyyy/MM/dd.
			currentBirthday = dt;
			tvBday.Text = DecoupledUtilities.DateTimeUtil.FormatDate (dt, "yyyy/MM/dd");
		}

		/// <summary>
		/// Nothing is sent unless the validator reports no errors at all.
		/// </summary>
		public void saveProfileDetails() {

			string gender = "";
			if (rbMale.Checked) {
				gender = "m";
			} else if (rbFemale.Checked) {
				gender = "f"; 
			}

			String canAdmin = this.cbAdmin.Checked ? "1" : "0";

			// Blank or whitespace-only PIN entries are sent as null rather than as text.
			String pin = string.IsNullOrWhiteSpace (etPin.Text) ? null : etPin.Text;
			String pinConfirm = string.IsNullOrWhiteSpace (etPinConfirm.Text) ? null : etPinConfirm.Text;

			String profilePicture = dpByteArray != null ? Convert.ToBase64String (dpByteArray) : null;

			UpdateProfileModel profileModel = new UpdateProfileModel () {
				firstName = this.etFirst.Text,
				lastName = this.etLast.Text,
				dateOfBirth = this.tvBday.Text,
				gender = gender,
				canAdministrateAccount = canAdmin,
				profilePicture = profilePicture,
				pin = pin,
				confirmPin = pinConfirm
			};
			 
			var profileValidator = new ProfileValidator (profileModel);

			// Errors without an entry here are only written to the console; they still count
			// toward the dialog text.
			var errorControlMap = new Dictionary<ProfileValidator.ProfileError, EditText> {
				{ ProfileValidator.ProfileError.FirstNameError, etFirst },
				{ ProfileValidator.ProfileError.LastNameError, etLast },
				{ ProfileValidator.ProfileError.PinError, etPin },
				{ ProfileValidator.ProfileError.ConfirmPinError, etPinConfirm }
			};

			var errors = profileValidator.validateProfileDetails ();

			var errStr = "";
			if (errors.Count > 0) {
				foreach (var err in errors) {
					if (errorControlMap.ContainsKey (err.Key)) {
						errorControlMap [err.Key].Error = errors [err.Key];
					} else {
						Console.WriteLine ("Key not found: " + err.Key.ToString());
					}

					if (errors [err.Key] != null) {
						errStr += (errors [err.Key] + "\n");
					}
				}

				// If every error message is null, errStr stays empty, so no dialog shows and the
				// method ends without saving, because the request is sent only from the else
				// branch.
				if (!string.IsNullOrEmpty (errStr)) {
					UtilAndroid.showDefaultDialog (this.Activity, "Please Complete Your Profile", errStr);
					return;
				}
			} else {

				if (currentFormData.subscribedToParentalControls) {
					var language = Convert.ToInt32 (sliderMap [this.sbLanguage].Text);
					var violence = Convert.ToInt32 (sliderMap [this.sbViolence].Text);
					var sex = Convert.ToInt32 (sliderMap [this.sbSex].Text);
					var adult = Convert.ToInt32 (sliderMap [this.sbAdult].Text);

					// Each slider value is sent under its own fixed restriction type id, in the
					// order language, violence, sex, adult.
					var restrictions = new List<RestrictionsDataForPayload> {
					new RestrictionsDataForPayload { profileRestrictionTypeId = 65001, restrictionValue = language },
					new RestrictionsDataForPayload { profileRestrictionTypeId = 65002, restrictionValue = violence },
					new RestrictionsDataForPayload { profileRestrictionTypeId = 65003, restrictionValue = sex },
					new RestrictionsDataForPayload { profileRestrictionTypeId = 65004, restrictionValue = adult }
				};
					profileModel.restrictions = restrictions;
				}

				ProgressDialog dialog = new ProgressDialog(this.Activity);
				dialog.SetMessage("Saving changes");
				dialog.Show();

				var profileUpdated = ProfileApi.getProfileUpdateObservable (
									data: profileModel,
									profileId: this.currentFormData.profileId,
									userId: User.getUserId(),
									type: ErrorHandleType.Both
								);

                // Items from the observable are ignored; the progress dialog is dismissed only on
                // error or on completion, and completion alone reports success.
                addSubscription(
					profileUpdated.applySchedulers()
					   .Subscribe(
						   (Unit unit) => {
							   // nothing needed
						   },
						   error => {
							   // A failed request is shown on the error bus; a refused one (400) is not, so
							   // the reason the server gives is shown here. The progress dialog goes either way.
							   dialog.Dismiss();
							   if (JsonUtil.IsValidJsonObject(error.Message))
								   UtilAndroid.showDefaultDialog(this.Activity, "Please Complete Your Profile", JsonUtil.ParseObjectFromJson<ErrorMessage>(error.Message).message);
						   },
						   () => {
							   dialog.Dismiss();
							   UtilAndroid.showDefaultDialog(this.Activity, "Profile Updated", "Your profile has been updated");
							   // The callback takes an int, so the profile id string must parse as
							   // one or Int32.Parse throws here.
							   this.callback.onProfileUpdated(Int32.Parse(this.currentFormData.profileId));
						   }
				   	)
               );
			}
		}
	}
}
