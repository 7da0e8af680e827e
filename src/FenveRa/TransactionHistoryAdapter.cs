/*
 * Builds the rows of a list of past gifts from the list of TransactionModel it is given, one text
 * row per gift. Each row joins the formatted amount, the local date and the card description, with
 * the appeal name in front when the adapter was created to show it. Amounts are formatted with the
 * currency of the channel that is current at the time the row is drawn.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// One row per gift made: the appeal (when shown), the amount, the date and the card it was paid with.
    /// </summary>
    public class TransactionHistoryAdapter : BaseAdapter<TransactionModel>
    {
        /// <summary>
        /// Used only to create the row views.
        /// </summary>
        readonly Context context;
        /// <summary>
        /// The list is held, not copied, so Count and the indexer always reflect its current
        /// contents.
        /// </summary>
        readonly List<TransactionModel> transactions;
        /// <summary>
        /// Fixed for the adapter's lifetime; every row either has the appeal prefix or none do.
        /// </summary>
        readonly bool showAppeal;

        public TransactionHistoryAdapter(Context context, List<TransactionModel> transactions, bool showAppeal)
        {
            this.context = context;
            this.transactions = transactions;
            this.showAppeal = showAppeal;
        }

        public override int Count => transactions.Count;
        public override TransactionModel this[int position] => transactions[position];
        /// <summary>
        /// The id is the row's position, so ids are not stable if the list changes order.
        /// </summary>
        public override long GetItemId(int position) => position;

        /// <summary>
        /// Every call creates a new TextView and ignores convertView, so a row's text is always
        /// rebuilt from the current item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = transactions[position];
            // The amount is in cents; the current channel's currency decides how it is shown, so
            // rows drawn after a channel switch use the new currency.
            var amount = StringUtil.FormatAmountInCents(item.amount, User.getCurrentChannel().currency);
            // The captured date is stored as UTC and is converted to the device's local date
            // before formatting, so a gift late in the UTC day can show as the next or previous
            // local day.
            var date = DateTimeUtil.FormatDate(DateTimeUtil.ConvertUtcToLocalDate(item.captured_date), "d MMM yyyy");
            // With showAppeal true a row reads "appeal: amount, date, card"; with it false the
            // "appeal: " prefix is left out.
            return new TextView(context) { Text = (showAppeal ? item.appeal_name + ": " : "") + amount + ", " + date + ", " + StringUtil.GetPaymentAccount(item.cards_brand, item.cards_last4) };
        }
    }
}
