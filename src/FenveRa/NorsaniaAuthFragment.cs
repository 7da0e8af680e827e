/*
 * Sign-in page for the church-management account. The presenter is created in OnActivityCreated
 * with the account store and preferences, and checks authentication right away. Tapping Sign in
 * asks the presenter for an OAuth2 authenticator built from the typed name and password;
 * RequestAuthentication runs it and moves to the search page on success, as ExitAuthPage also
 * does. ShowLoginMessage is the static entry point used when a session expires: it logs out and
 * then leads to signing in again.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;
using Xamarin.Auth;

namespace FenveRa
{
    public class NorsaniaAuthFragment : BaseFragment, NorsaniaAuthPresenter.IView
    {
        /// <summary>
        /// Null until OnActivityCreated.
        /// </summary>
        NorsaniaAuthPresenter presenter;
        EditText username, password;

        public static NorsaniaAuthFragment NewInstance()
        {
            return new NorsaniaAuthFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "Sign in to Norsania" });
            layout.AddView(username = new EditText(Context) { Hint = "Username" });
            layout.AddView(password = new EditText(Context) { Hint = "Password" });
            var signIn = new Button(Context) { Text = "Sign in" };
            // The fields are read at tap time. If building the authenticator fails, its message is
            // shown in a dialog.
            signIn.Click += (s, e) => presenter.getOAuth2Authenticator(username.Text, password.Text).applySchedulers()
                .Subscribe(RequestAuthentication, error => showDefaultDialog("Sign in", error.Message));
            layout.AddView(signIn);
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter = new NorsaniaAuthPresenter(this, new NorsaniaAccountStoreAndroid(Activity), PreferencesHelperAndroid.getInstance());
            presenter.CheckAuthentication();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaLogin;
        }

        public void RequestAuthentication(WebRedirectAuthenticator authenticator)
        {
            // The handler hops onto the UI thread before it changes pages. An attempt that is not
            // authenticated does nothing here.
            authenticator.Completed += (s, e) => Activity.RunOnUiThread(() =>
            {
                if (e.IsAuthenticated)
                {
                    goToSearchPage();
                }
            });
            // The handler is attached before SignInAsync starts, so a completion that arrives
            // quickly is not missed.
            authenticator.SignInAsync();
        }

        /// <summary>
        /// The sign-in page gives way to the search page and leaves no back stack entry of its own, as it would open the
        /// search page again whenever a pop brought it back: a tab's sign-in page is replaced as the tab's page, one
        /// opened over another page is popped first.
        /// </summary>
        public void goToSearchPage()
        {
            if (FragmentManager.BackStackEntryCount == 0)
            {
                ((NavigationActivity)Activity).showTab(new NorsaniaSearchFragment(), "norsania_search_fragment");
                return;
            }
            // PopBackStack is asynchronous, but the replace below is queued after it, so it runs
            // after the pop and the search page ends up where this page was.
            FragmentManager.PopBackStack();
            ((NavigationActivity)Activity).ReplaceFragment(new NorsaniaSearchFragment(), "norsania_search_fragment", SwitchPageAnimationType.RightToLeft);
        }

        public void showAuthError()
        {
            // Posted to the UI thread, so this can be called from any thread.
            Activity.RunOnUiThread(() => showDefaultDialog("Sign in", "Sorry, signing in to Norsania failed. Please try again."));
        }

        public void ExitAuthPage()
        {
            goToSearchPage();
        }

        public static void ShowLoginMessage(AndroidX.Fragment.App.FragmentActivity activity)
        {
            UtilAndroid.ShowSupportDialog(activity, new BaseCustomDialogFragment
            {
                Title = "Login Expired",
                Message = "Sorry you've been logged out of Norsania, please login in again.",
                FirstBtnText = "OK",
                FirstBtnListener = () =>
                {
                    // OK logs out first. In the product's own build it selects the first tab and
                    // shows the app's login dialog; in other builds it pushes this sign-in page
                    // from the bottom. Both paths cast activity to NavigationActivity.
                    NorsaniaUser.LogOut();
                    if (BuildConfigUtil.IsNorsania())
                    {
                        ((NavigationActivity)activity).selectTab(0);
                        LoginHelper.createLoginHelper((BaseActivity)activity, BuildConfig.productType, false).showLoginDialog();
                    }
                    else
                    {
                        ((NavigationActivity)activity).ReplaceFragment(NewInstance(), "norsania_auth_fragment", SwitchPageAnimationType.FromBottom);
                    }
                }
            }, true);
        }
    }
}
