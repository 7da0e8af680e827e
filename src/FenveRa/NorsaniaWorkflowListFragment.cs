/*
 * Lists the workflows that a person can be added to. OnCreate reads the person id from Arguments.
 * OnActivityCreated builds the presenter and starts the fetch. Results come back through
 * showWorkflow, which builds an adapter holding the presenter and person id, or through
 * showEmptyWorkflow. Results of adding a person appear in a dialog, and showLoginMessage handles
 * an expired Norsania login.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Utilities;

namespace FenveRa
{
    public class NorsaniaWorkflowListFragment : CustomListFragment, NorsaniaWorkflowPresenter.IView
    {
        const string EXTRA_PERSON_ID = "PersonId";

        string personId;
        NorsaniaWorkflowPresenter presenter;

        public static NorsaniaWorkflowListFragment NewInstance(string personId)
        {
            var fragment = new NorsaniaWorkflowListFragment();
            var bundle = new Bundle();
            bundle.PutString(EXTRA_PERSON_ID, personId);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With no Arguments, personId stays null and is passed on as null to the adapter.
            personId = Arguments?.GetString(EXTRA_PERSON_ID);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            mainLayout.SetBgPrimaryColor();

            var accountStore = new NorsaniaAccountStoreAndroid(Activity);
            var preferencesHelper = PreferencesHelperAndroid.getInstance();
            presenter = new NorsaniaWorkflowPresenter(this, accountStore, preferencesHelper);
            // The fetch starts again each time the activity is created.
            presenter.fetchWorkflow();
        }
        public void showWorkflow(List<NorsaniaWorkflow> workflowList)
        {
            // Each call makes a new adapter and layout manager, replacing any list already shown.
            var layoutManager = new LinearLayoutManager(navigationActivity);
            var adapter = new NorsaniaWorkflowAdapter(navigationActivity, presenter, personId, workflowList);
            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(layoutManager);
        }

        public void showEmptyWorkflow(string emptyPrompt)
        {
            SetupEmptyTable(emptyPrompt, "");
            // The empty view's action button is hidden, so the empty state offers nothing to tap.
            btnEmptyAction.Visibility = ViewStates.Gone;
        }

        public void showAddWorkflowOutput(string message)
        {
            // The word "OK" is passed as the dialog's title, with the presenter's message as its
            // body.
            showDefaultDialog("OK", message);
        }
        public void showLoginMessage()
        {
            var fragment = new BaseCustomDialogFragment
            {
                Title = "Login Expired",
                Message = "Sorry you've been logged out of Norsania, please login in again.",
                FirstBtnText = "OK",
                FirstBtnListener = () => {
                    // Clears the Norsania session before either route, so the next screen starts
                    // without the expired login.
                    NorsaniaUser.LogOut();
                    // In the Norsania build the user goes back to the first tab and the app login;
                    // otherwise only the Norsania auth screen is opened.
                    if (BuildConfigUtil.IsNorsania())
                    {
                        ((NavigationActivity)Activity).selectTab(0);
                        // The same Activity is cast to BaseActivity for the login helper after the
                        // tab switch.
                        LoginHelper.createLoginHelper((BaseActivity) Activity, BuildConfig.productType, false).showLoginDialog();
                    }
                    else
                    {
                        ((NavigationActivity)Activity).ReplaceFragment(NorsaniaAuthFragment.NewInstance(), "norsania_auth_fragment", SwitchPageAnimationType.FromBottom);
                    }
                }
            };

            UtilAndroid.ShowSupportDialog(Activity, fragment, true);
        }
    }
}
