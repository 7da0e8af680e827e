/*
 * Opens a web page of entertainment coupons for a logged-in user. TryFetchUrl makes a new
 * presenter, then pops the fragment if the login check fails. Otherwise, when online, it logs in
 * again with the stored credentials and asks the presenter for a URL only after that login
 * completes. Offline, it just marks the user logged in and fetches nothing. The Show…Dialog
 * methods make up the presenter's IView. The two Action fields flip the global login flag and the
 * auto-login preference.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using Android.OS;
using Android.Webkit;
using Utilities;

namespace FenveRa
{
    public class EntertainBookFragment : DynamicUrlFragment, EntertainmentCouponsPresenter.IView
    {
        public const string TAG = "EntertainBookFragment";

        private EntertainmentCouponsPresenter presenter;

        public static EntertainBookFragment NewInstance()
        {
            return new EntertainBookFragment();
        }

        public override void TryFetchUrl(NavigationActivity activity)
        {
            // A new presenter is made on every call, before the login check, so each fetch uses a
            // fresh one.
            presenter = new EntertainmentCouponsPresenter(this);

            if (LoginHelper.IsLoggedInOrPopDialog(activity, "Please login to use this feature."))
            {
                // The offline branch skips the network login and the URL fetch, so the page stays
                // without a fetched URL.
                if (InternetCheck.hasInternet())
                {
                    // The channel id comes from the navigation delegate's functions and config and
                    // is sent with the login request.
                    System.String channelId = UtilitiesClass.getChannelIdForLogin(NavDelegate.getInstance().functions, NavDelegate.getInstance().config);
                    // The stored username and password are read through a keystore built with the
                    // Android encryption routine for this Context.
                    var keystore = new AndroidLoginKeystore(UtilAndroid.GetEncryptionRoutine(Context));
                    (string Username, string Password) loginDetails = keystore.getLoginDetails();

                    // Only the completion callback fetches the URL; onNext is ignored. Refused
                    // credentials mark the user logged out; any other failure is shown on the error bus.
                    AccountApi.getLoginObservable(loginDetails.Username, loginDetails.Password, channelId)
                        .Subscribe(unit => { }, 
                        ex => { if ((ex as ApiException)?.getStatusCode() == System.Net.HttpStatusCode.Unauthorized) logOutAction(); else ErrorBus.postEvent(ex); }, 
                        () => {
                            if (User.getAccount() != null)
                            {
                                User.setAccount(User.getAccount());
                            }
                            // The login state is set before FetchUrl. FetchUrl takes the current
                            // channel's id and the user id, so User.getCurrentChannel() must be
                            // non-null here.
                            logInAction();
                            presenter.FetchUrl(User.getCurrentChannel().id, User.getUserId());
                        });
                }
                else
                {
                    logInAction();
                }
            }
            else
            {
                // A user who is not logged in is sent back off this screen.
                FragmentManager.PopBackStack();
            }
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.SubscriptionCoupons;
        }

        public void ShowMembershipIncorrectDialog(string title, string message)
        {
            // IsAdded guards the use of Activity; a detached fragment shows no dialog.
            if (IsAdded)
            {
                UIUtilAndroid.ShowInputMembershipNoDialog(Activity, title, message, false);
            }
        }

        public void ShowMembershipOnHoldDialog(string title, string message)
        {
            var fragment = new BaseCustomDialogFragment
            {
                Title = title,
                Message = message,
                FirstBtnText = "Close",
                FirstBtnListener = () =>
                {
                    // Closing the on-hold dialog also leaves the screen.
                    FragmentManager.PopBackStack();
                }
            };
            UtilAndroid.ShowSupportDialog(Activity, fragment, false);
        }

        public void ShowNolicenseDialog()
        {
            var fragment = new BaseCustomDialogFragment
            {
                Title = "Please contact us",
                Message = "Sorry, we aren't able to authorise access at the moment. Please contact your organisation and ask them to purchase more licences for this content.",
                FirstBtnText = "Close",
                FirstBtnListener = () =>
                {
                    FragmentManager.PopBackStack();
                }
            };
            UtilAndroid.ShowSupportDialog(Activity, fragment, false);
        }

        public void ShowGuestModeDialog(string url)
        {
            if (!IsAdded)
            {
                return;
            }

            // Close leaves the screen. Guest Mode keeps it and loads the URL passed in by the
            // presenter.
            var fragment = new BaseCustomDialogFragment
            {
                Title = "We've sent you an email",
                Message = "You aren’t currently able to access this feature and we’ve sent you an email to explain. Would you like to browse in guest mode?",
                FirstBtnText = "Close",
                FirstBtnListener = () =>
                {
                    FragmentManager.PopBackStack();
                },
                SecondBtnText = "Guest Mode",
                SecondBtnListener = () =>
                {
                    LoadUrl(url);
                }
            };
            UtilAndroid.ShowSupportDialog(Activity, fragment, false);
        }

        /// <summary>
        /// These delegates touch only static state, so field initializers can build them. Logout
        /// clears the flag, turns off auto-login and resets user settings.
        /// </summary>
        readonly Action logOutAction = () =>
        {
            var preferencesHelper = PreferencesHelperAndroid.getInstance();
            User.isLoggedIn = false;
            preferencesHelper.saveAutoLoginEnabled(false);
            UtilAndroid.resetUserSettings(true);
        };

        /// <summary>
        /// Login sets the flag and turns on auto-login, but it resets no settings.
        /// </summary>
        readonly Action logInAction = () =>
        {
            var preferencesHelper = PreferencesHelperAndroid.getInstance();
            User.isLoggedIn = true;
            preferencesHelper.saveAutoLoginEnabled(true);
        };
    }
}
