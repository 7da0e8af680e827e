/*
 * Decides what a navigation button does when it is clicked. Buttons that open another activity, a
 * menu or a dialog, or that change session state, are handled in the switch and return false.
 * Every other type gets its page from NavButtonManager. The channel that page belongs to is looked
 * up and made current, and then the page is shown as a bottom tab or as a replacement page.
 * Channel switches go through loadChannel, which initializes the chosen channel and restarts the
 * main screen.
 */
using System;
using System.Linq;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// What a tab, tile or menu button does: opens its page in the channel the page belongs to, opens
    /// the organisation picker, or switches to another channel.
    /// </summary>
    public class NavButtonClickLogic
    {
        readonly NavigationActivity navActivity;
        readonly NavButton button;
        readonly SystemConfig config;

        public NavButtonClickLogic(NavigationActivity navActivity, NavButton button, SystemFunction functions, SystemConfig config)
        {
            this.navActivity = navActivity;
            this.button = button;
            this.config = config;
        }

        /// <summary>
        /// True when the button's page opens, so that its tab becomes the selected one.
        /// </summary>
        public bool OnClick()
        {
            // Every case here returns false, so these buttons never become the selected tab.
            switch (button.type)
            {
                case ButtonType.OrgSelect:
                    navActivity.StartActivity(typeof(OrgSelectActivity));
                    return false;
                case ButtonType.SwitchChannel:
                    // Loads the user's channels and shows them as a menu titled with the button's
                    // label; picking one loads that channel as the second channel, not the master.
                    ChannelRepository.Instance.getCustomerChannels(User.getUserId()).applySchedulers().Subscribe(channels =>
                        navActivity.showMenu(button.label, channels.Select(c => (c.name, (Action)(() => loadChannel(c.id, false))))));
                    return false;
                case ButtonType.ReturnToMasterChannel:
                    // Loads the build's channel partner id with master set.
                    loadChannel(BuildConfigUtil.getChannelPartnerId(), true);
                    return false;
                case ButtonType.Login:
                    LoginHelper.createLoginHelper(navActivity, BuildConfig.productType, false).showLoginDialog();
                    return false;
                // This case has a when-guard. A logged-out user gets the login prompt and false. A
                // logged-in user skips the case, leaves the switch and gets the shopping list page
                // below.
                case ButtonType.ShoppingList when !LoginHelper.IsLoggedInOrPopDialog(navActivity, TextConstants.MESSAGE_LOGIN_TO_USE_FEATURE):
                    return false;
                case ButtonType.Logout:
                    // Clears user settings and the carousel cache, so no cached carousel data
                    // remains, then restarts the main screen.
                    UtilAndroid.resetUserSettings(true);
                    CarouselApi.clearCache();
                    UtilAndroid.StartNavigationActivity(navActivity);
                    return false;
                case ButtonType.FamilyProfiles:
                    navActivity.StartActivity(typeof(ProfileSettingsActivity));
                    return false;
                case ButtonType.SwitchProfile:
                    new VodLoginHelper(navActivity, true).switchProfiles();
                    return false;
                case ButtonType.Note:
                    navActivity.showMenu(button.label, new (string, Action)[] { ("Published Notes", () => navActivity.replaceFragment(NoteListFragment.NewInstance(NoteType.Published), NoteListFragment.TAG)),
                        ("My Notes", () => navActivity.replaceFragment(NoteListFragment.NewInstance(NoteType.MyNote), NoteListFragment.TAG)),
                        (TextConstants.NEW_NOTE, () => navActivity.replaceFragment(NoteEditFragment.NewInstance(CreateNoteType.Create, null), "note_edit_fragment")) });
                    return false;
                case ButtonType.audiostream1:
                case ButtonType.audiostream2:
                    // Only the first configured item is used: its configItem becomes the episode
                    // name shown and its configValue the stream URL.
                    var stream = (button.type == ButtonType.audiostream1 ? config.audiostream1 : config.audiostream2)[0];
                    AVPlayerUtil.playAudio(navActivity, new AudioPlayModel { episode = new MiniMediaEpisode { name = stream.configItem }, contentUrl = stream.configValue });
                    return false;
            }
            // The page is created before the channel lookup, so the return value is known at once;
            // the page itself is shown later, when the channel observable emits.
            var fragment = NavButtonManager.createTab(button.type);
            ChannelManager.getChannelObservableForTab(button.type).applySchedulers().Subscribe(channel =>
            {
                ChannelManager.changeChannel(navActivity, channel);
                var tag = NavButtonManager.GetTagForButtonType(button.type);
                // A type that has a bottom tab switches to that tab; any other type replaces the
                // current content.
                if (navActivity.listBottomTabTags.Contains(tag))
                {
                    navActivity.showTab(fragment, tag);
                }
                else
                {
                    navActivity.replaceFragment(fragment, tag);
                }
            });
            // True as soon as a page exists, even though it is shown only after the channel lookup
            // completes.
            return fragment != null;
        }

        /// <summary>
        /// Makes the channel the current one, kept as the master or the second channel, and reopens the main screen.
        /// </summary>
        void loadChannel(string channelId, bool master)
        {
            // The loaded tuple's three items go unchanged to both the master-or-second step and
            // the common init.
            var initializer = new ChannelInitializer(channelId, PreferencesHelperAndroid.getInstance());
            initializer.getChannelInitializeObs().applySchedulers().Subscribe(loaded =>
            {
                if (master)
                {
                    // The master-or-second step always runs before init, with the same loaded
                    // values.
                    initializer.initMaster(loaded.Item1, loaded.Item2, loaded.Item3);
                }
                else
                {
                    initializer.initSecond(loaded.Item1, loaded.Item2, loaded.Item3);
                }
                initializer.init(loaded.Item1, loaded.Item2, loaded.Item3);
                // Restarts the main screen so that it opens on the newly initialized channel.
                UtilAndroid.StartNavigationActivity(navActivity);
            });
        }
    }
}
