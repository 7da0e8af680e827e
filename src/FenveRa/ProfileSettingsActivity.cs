/*
 * Hosts the family-profile screen: a row of profile buttons ending with Add Profile, a container
 * for one form fragment, and a Save button. loadProfiles fetches the account's profiles, records
 * them and their count, and rebuilds the row. Choosing a profile fetches its details and shows a
 * filled EditProfileFragment, while Add Profile shows a blank ProfileFormFragment. Save acts on
 * whichever form showForm placed last, so form must always match the fragment in the container.
 * Viewing history is fetched on request and shown in a dialog.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// My Family Profiles: the account's profiles (the chooser), and the form of the chosen profile
    /// or of a new one, with its viewing history.
    /// </summary>
    [Activity(Label = "My Family Profiles")]
    public class ProfileSettingsActivity : BaseActivity, EditProfileFragment.EditProfileCallback
    {
        /// <summary>
        /// Holds the fetched profile list that profileSelected indexes into, and whether a profile
        /// is chosen or a new one is being added.
        /// </summary>
        readonly ProfileChooserState chooserState = new ProfileChooserState();
        readonly ProfileContainerTwoState containerState = new ProfileContainerTwoState();
        LinearLayout chooser;
        FrameLayout container;
        /// <summary>
        /// The fragment now in the container; it is null until one is shown, and Save does nothing
        /// while it is null.
        /// </summary>
        ProfileFormFragment form;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var root = new LinearLayout(this);
            root.AddView(chooser = new LinearLayout(this));
            // A generated id gives the replace transactions in showForm a target.
            root.AddView(container = new FrameLayout(this) { Id = View.GenerateViewId() });
            var save = new Button(this) { Text = "Save" };
            save.Click += (s, e) =>
            {
                // An edit form saves changes to its profile; any other form adds a new one.
                if (form is EditProfileFragment edit)
                    edit.saveProfileDetails();
                else
                    form?.addProfile();
            };
            root.AddView(save);
            SetContentView(root);
            loadProfiles();
        }

        public void loadProfiles()
        {
            // Runs at start and again after every add or update, and each time it rebuilds the row
            // from scratch.
            ProfileApi.getProfilesObservable(User.getUserId()).applySchedulers().Subscribe(profiles =>
            {
                chooserState.setProfileList(profiles);
                User.saveProfileCount(profiles.Count);
                chooser.RemoveAllViews();
                // Each button captures its own index, which profileSelected looks up in
                // chooserState's list; that list is set at the top of this callback, before any
                // button exists.
                foreach (var (profile, i) in profiles.Select((p, i) => (p, i)))
                {
                    var button = new Button(this) { Text = profile.firstName };
                    button.Click += (s, e) => profileSelected(i);
                    chooser.AddView(button);
                }
                var add = new Button(this) { Text = "Add Profile" };
                add.Click += (s, e) => onEmptyProfileClicked();
                chooser.AddView(add);
            });
        }

        void profileSelected(int index)
        {
            chooserState.setStateProfileSelected(index);
            ProfileApi.getProfileDataObservable(chooserState.profiles[index].id, User.getUserId()).applySchedulers().Subscribe(profile =>
            {
                containerState.setStateEdit(EditProfileFormModel.createFormModel(profile, profile.gender, true));
                var edit = new EditProfileFragment();
                // showForm runs the transaction at once, so the fragment's views exist before
                // setFormData fills them.
                showForm(edit);
                edit.setFormData(containerState.formData);
            });
        }

        void showForm(ProfileFormFragment fragment)
        {
            form = fragment;
            SupportFragmentManager.BeginTransaction().Replace(container.Id, fragment, null).Commit();
            // Executes the replace now instead of on a later pass of the main loop.
            SupportFragmentManager.ExecutePendingTransactions();
        }

        /// <summary>
        /// Any update reloads every profile, whatever the id.
        /// </summary>
        public void onProfileUpdated(int profileId)
        {
            loadProfiles();
        }

        public void onEmptyProfileClicked()
        {
            chooserState.setStateAdd();
            containerState.setStateAdd();
            showForm(new ProfileFormFragment());
        }

        public void onViewingHistoryClicked(string profileId, string profileName)
        {
            // The history is stored in containerState and shown one title per line with its show
            // type, or a fixed message when the list is empty.
            ProfileApi.getViewingHistoryObservable(profileId, User.GetCurrentChannelId()).applySchedulers().Subscribe(history =>
            {
                containerState.setStateViewingHistory(history, profileName);
                UtilAndroid.showDefaultDialog(this, profileName + "'s Viewing History",
                    history.Count == 0 ? "Nothing watched yet." : string.Join("\n", history.Select(h => h.title + " (" + h.showtype + ")")));
            });
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.ProfileSettings;
        }
    }
}
