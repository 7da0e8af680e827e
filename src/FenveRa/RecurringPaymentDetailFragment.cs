/*
 * Shows one recurring gift's details, its payment history and a cancel button, acting as the
 * passive view of an EditRecurringDonationPresenter. NewInstance only stores the transaction,
 * OnCreate makes the presenter, and OnCreateView builds the views. Only OnActivityCreated hands
 * the transaction to the presenter, so every view exists before the presenter calls the setters
 * below. A successful cancel shows a dialog and pops this fragment; a failed one only shows the
 * dialog.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// One recurring gift: what, how much, how often, the next date and card, its past payments, and a button that cancels it.
    /// </summary>
    public class RecurringPaymentDetailFragment : BaseFragment, EditRecurringDonationPresenter.IView
    {
        TransactionModel transaction;
        EditRecurringDonationPresenter presenter;
        ProgressBar progressBar;
        TextView tvDetails, tvAppeal, tvAmount, tvFrequency, tvNextDate, tvCard, tvEmpty;
        ListView history;

        public static RecurringPaymentDetailFragment NewInstance(TransactionModel transaction)
        {
            // Set directly on the new instance; OnActivityCreated passes it to the presenter.
            return new RecurringPaymentDetailFragment { transaction = transaction };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new EditRecurringDonationPresenter(this, AnalyticsAndroid.getInstance());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            // The six detail lines are created and added in this order, which is their order on
            // screen.
            foreach (var text in new[] { tvDetails = new TextView(Context), tvAppeal = new TextView(Context), tvAmount = new TextView(Context),
                tvFrequency = new TextView(Context), tvNextDate = new TextView(Context), tvCard = new TextView(Context) })
            {
                layout.AddView(text);
            }
            var btnCancel = new Button(Context) { Text = "Cancel recurring gift" };
            // The cancel itself runs in the presenter; this view only shows what it reports.
            btnCancel.Click += (s, e) => presenter.cancelTransaction();
            layout.AddView(btnCancel);
            layout.AddView(tvEmpty = new TextView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(history = new ListView(Context));
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter.SetupUIAndFetchData(transaction);
        }

        public void showProgress() => progressBar.Visibility = ViewStates.Visible;
        public void hideProgress() => progressBar.Visibility = ViewStates.Gone;
        /// <summary>
        /// Each new list replaces the adapter outright.
        /// </summary>
        public void showHistory(List<TransactionModel> payments) => history.Adapter = new TransactionHistoryAdapter(Context, payments, false);
        public void setupDonationDetails(string description) => tvDetails.Text = description;
        public void setupAppeal(string appeal) => tvAppeal.Text = "Appeal: " + appeal;
        public void setupAmount(string amount) => tvAmount.Text = "Amount: " + amount;
        public void setupFrequency(string frequency) => tvFrequency.Text = "Frequency: " + frequency;
        /// <summary>
        /// Shows only the preformatted date-and-frequency text.
        /// </summary>
        public void SetupNextPaymentDate(DateTime nextPaymentDate, string nextDateAndFrequency) => tvNextDate.Text = "Next gift: " + nextDateAndFrequency;
        public void SetupCardDetails(string cardDetail) => tvCard.Text = "Card: " + cardDetail;

        public void showEmptyTransactionMessage(string message)
        {
            tvEmpty.Text = message;
            tvEmpty.Visibility = ViewStates.Visible;
        }

        public void ShowCancelSuccess(string title, string message)
        {
            showDefaultDialog(title, message);
            // Leaves this screen after the cancel, returning to whatever the back stack holds
            // beneath it.
            FragmentManager.PopBackStack();
        }

        public void ShowCancelFail(string title, string message) => showDefaultDialog(title, message);
    }
}
