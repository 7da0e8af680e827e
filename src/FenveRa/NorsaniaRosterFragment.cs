/*
 * Chooses where a roster URL comes from and shows it. TryFetchUrl prefers a URL saved in
 * preferences, and LoadUrl appends the current channel's colours to any URL it loads. With nothing
 * saved, it picks a PIN dialog, a Norsania-account question, the auth screen or a warning. Which
 * one depends on app login, Norsania login, build type and the channel's norsania function flag. A
 * PIN typed in the dialog goes to the presenter, which OnActivityCreated creates. So that step
 * must run before the dialog's OK is pressed.
 */
using System;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Shows the roster from a saved URL, otherwise gets one with a PIN or an Norsania directory
    /// login.
    /// </summary>
    public class NorsaniaRosterFragment : DynamicUrlFragment, NorsaniaRosterPresenter.IView
    {
        public const string TAG = "NorsaniaRoster";

        /// <summary>
        /// Kept so hideProgress can hide the dialog's spinner; null until the PIN dialog is first
        /// shown.
        /// </summary>
        TextInputDialog inputDialog;
        NorsaniaRosterPresenter presenter;
        /// <summary>
        /// Set on the first request for the auth screen. Any later request pops this fragment
        /// instead of opening auth again.
        /// </summary>
        bool hasShownAuth;

        public static NorsaniaRosterFragment NewInstance()
        {
            return new NorsaniaRosterFragment();
        }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var accountStore = new NorsaniaAccountStoreAndroid(Activity);
            var preferencesHelper = PreferencesHelperAndroid.getInstance();
            // ShowInputDialog's OK action calls this presenter, so it must exist before a PIN is
            // submitted.
            presenter = new NorsaniaRosterPresenter(this, accountStore, preferencesHelper);
        }

        public override void TryFetchUrl(NavigationActivity activity)
        {
            var url = PreferencesHelperAndroid.getInstance().getRosterUrl();
            // With no saved URL, the dialog shown depends on app login, Norsania login and whether
            // the channel has Norsania enabled.
            if (String.IsNullOrWhiteSpace(url))
            {
                // A logged-in user gets exactly one dialog and returns. Norsania-logged-in gets
                // the PIN dialog; a channel with norsania enabled gets the account question; any
                // other case gets a warning whose OK exits.
                if (User.isLoggedIn)
                {
                    if (NorsaniaUser.isLoggedIn())
                    {
                        ShowInputDialog();
                    }
                    else if (NavDelegate.getInstance().functions.norsania)
                    {
                        AskForNorsaniaAccountDialog(activity);
                    }
                    else
                    {
                        showDefaultDialog("Warning", "Sorry, this feature can't be used unless 'Norsania Directory' is configured. Please contact your organisation for more information");
                    }
                    return;
                }

                // For a user not logged in, the Norsania build asks about app login, and its "No"
                // leads to the PIN dialog. Other builds ask about a Norsania account.
                if (BuildConfigUtil.IsNorsania())
                {
                    LoginHelper.createLoginHelper(activity, BuildConfig.productType, false).showAskForLoginDialog("Do you have an Norsania account?", "No", () => ShowInputDialog());
                }
                else
                {
                    AskForNorsaniaAccountDialog(activity);
                }

                return;
            }
            LoadUrl(url);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaRoster;
        }

        public override void LoadUrl(string url)
        {
            var channel = User.getCurrentChannel();
            // The suffix is added on every call, so a saved URL is shown with the colours of
            // whatever channel is current. The channel must be non-null.
            url += DecoupledUtilities.StringUtil.NorsaniaColourUrlSuffix(channel.primaryColour, channel.secondaryColour, channel.tertiaryColour);
            base.LoadUrl(url);
        }

        public override void hideProgress()
        {
            base.hideProgress();
            // The null-conditional covers the case where no PIN dialog was ever made.
            inputDialog?.SetProgressVisibility(false);
        }

        public override void showDefaultDialog(string title, string message)
        {
            var fragment = new BaseCustomDialogFragment
            {
                Title = title,
                Message = message,
                FirstBtnText = "OK",
                FirstBtnListener = Exit
            };
            UtilAndroid.ShowSupportDialog(Activity, fragment, false);
        }

        private void ShowInputDialog()
        {
            inputDialog = new TextInputDialog("Access your Roster", "Please enter your 5 digit PIN supplied by Norsania.", "Cancel");
            inputDialog.FirstBtnListener = () => Exit();
            inputDialog.SecondBtnText = "OK";
            // The typed text goes to the presenter as is. The five-digit rule appears only in the
            // message text.
            inputDialog.setClickAction(d => presenter.FetchRosterUrl(d.Text));
            inputDialog.Show(Activity.SupportFragmentManager, "TextInputDialog");
        }

        private void ShowNorsaniaAuth()
        {
            if (hasShownAuth)
            {
                Exit();
                return;
            }
            hasShownAuth = true;
            ((NavigationActivity) Activity).ReplaceFragment(NorsaniaAuthFragment.NewInstance(), "norsania_auth_fragment", SwitchPageAnimationType.FromBottom);
        }

        void Exit()
        {
            // The back stack is popped only while resumed, so callbacks that fire while paused do
            // nothing.
            if (IsResumed)
            {
                FragmentManager.PopBackStack();
            }
        }

        private void AskForNorsaniaAccountDialog(NavigationActivity activity)
        {
            var fragment = new BaseCustomDialogFragment
            {
                Title = "Please login",
                Message = "Do you have an Norsania account?",
                FirstBtnText = "Yes",
                FirstBtnListener = ShowNorsaniaAuth,
                SecondBtnText = "No",
                SecondBtnListener = ShowInputDialog
            };
            UtilAndroid.ShowSupportDialog(activity, fragment, false);
        }
    }
}
