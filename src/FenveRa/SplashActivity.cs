using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The launcher: checks that this version of the app is still supported, then loads the build's
    /// channel on the first run (or lets the user pick an organisation), or refreshes the stored one,
    /// and opens the main screen with the launch extras (for a protected channel, only to its members).
    /// </summary>
    [Activity(Label = "FenveRa", MainLauncher = true)]
    public class SplashActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(new ProgressBar(this));
            var version = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            // Defer: with no server, the check's own request throws as it is made.
            System.Reactive.Linq.Observable.Defer(() => VersionCheckRepository.Instance.getVersionChecker(version, BuildConfigUtil.getChannelPartnerId()))
                .applySchedulers().Subscribe(check =>
            {
                if (check.isExpired)
                {
                    new AlertDialog.Builder(this).SetTitle("Update required").SetMessage("This version of the app is no longer supported. Please update it to continue.")
                        .SetCancelable(false).SetPositiveButton("Update", (s, e) => UtilAndroid.OpenUrlInBrowser(this, check.appStoreLink)).Show();
                }
                else
                {
                    start();
                }
            }, error => startWithoutServer());
        }

        /// <summary>
        /// The check could not be made: a later run opens the stored channel in offline mode, a first run asks for a connection.
        /// </summary>
        void startWithoutServer()
        {
            if (User.getOrganisationChannel() == null)
            {
                UtilAndroid.showDefaultDialog(this, Constants.CONNECT_TO_INTERNET_TITLE, Constants.CONNECT_TO_INTERNET_MESSAGE);
                return;
            }
            OfflineHelper.IsOfflineMode = true;
            start();
        }

        /// <summary>
        /// A later run starts from the organisation's own channel, even when a tab of another channel was the last one open,
        /// and sends the stored login's token again, as the login set it.
        /// </summary>
        void start()
        {
            if (User.isLoggedIn)
            {
                RestClient.setAuthenticationTokenHeader(User.getToken());
            }
            var channel = User.getOrganisationChannel();
            if (channel != null)
            {
                User.saveCurrentChannel(channel);
                if (OfflineHelper.IsOfflineMode)
                {
                    new ChannelInitializer(channel.id, PreferencesHelperAndroid.getInstance()).init(channel, User.getCurrentSubcription(), User.getCurrentTheme());
                }
                else
                {
                    StartService(new Intent(this, typeof(StartupService)));
                }
                openMainScreen();
            }
            else if (BuildConfigUtil.isChannelGroupApp())
            {
                StartActivity(typeof(OrgSelectActivity));
                Finish();
            }
            else if (UtilAndroid.hasInternet(this, true))
            {
                new ChannelInitializer(BuildConfigUtil.getChannelPartnerId(), PreferencesHelperAndroid.getInstance())
                    .OnChannelSelected(FirebaseRegistrationHelper.getRegistrationToken(this), openMainScreen);
            }
        }

        /// <summary>
        /// A protected channel opens only for a logged-in member.
        /// </summary>
        void openMainScreen()
        {
            var channel = User.getCurrentChannel();
            if (!channel.protectedChannel.ToBool())
            {
                open();
            }
            else if (!User.isLoggedIn)
            {
                LoginHelper.createLoginHelper(this, BuildConfig.productType, false).showAskForLoginDialog(channel.name + " is for its members: please log in to open it.", "Close", null);
            }
            else
            {
                MembershipApi.CheckMembershipNumber(channel.id, User.getUserId()).applySchedulers().Subscribe(unit => open(),
                    error => UIUtilAndroid.ShowInputMembershipNoDialog(this, "Update Membership Number", "Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation.", false, openMainScreen, leave));
            }
        }

        /// <summary>
        /// Cancel on the membership gate leaves it: a group build goes back to its organisation picker, a single-channel build closes.
        /// </summary>
        void leave()
        {
            if (BuildConfigUtil.isChannelGroupApp())
            {
                StartActivity(typeof(OrgSelectActivity));
            }
            Finish();
        }

        void open()
        {
            StartActivity(new Intent(this, typeof(NavigationActivity)).PutExtras(Intent));
            Finish();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Splash;
        }
    }
}
