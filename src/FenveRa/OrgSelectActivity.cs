/*
 * Builds the picker layout in code and leaves the decisions to OrgSelectPresenter, which calls
 * back through the IView methods. OnCreate makes the presenter with the registration token, wires
 * the search box and then calls init with the preferences. SetOrgResults keeps the full list in
 * orgs. Each text change asks the presenter to search that list, and showOrgResults draws whatever
 * it passes. A tap on a row or on the master button sends a channel id to onChannelClick. The
 * other IView methods are how the presenter moves on: main page, offline check, login dialog or
 * membership number dialog.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The organisation picker of the channel-group builds: the organisations the presenter gives,
    /// a search over them, and the master channel's button; a tap loads that channel.
    /// </summary>
    [Activity(Label = "Select your organisation")]
    public class OrgSelectActivity : BaseActivity, OrgSelectPresenter.IView
    {
        OrgSelectPresenter presenter;
        /// <summary>
        /// The full list from the last SetOrgResults; searches run over this, not over the rows on
        /// screen.
        /// </summary>
        List<OrgChannelData> orgs;
        LinearLayout root, results;
        TextView welcome;
        EditText search;
        Button masterButton;
        ProgressBar progress;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            root = new LinearLayout(this);
            root.AddView(welcome = new TextView(this) { Text = "Please select an organisation." });
            root.AddView(search = new EditText(this) { Hint = "Search" });
            root.AddView(masterButton = new Button(this) { Visibility = ViewStates.Gone });
            root.AddView(progress = new ProgressBar(this) { Visibility = ViewStates.Gone });
            // Holds one button per organisation and is refilled by each showOrgResults.
            root.AddView(results = new LinearLayout(this));
            SetContentView(root);
            presenter = new OrgSelectPresenter(this, FirebaseRegistrationHelper.getRegistrationToken(this));
            // orgs stays null until SetOrgResults runs, so text typed before that passes null to
            // search.
            search.TextChanged += (s, e) => presenter.search(orgs, search.Text);
            // init comes last, once every view it may update and the search listener exist.
            presenter.init(PreferencesHelperAndroid.getInstance());
        }

        void select(string channelId)
        {
            // The preferences are fetched again and passed on each tap.
            presenter.onChannelClick(channelId, PreferencesHelperAndroid.getInstance());
        }

        public void SetOrgResults(List<OrgChannelData> orgs)
        {
            this.orgs = orgs;
            showOrgResults(orgs);
        }

        public void showOrgResults(List<OrgChannelData> orgs)
        {
            // Old rows are removed first, so each call shows exactly the list it was given, and an
            // empty list leaves no rows.
            results.RemoveAllViews();
            foreach (var org in orgs)
            {
                var row = new Button(this) { Text = org.name };
                // The org's id goes to the presenter as text.
                row.Click += (s, e) => select(org.id.ToString());
                results.AddView(row);
            }
        }

        public void setWelcomeMessage(string welcomeMessage)
        {
            welcome.Text = welcomeMessage;
        }

        public void setSearchHint(string hint)
        {
            search.Hint = hint;
        }

        public void showMasterchannelButton(OrgChannelData channel)
        {
            masterButton.Text = channel.masterButtonName;
            masterButton.Click += (s, e) => select(channel.id.ToString());
            masterButton.Visibility = ViewStates.Visible;
        }

        public void hideMasterChannelButton()
        {
            masterButton.Visibility = ViewStates.Gone;
        }

        public void setBackgroundColor(string primaryColor)
        {
            root.SetBackgroundColor(UtilAndroid.ParseColor(primaryColor));
        }

        public void goToMainPage()
        {
            UtilAndroid.StartNavigationActivity(this);
        }

        public void goToOfflinePage()
        {
            // The offline step is the same hasInternet check with true; its result is not used
            // here.
            UtilAndroid.hasInternet(this, true);
        }

        public void goToLoginPage(Channel channel)
        {
            LoginHelper.createLoginHelper(this, BuildConfig.productType, false).showAskForLoginDialog(channel.name + " is for its members: please log in to open it.", "Close", null);
        }

        public void ShowUpdateMembershipNoDialog(string title, string message)
        {
            UIUtilAndroid.ShowInputMembershipNoDialog(this, title, message, true);
        }

        // There is no location here, so there is no near-me option to hide.
        public void hideNearMe()
        {
        }

        public bool hasInternet()
        {
            // Passes true, as goToOfflinePage does, and returns the check's result to the
            // presenter.
            return UtilAndroid.hasInternet(this, true);
        }

        public void showDefaultDialog(string title, string message)
        {
            UtilAndroid.showDefaultDialog(this, title, message);
        }

        public void showProgress()
        {
            progress.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progress.Visibility = ViewStates.Gone;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.OrganisationSelect;
        }
    }
}
