/*
 * Finishes a login or registration by loading the user's profiles and then saving the session and
 * starting the next activity. With exactly one profile it goes straight on; otherwise a profile
 * selection dialog is shown, and profileSelected then opens a PIN dialog for the chosen profile.
 * pinSuccess either switches the profile in place or completes the full login. The profile and
 * currentDialog fields carry state between these steps: profileSelected should run before
 * pinSuccess, since pinSuccess dismisses whatever dialog is stored.
 * saveLoginDetailAndLaunchNextActivity first loads the customer's channels, then stores the
 * account, enables auto-login and picks the splash or navigation activity.
 */
using System;
using System.Reactive.Linq;
using AndroidX.Fragment.App;
using DecoupledUtilities;
using Utilities;
using Utilities.Api;
namespace FenveRa
{
    public class VodLoginHelper : LoginHelper
    {
        /// <summary>
        /// Set by loginSuccess and profileSelected; pinSuccess dismisses it.
        /// </summary>
        private DialogFragment currentDialog;
        private ProfilesData profile;
        /// <summary>
        /// Chooses the pinSuccess path and is passed on to the selection dialog.
        /// </summary>
        private bool changingProfile;

        public VodLoginHelper(BaseActivity navActivity, bool changingProfile) : base(navActivity)
        {
            this.changingProfile = changingProfile;
        }

        public override void loginSuccess(DialogFragment dialog) 
        { 
            currentDialog = dialog;
            var obs = ProfileApi.getProfilesObservable(User.getUserId());
            currentDialog.Dismiss();
            obs.applySchedulers().Subscribe(profiles => {
                // A null list stops the flow: no dialog, no navigation and no saved count.
                if(profiles != null)
                {
                    // Zero profiles, like two or more, leads to the selection dialog.
                    if(profiles.Count == 1)
                    {
                        profile = profiles[0];
                        saveLoginDetailAndLaunchNextActivity();
                    }
                    else
                    {
                        SelectProfileDialogFragment.newInstance(changingProfile).Show(activity.SupportFragmentManager, "profile_fragment");
                    }
                    User.saveProfileCount(profiles.Count);
                }
            });
        }
        public override void registerSuccess(DialogFragment dialog) 
        {
            dialog.Dismiss();
            ProfileApi.getProfilesObservable(User.getUserId()).applySchedulers().Subscribe(profiles => {
                
                // Uses the first profile without any selection dialog, whatever the count.
                profile = profiles[0];
                User.saveProfileCount(profiles.Count);
                saveLoginDetailAndLaunchNextActivity();
            });
        }

        public void switchProfiles()
        {
            // Leaves currentDialog as it was.
            SelectProfileDialogFragment.newInstance(changingProfile).Show(activity.SupportFragmentManager, "profile_fragment");
        }

        public void pinSuccess()
        {
            currentDialog.Dismiss();
            if (changingProfile)
            {
                User.saveCurrentProfileSettings(profile);
                CarouselApi.clearCache();
                UtilAndroid.StartNavigationActivity(activity);
            }
            else
            {
                saveLoginDetailAndLaunchNextActivity();
            }   
        }

        public void profileSelected(ProfilesData prof, DialogFragment dialog)
        {
            profile = prof;
            currentDialog = dialog;
            var fragment = new PinProfileDialogFragment(activity, this, prof.firstName, prof.id);
            fragment.Show(activity.SupportFragmentManager, "profile_fragment");
        }

        private void saveLoginDetailAndLaunchNextActivity()
        {
            // Everything below waits for the channel list, whose count is stored.
            VodChannelApi.getCustomerChannelsObservable(User.getUserId()).applySchedulers().Subscribe( channels => {
                var prefs = PreferencesHelperAndroid.getInstance();
                prefs.saveAccount(new Account { authToken = User.getToken(), userId = User.getUserId() });
                prefs.saveAutoLoginEnabled(true);

                User.isLoggedIn = true;
                User.saveCurrentProfileSettings(profile);
                User.saveChannelCount(channels.Count);
                CarouselApi.clearCache();

                // A current channel marked protected goes to the splash activity; any other goes
                // to navigation.
                if (User.getCurrentChannel().protectedChannel.ToBool() == true)
                {
                    UtilAndroid.StartSplashActivity(activity);
                }
                else
                {
                    UtilAndroid.StartNavigationActivity(activity);
                }
            });
        }

        /// <summary>
        /// Same flow as the DialogFragment overload, starting from the web view login dialog.
        /// </summary>
        public override void loginSuccess(WebViewDialog webView)
        {
            currentDialog = webView;
            var obs = ProfileApi.getProfilesObservable(User.getUserId());
            currentDialog.Dismiss(); //this is the login dialog fragment
            obs.applySchedulers().Subscribe(profiles => {
                if(profiles != null)
                {
                    if(profiles.Count == 1)
                    {
                        profile = profiles[0];
                        saveLoginDetailAndLaunchNextActivity();
                    }
                    else
                    {
                        SelectProfileDialogFragment.newInstance(changingProfile).Show(activity.SupportFragmentManager, "profile_fragment");
                    }
                    User.saveProfileCount(profiles.Count);
                }
            });
        }
    }
}
