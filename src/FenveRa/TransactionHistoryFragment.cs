/*
 * Shows the current channel's transaction history as a list without item clicks. Once the activity
 * exists, a presenter fetches the data and returns it through setupTable, and the button shown for
 * an empty list opens the giving screen.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Utilities;

namespace FenveRa
{
    /**
     * The fragment showing the history of transactions for the user
     */
    public class TransactionHistoryFragment : CustomListFragment, Utilities.DonationListPresenter.IView
    {
        public const string TAG = "TransactionHistory";

        private Utilities.DonationListPresenter presenter;

        public static TransactionHistoryFragment NewInstance()
        {
            return new TransactionHistoryFragment();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            presenter = new Utilities.DonationListPresenter(this, AnalyticsAndroid.getInstance());
            // Passes true here, unlike the recurring list, which passes false.
            presenter.fetchData(true, Utilities.User.getCurrentChannel().id);
        }

        public void setupTable(List<TransactionModel> transactions)
        {
            // The adapter is held only by the list view, since this screen has no item clicks to
            // resolve.
            var adapter = new TransactionHistoryAdapter(Context, transactions, true);
            listView.Adapter = adapter;
        }

        protected override EventHandler EmptyButtonClickHandler()
        {
            return delegate {
                // Requires the host activity to be a NavigationActivity; the giving fragment gets
                // an empty string and is shown under the tag Giving.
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
