/*
 * Builds the whole settings form in code with every section present, then, once the activity
 * exists, reads the push registration token and hands it to SettingsPresenter.Initialize. The
 * presenter chooses which sections are visible through the show and hide methods and supplies the
 * topics and the current quality. Destructive actions go through confirm, a two-button dialog
 * whose second button does nothing. Save reads the quality radios and the topic boxes kept in
 * topicBoxes and passes them, with the token, to the presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// Settings: notification topics, video quality, device reset, organisation and Norsania
    /// preferences, delete downloads and delete account; Save sends the topics left and the quality.
    /// </summary>
    public class SettingsFragment : BaseFragment, SettingsPresenter.IView
    {
        /// <summary>
        /// Each entry pairs the id that is saved and matched against the current preference with
        /// the radio's label; radios uses the same index order.
        /// </summary>
        static readonly (int id, string name)[] qualities = { (39001, "Standard"), (39002, "High"), (39003, "Best") };
        SettingsPresenter presenter;
        LinearLayout topics, quality;
        TextView tvDeviceReset;
        ProgressBar topicLoader;
        Button btnSave, btnDeviceReset, btnNorsania, btnChurch, btnDeleteDownloads, btnDeleteUser;
        /// <summary>
        /// Pairs each check box with its topic so save can map unchecked boxes back to topic ids;
        /// showTopics rebuilds it.
        /// </summary>
        readonly List<(CheckBox box, Topic topic)> topicBoxes = new List<(CheckBox, Topic)>();
        readonly RadioButton[] radios = new RadioButton[qualities.Length];
        /// <summary>
        /// Read once in OnActivityCreated and reused by every save.
        /// </summary>
        string token;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(topicLoader = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(topics = new LinearLayout(Context));
            // quality is a RadioGroup, so checking one radio clears the others; its first child is
            // a plain title, not a radio.
            layout.AddView(quality = new RadioGroup(Context));
            quality.AddView(new TextView(Context) { Text = "Video quality" });
            for (var i = 0; i < qualities.Length; i++)
                quality.AddView(radios[i] = new RadioButton(Context) { Text = qualities[i].name });
            layout.AddView(tvDeviceReset = new TextView(Context) { Text = Constants.SETTINGS_DEVICE_RESET_MSG });
            // Runs without confirmation; the message returned by the reset request is shown in a
            // dialog.
            layout.AddView(btnDeviceReset = button("Reset Devices", () =>
                SettingsApi.getDeviceResetObservable(User.getUserId()).applySchedulers().Subscribe(result => showDefaultDialog("Devices Reset", result.message))));
            layout.AddView(btnNorsania = button("Log out of Norsania", () => { NorsaniaUser.LogOut(); hideNorsaniaPrefs(); }));
            // Confirming starts OrgSelectActivity, which lets the user pick again.
            layout.AddView(btnChurch = button(SettingsPresenter.RESET_PREFERENCE_TITLE, () =>
                confirm(SettingsPresenter.RESET_PREFERENCE_TITLE, SettingsPresenter.RESET_PREFERENCE_MESSAGE, "Reset", () => Activity.StartActivity(typeof(OrgSelectActivity)))));
            layout.AddView(btnDeleteDownloads = button(SettingsPresenter.DELETE_DOWNLOAD_TITLE, () =>
                confirm(SettingsPresenter.DELETE_DOWNLOAD_TITLE, SettingsPresenter.DELETE_DOWNLOAD_MESSAGE, "Delete", () => DownloadUtil.deleteAllAssets(User.GetCurrentChannelId()))));
            layout.AddView(btnDeleteUser = button("Delete Account", () =>
                confirm("Delete Account", "Are you sure you want to delete your account?", "Delete", deleteUser)));
            layout.AddView(btnSave = button("Save", save));
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            token = FirebaseRegistrationHelper.getRegistrationToken(Activity);
            presenter = new SettingsPresenter(this, PushNotificationRepository.Instance, NavDelegate.getInstance().functions);
            presenter.Initialize(token);
        }

        Button button(string text, Action click)
        {
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) => click();
            return button;
        }

        void confirm(string title, string message, string yes, Action action)
        {
            // The first button runs the action; the second only closes the dialog through an empty
            // callback.
            UtilAndroid.ShowSupportDialog(Activity, new CustomDialogFragment.Builder(title, message).firstButton(yes, action)
                .secondButton(SettingsPresenter.DO_NOT_DELETE_BUTTON_TEXT, () => { }).build(), true);
        }

        void deleteUser()
        {
            // Once the deletion result arrives, the local user settings are reset and navigation
            // is restarted from the activity.
            SettingsApi.getDeleteUserObservable(User.getUserId()).applySchedulers().Subscribe(result =>
            {
                UtilAndroid.resetUserSettings(true);
                UtilAndroid.StartNavigationActivity(Activity);
            });
        }

        void save()
        {
            // picked is -1 when no radio is checked, and 0 is then sent as the quality id;
            // checking "High" sends 39002.
            var picked = Array.FindIndex(radios, r => r.Checked);
            // Only unchecked topics are collected, as string ids. With topic 5 checked and topic 7
            // unchecked, left is ["7"].
            var left = topicBoxes.Where(t => !t.box.Checked).Select(t => t.topic.id.ToString()).ToArray();
            presenter.savePreferences(picked < 0 ? 0 : qualities[picked].id, token, left, User.isLoggedIn);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Settings;
        }

        public void showUpdateSuccessDialog(string title, string message) => showDefaultDialog(title, message);

        public void showTopics(List<Topic> list)
        {
            // Views and pairs are both cleared so save never reads boxes left over from an earlier
            // list.
            topics.RemoveAllViews();
            topicBoxes.Clear();
            topics.AddView(new TextView(Context) { Text = "Notification topics" });
            foreach (var topic in list)
            {
                var box = new CheckBox(Context) { Text = topic.name, Checked = topic.subscribed };
                topicBoxes.Add((box, topic));
                topics.AddView(box);
            }
            topics.Visibility = ViewStates.Visible;
        }

        public void hideTopics() => topics.Visibility = ViewStates.Gone;
        public void showTopicLoader() => topicLoader.Visibility = ViewStates.Visible;
        public void hideTopicLoader() => topicLoader.Visibility = ViewStates.Gone;
        public void showSaveButton() => btnSave.Visibility = ViewStates.Visible;
        public void hideSaveButton() => btnSave.Visibility = ViewStates.Gone;
        public void showNorsaniaPrefs() => btnNorsania.Visibility = ViewStates.Visible;
        public void hideNorsaniaPrefs() => btnNorsania.Visibility = ViewStates.Gone;
        public void showDeleteUser() => btnDeleteUser.Visibility = ViewStates.Visible;
        public void hideDeleteUser() => btnDeleteUser.Visibility = ViewStates.Gone;
        public void showChurchPrefs() => btnChurch.Visibility = ViewStates.Visible;
        public void hideChurchPrefs() => btnChurch.Visibility = ViewStates.Gone;
        public void showDeleteDownloads() => btnDeleteDownloads.Visibility = ViewStates.Visible;
        public void hideDeleteDownloads() => btnDeleteDownloads.Visibility = ViewStates.Gone;
        /// <summary>
        /// The reset message and its button always show or hide together.
        /// </summary>
        public void showDeviceResetPrefs() => tvDeviceReset.Visibility = btnDeviceReset.Visibility = ViewStates.Visible;
        public void hideDeviceResetPrefs() => tvDeviceReset.Visibility = btnDeviceReset.Visibility = ViewStates.Gone;
        public void hideQualityPrefs() => quality.Visibility = ViewStates.Gone;

        public void showQualityPrefs(QualityPreference currentQualityPref)
        {
            quality.Visibility = ViewStates.Visible;
            // Checks the radio whose id matches the current preference. An id not listed in
            // qualities leaves every radio unchecked, and save would then send 0.
            for (var i = 0; i < qualities.Length; i++)
                radios[i].Checked = qualities[i].id == currentQualityPref.qualityId;
        }
    }
}
