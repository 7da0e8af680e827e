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
            VersionCheckRepository.Instance.getVersionChecker(version, BuildConfigUtil.getChannelPartnerId()).applySchedulers().Subscribe(check =>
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
            });
        }

        void start()
        {
            if (User.getCurrentChannel() != null)
            {
                StartService(new Intent(this, typeof(StartupService)));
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
                UtilAndroid.showDefaultDialog(this, Constants.ASK_FOR_LOGIN_TITLE, channel.name + " is for its members: please log in to open it.");
            }
            else
            {
                MembershipApi.CheckMembershipNumber(channel.id, User.getUserId()).applySchedulers().Subscribe(unit => open(),
                    error => UtilAndroid.showDefaultDialog(this, "Update Membership Number", "Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation."));
            }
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
