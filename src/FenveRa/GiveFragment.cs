/*
 * Collects a gift on a form and hands it to a giving presenter, which loads the data and calls
 * back to fill and shape the form. After OnActivityCreated asks it to fetch, the presenter answers
 * through SetSites, SetAppeals, forceSelectAppeal, the frequency and giving number setters, or
 * hidePageAndShowMessage. The chosen site and appeal are kept in siteId and appeal, and each
 * change is reported to the presenter. Continue validates the input and settles whether a login is
 * needed. pay then hands everything to the presenter, which can open the checkout page through
 * OpenTransactionUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// The giving page: site, appeal, amount and frequency for a gift, then the card checkout page.
    /// </summary>
    public class GiveFragment : BaseFragment, GiveHomePresenter.IView
    {
        const string APPEAL_ID = "appeal_id";
        static readonly string[] frequencies = { "One-off", "Weekly", "Monthly" };
        /// <summary>
        /// The intervals are paired by index with frequencies: One-off maps to an empty interval,
        /// Weekly to "week" and Monthly to "month". An empty interval is what marks a gift as
        /// one-off further down.
        /// </summary>
        static readonly string[] intervals = { "", "week", "month" };

        GiveHomePresenter presenter;
        LinearLayout form;
        ProgressBar progressBar;
        TextView tvMessage, tvAdminMessage, tvGivingNumber;
        Spinner spSite, spAppeal, spFrequency;
        EditText etAmount;
        Button btnStartDate;
        CheckBox cbFees;
        List<OrgSite> sites = new List<OrgSite>();
        List<AppealModel> appeals = new List<AppealModel>();
        string siteId, givingNumber;
        AppealModel appeal;
        /// <summary>
        /// The start date stays today until the date picker sets another day.
        /// </summary>
        DateTime startDate = DateTime.Today;

        public static GiveFragment NewInstance(string appealId)
        {
            var args = new Bundle();
            args.PutString(APPEAL_ID, appealId);
            return new GiveFragment { Arguments = args };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The fragment is expected to come from NewInstance, whose arguments carry the appeal
            // id handed to the presenter.
            presenter = new GiveHomePresenter(this, AnalyticsAndroid.getInstance(), User.getCurrentChannel().currency, Arguments.GetString(APPEAL_ID));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(tvMessage = new TextView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(tvAdminMessage = new TextView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(form = new LinearLayout(Context));
            form.AddView(tvGivingNumber = new TextView(Context) { Visibility = ViewStates.Gone });
            // The guard skips a position that already matches siteId, so the callback raised by
            // SetSelection in forceSelectAppeal, which sets siteId first, does not report the site
            // again.
            form.AddView(spSite = new Spinner(Context) { OnItemSelectedListener = new ItemSelected(i => { if (sites[i].id != siteId) siteSelected(sites[i].id); }) });
            // The same guard applies to appeals: showAppeal stores the appeal before it moves the
            // spinner, so the listener it triggers finds that appeal already chosen and does not
            // call the presenter a second time.
            form.AddView(spAppeal = new Spinner(Context) { OnItemSelectedListener = new ItemSelected(i => { if (appeals[i] != appeal) appealSelected(appeals[i]); }) });
            form.AddView(etAmount = new EditText(Context) { Hint = "Amount" });
            form.AddView(spFrequency = new Spinner(Context) { Adapter = new SimpleSpinnerAdapter(Context, frequencies, Color.Black), Visibility = ViewStates.Gone });
            form.AddView(btnStartDate = new Button(Context) { Visibility = ViewStates.Gone });
            // The picker opens on the current start date and hands the chosen day to setStartDate.
            btnStartDate.Click += (s, e) => UtilAndroid.ShowSupportDialog(Activity, new DatePickerFragment(setStartDate, startDate), true);
            // Called here so the button carries a date from the start, even before it is made
            // visible.
            setStartDate(startDate);
            form.AddView(cbFees = new CheckBox(Context) { Text = "Cover the transaction fee" });
            var btnContinue = new Button(Context) { Text = GiveHomePresenter.CONTINUE_WITH_CARD };
            btnContinue.Click += (s, e) => continueWithCard();
            form.AddView(btnContinue);
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // An email is taken from the stored login details only for a logged-in user; otherwise
            // the presenter gets null.
            var email = User.isLoggedIn ? new AndroidLoginKeystore(UtilAndroid.GetEncryptionRoutine(Activity)).getLoginDetails().username : null;
            presenter.FetchData(User.getCurrentChannel(), User.getUserId(), email);
        }

        void setStartDate(DateTime date)
        {
            startDate = date;
            // The format gives the day, the short month name and a four-digit year.
            btnStartDate.Text = "Start date: " + DateTimeUtil.FormatDate(date, "d MMM yyyy");
        }

        void siteSelected(string id)
        {
            siteId = id;
            presenter.OnSiteSelected(id);
        }

        void appealSelected(AppealModel selected)
        {
            showAppeal(selected);
            presenter.OnAppealSelected(selected);
        }

        void showAppeal(AppealModel selected)
        {
            appeal = selected;
            // An amount of "0" leaves the field empty for the user to type; any other amount, say
            // "25", is filled in.
            etAmount.Text = selected.amount == "0" ? "" : selected.amount;
            spAppeal.SetSelection(appeals.IndexOf(selected));
        }

        void continueWithCard()
        {
            // A hidden frequency selector means a one-off gift. When it is shown, the selected
            // position picks the interval; for example, position 2 gives "month".
            var interval = spFrequency.Visibility == ViewStates.Visible ? intervals[spFrequency.SelectedItemPosition] : "";
            var problems = presenter.ValidatePaymentInput(etAmount.Text, siteId, appeal?.id, interval, startDate);
            // The validator returns an empty string when the input passes, and otherwise the text
            // to show in the error dialog.
            if (problems != "")
            {
                showError(problems);
                return;
            }
            // Logged out, a recurring gift asks for a login (it needs a user to be listed and cancelled); a one-off gift
            // recommends one and may skip it.
            var loginHelper = LoginHelper.createLoginHelper((BaseActivity)Activity, BuildConfig.productType, false);
            if (User.isLoggedIn)
                pay(interval);
            else if (interval != "")
                loginHelper.showAskForLoginDialog(GiveHomePresenter.SPECIAL_PAY_LOGIN_MESSAGE + User.getCurrentChannel().name, "Close", null);
            else
                UtilAndroid.ShowSupportDialog(Activity, new BaseCustomDialogFragment
                {
                    Title = GiveHomePresenter.LOGIN_OR_SKIP_TITLE,
                    Message = GiveHomePresenter.LOGIN_OR_SKIP_MESSAGE,
                    FirstBtnText = "Skip",
                    FirstBtnListener = () => pay(interval),
                    SecondBtnText = "Login",
                    SecondBtnListener = loginHelper.showLoginDialog
                }, false);
        }

        void pay(string interval)
        {
            // The amount is read again from the field here, so an edit made between validation and
            // the Skip button is what gets sent.
            presenter.ContinueWithCreditCard(User.getUserId(), User.getCurrentProfileId(), User.GetCurrentChannelId(), etAmount.Text,
                appeal.id, siteId, interval, startDate, cbFees.Checked, givingNumber);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Giving;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }

        public void hidePageAndShowMessage(string message, string adminMessage)
        {
            form.Visibility = ViewStates.Gone;
            tvMessage.Text = message;
            tvMessage.Visibility = ViewStates.Visible;
            tvAdminMessage.Text = adminMessage;
            tvAdminMessage.Visibility = string.IsNullOrEmpty(adminMessage) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void showError(string message)
        {
            showDefaultDialog("Giving", message);
        }

        public void SetSites(List<OrgSite> sites)
        {
            this.sites = sites;
            spSite.Adapter = new SimpleSpinnerAdapter(Context, sites.Select(s => s.siteName).ToArray(), Color.Black);
            // The first site is chosen at once, so the list needs at least one entry; this also
            // reports that site to the presenter.
            siteSelected(sites[0].id);
        }

        public void HideSiteSpinner(string siteId)
        {
            // The spinner goes, but siteId is still stored, because validation and pay both read
            // it.
            this.siteId = siteId;
            spSite.Visibility = ViewStates.Gone;
        }

        public void ShowFrequencySelector()
        {
            // The frequency spinner and the start date button are always shown and hidden
            // together.
            spFrequency.Visibility = btnStartDate.Visibility = ViewStates.Visible;
        }

        public void HideFrequencySelector()
        {
            spFrequency.Visibility = btnStartDate.Visibility = ViewStates.Gone;
        }

        public void SetGivingRefNumber(string refNumber)
        {
            // The number is kept for pay, which passes it to the presenter with the gift.
            givingNumber = refNumber;
            tvGivingNumber.Text = "Giving number: " + refNumber;
            tvGivingNumber.Visibility = ViewStates.Visible;
        }

        public void SetAppeals(List<AppealModel> appeals)
        {
            this.appeals = appeals;
            // The appeal is cleared before the new adapter goes in, so the first appeal counts as
            // a change. An empty list leaves no appeal chosen, which reaches validation as a null
            // id.
            appeal = null;
            spAppeal.Adapter = new SimpleSpinnerAdapter(Context, appeals.Select(a => a.name).ToArray(), Color.Black);
            if (appeals.Count > 0)
            {
                appealSelected(appeals[0]);
            }
        }

        public void forceSelectAppeal(AppealModel appeal)
        {
            // Moves both spinners to the presenter's appeal without reporting either choice back
            // to it, unlike appealSelected.
            siteId = appeal.siteId;
            spSite.SetSelection(sites.FindIndex(s => s.id == siteId));
            showAppeal(appeal);
        }

        public void OpenTransactionUrl(string url)
        {
            ((NavigationActivity)Activity).replaceFragment(WebFragment.newInstance(WebFragmentType.Default, url, false), "give_web");
        }

        public void preventDonationValueEdit()
        {
            etAmount.Enabled = false;
        }

        public void allowDonationValueEdit()
        {
            etAmount.Enabled = true;
        }

        /// <summary>
        /// Adapts a position callback to Android's item-selected listener; nothing happens when the
        /// selection is cleared.
        /// </summary>
        class ItemSelected : Java.Lang.Object, AdapterView.IOnItemSelectedListener
        {
            readonly Action<int> action;

            public ItemSelected(Action<int> action)
            {
                this.action = action;
            }

            public void OnItemSelected(AdapterView parent, View view, int position, long id)
            {
                action(position);
            }

            public void OnNothingSelected(AdapterView parent)
            {
            }
        }
    }
}
