/*
 * Builds a family profile form entirely in code inside a scroll view and, when used as it is,
 * posts a new profile to the server. OnCreateView creates every view and fills sliderMap in a
 * fixed order: language, violence, sexual themes, then adult themes. It then calls the virtual
 * initializeLayout and registerListeners, which subclasses can override to change what is shown
 * and wired. A slider's position among sliderMap's keys is its restriction index, so slider i is
 * restriction type 65001 + i, both when recommendations arrive and when the payload is built.
 * Network calls go through addSubscription and are disposed together in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// A family profile's form: names, birthday, gender, PIN, admin right and the four content
    /// restriction sliders (level = progress / 20). On its own it adds a new profile.
    /// </summary>
    public class ProfileFormFragment : BaseFragment, SeekBar.IOnSeekBarChangeListener
    {
        protected ScrollView scrollView;
        protected LinearLayout editLayoutWrapper;
        protected TextView tvEmptyProfileMessage, tvBday, tvLanguageValue, tvViolenceValue, tvSexValue, tvAdultValue;
        protected EditText etFirst, etLast, etPin, etPinConfirm;
        protected SeekBar sbLanguage, sbViolence, sbSex, sbAdult;
        protected RadioButton rbMale, rbFemale;
        protected CheckBox cbAdmin;
        protected ImageView imgDisplayPhoto;
        protected Button btnViewingHistory;
        protected byte[] dpByteArray;
        /// <summary>
        /// Pairs each slider with the label that shows its level; the code finds a slider's
        /// restriction type by its position among these keys.
        /// </summary>
        protected Dictionary<SeekBar, TextView> sliderMap;
        /// <summary>
        /// Holds every subscription made through addSubscription; Clear in OnDestroy disposes them
        /// all and leaves the collection usable.
        /// </summary>
        readonly CompositeDisposable subscriptions = new CompositeDisposable();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            scrollView = new ScrollView(Context);
            var layout = new LinearLayout(Context);
            scrollView.AddView(layout);
            layout.AddView(tvEmptyProfileMessage = new TextView(Context) { Text = "Choose a profile to edit, or tap here to add one.", Visibility = ViewStates.Gone });
            layout.AddView(editLayoutWrapper = new LinearLayout(Context));
            editLayoutWrapper.AddView(imgDisplayPhoto = new ImageView(Context));
            editLayoutWrapper.AddView(etFirst = new EditText(Context) { Hint = "First name" });
            editLayoutWrapper.AddView(etLast = new EditText(Context) { Hint = "Last name" });
            // The birthday field is an EditText held in a TextView field; tapping it opens the
            // date picker, and its text is sent as the date of birth exactly as it stands.
            editLayoutWrapper.AddView(tvBday = new EditText(Context) { Hint = "Birthday (yyyy/MM/dd)" });
            var gender = new RadioGroup(Context);
            gender.AddView(rbMale = new RadioButton(Context) { Text = "Male" });
            gender.AddView(rbFemale = new RadioButton(Context) { Text = "Female" });
            editLayoutWrapper.AddView(gender);
            editLayoutWrapper.AddView(etPin = new EditText(Context) { Hint = "PIN" });
            editLayoutWrapper.AddView(etPinConfirm = new EditText(Context) { Hint = "Confirm PIN" });
            editLayoutWrapper.AddView(cbAdmin = new CheckBox(Context) { Text = "Can administer the account" });
            // Each entry creates a slider and its value label in one step; the order of these
            // entries fixes the restriction type ids 65001 to 65004 used by onBirthdayPicked and
            // addProfile.
            sliderMap = new Dictionary<SeekBar, TextView>
            {
                { sbLanguage = addSlider("Language", tvLanguageValue = new TextView(Context)), tvLanguageValue },
                { sbViolence = addSlider("Violence", tvViolenceValue = new TextView(Context)), tvViolenceValue },
                { sbSex = addSlider("Sexual themes", tvSexValue = new TextView(Context)), tvSexValue },
                { sbAdult = addSlider("Adult themes", tvAdultValue = new TextView(Context)), tvAdultValue }
            };
            editLayoutWrapper.AddView(btnViewingHistory = new Button(Context) { Text = "Viewing History" });
            // Both must run after every view exists, because they read sliderMap and
            // btnViewingHistory.
            initializeLayout();
            registerListeners();
            return scrollView;
        }

        /// <summary>
        /// Appends the label, the slider and its value view in that order. The SeekBar keeps the
        /// platform default maximum of 100, which, divided by 20, gives levels 0 to 5.
        /// </summary>
        SeekBar addSlider(string label, TextView value)
        {
            var slider = new SeekBar(Context);
            editLayoutWrapper.AddView(new TextView(Context) { Text = label });
            editLayoutWrapper.AddView(slider);
            editLayoutWrapper.AddView(value);
            return slider;
        }

        /// <summary>
        /// A new profile has no history, so the button is hidden, and each value label starts at 0
        /// to match the sliders' starting progress.
        /// </summary>
        public virtual void initializeLayout()
        {
            btnViewingHistory.Visibility = ViewStates.Gone;
            foreach (var value in sliderMap.Values)
                value.Text = "0";
        }

        public virtual void registerListeners()
        {
            foreach (var slider in sliderMap.Keys)
                slider.SetOnSeekBarChangeListener(this);
            tvBday.Click += (s, e) => showDatePickerDialog();
        }

        protected virtual void showDatePickerDialog()
        {
            new DatePickerFragment(onBirthdayPicked, DateTime.Today.AddYears(-10)).Show(Activity.SupportFragmentManager, "datepicker_fragment");
        }

        void onBirthdayPicked(DateTime date)
        {
            tvBday.Text = DateTimeUtil.FormatDate(date, "yyyy/MM/dd");
            // Whole years since the birthday, less one if this year's birthday is still ahead. For
            // a birthday in August when today is in May, 14 years on: today moved back into the
            // birth year falls in May, the August birthday is later, so the age is 14 - 1 = 13.
            var age = DateTime.Today.Year - date.Year - (date > DateTime.Today.AddYears(date.Year - DateTime.Today.Year) ? 1 : 0);
            // The server's recommendations for that age move the sliders. restrictionTypeId -
            // 65001 picks the slider by position, and the value times 20 sets its progress, so
            // value 3 gives progress 60 and OnProgressChanged shows 3. Ids must lie between 65001
            // and 65004, because ElementAt throws outside that range.
            addSubscription(ProfileApi.GetRestrictionsRecommendationObservable(age).applySchedulers().Subscribe(entries =>
            {
                foreach (var entry in entries)
                    sliderMap.Keys.ElementAt(entry.restrictionTypeId - 65001).Progress = entry.restrictionValue * 20;
            }));
        }

        /// <summary>
        /// Locks every slider at its current level without changing any value.
        /// </summary>
        protected void disableRestrictions()
        {
            foreach (var slider in sliderMap.Keys)
                slider.Enabled = false;
        }

        protected void addSubscription(IDisposable subscription)
        {
            subscriptions.Add(subscription);
        }

        /// <summary>
        /// Builds the payload from the form as it stands, validates it together with the
        /// confirm-PIN text, and posts only when the validator returns no errors.
        /// </summary>
        public void addProfile()
        {
            var profile = new AddProfileModel
            {
                userId = User.getUserId(), firstName = etFirst.Text, lastName = etLast.Text, dateOfBirth = tvBday.Text,
                gender = rbMale.Checked ? "m" : rbFemale.Checked ? "f" : "", canAdministrateAccount = cbAdmin.Checked ? "1" : "0", pin = etPin.Text,
                restrictions = sliderMap.Keys.Select((s, i) => new RestrictionsDataForPayload { profileRestrictionTypeId = 65001 + i, restrictionValue = s.Progress / 20 }).ToList()
            };
            var errors = new ProfileValidator(profile, etPinConfirm.Text).validateProfileDetails();
            if (errors.Count > 0)
            {
                // All validator messages appear in one dialog, one per line, and nothing is sent.
                UtilAndroid.showDefaultDialog(Activity, "Please Complete Your Profile", string.Join("\n", errors.Values));
                return;
            }
            // Items are ignored. On completion a dialog confirms the add and the host reloads its
            // profile list, so this form must be hosted by a ProfileSettingsActivity.
            addSubscription(ProfileApi.getAddProfileObservable(profile).applySchedulers().Subscribe(_ => { }, () =>
            {
                UtilAndroid.showDefaultDialog(Activity, "Profile Added", profile.firstName + " has been added");
                ((ProfileSettingsActivity)Activity).loadProfiles();
            }));
        }

        public override void OnDestroy()
        {
            subscriptions.Clear();
            base.OnDestroy();
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            // Runs for drags and for programmatic changes alike, so the label also follows
            // recommendations. Integer division means progress 59 shows 2.
            sliderMap[seekBar].Text = (progress / 20).ToString();
        }

        public void OnStartTrackingTouch(SeekBar seekBar) { }

        public void OnStopTrackingTouch(SeekBar seekBar) { }
    }
}
