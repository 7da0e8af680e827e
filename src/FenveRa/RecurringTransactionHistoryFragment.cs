/*
 * Shows the current channel's recurring transactions in a list and opens a detail screen for the
 * tapped one. A presenter, built once the activity exists, fetches the data and hands it back
 * through setupTable, and the button shown for an empty list leads to the giving screen.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /**
     * The fragment showing the list of recurring transactions for the user
     */
    public class RecurringTransactionHistoryFragment : CustomListFragment, AdapterView.IOnItemClickListener, Utilities.DonationListPresenter.IView
    {
        public const string TAG = "RecurringTransactionHistory";

        private Utilities.DonationListPresenter presenter;

        private RecurringTransactionHistoryAdapter adapter;

        public static RecurringTransactionHistoryFragment NewInstance()
        {
            return new RecurringTransactionHistoryFragment();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            presenter = new Utilities.DonationListPresenter(this, AnalyticsAndroid.getInstance());
            // Passes false for the current channel's id, where the plain history screen passes
            // true.
            presenter.fetchData(false, Utilities.User.getCurrentChannel().id);
        }

        public void setupTable(System.Collections.Generic.List<Utilities.TransactionModel> transactions)
        {
            adapter = new RecurringTransactionHistoryAdapter(Context, transactions);

            listView.Adapter = adapter;
            // The click listener is set together with the adapter, so OnItemClick never runs
            // before adapter exists.
            listView.OnItemClickListener = this;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // The adapter indexer returns the transaction at the tapped row, and the host activity
            // must be a NavigationActivity.
            RecurringPaymentDetailFragment frag = RecurringPaymentDetailFragment.NewInstance(adapter[position]);
            ((NavigationActivity)Activity).replaceFragment(frag, "RecurringPaymentDetail");
        }

        protected override EventHandler EmptyButtonClickHandler()
        {
            return delegate {
                var mainActivity = (NavigationActivity)Activity;
                GiveFragment categoryList = GiveFragment.NewInstance("");
                mainActivity.replaceFragment(categoryList, "Giving");
            };
        }

        protected override ListFragmentType GetListFragmentType()
        {
            return ListFragmentType.ListView;
        }
    }
}
