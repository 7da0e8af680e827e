/*
 * Adapts a list of recurring transactions to one text row each: the appeal name, the amount in the
 * current channel's currency, and the next payment described from its local date and interval.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// One row per recurring gift: the appeal, the amount, how often and the next date.
    /// </summary>
    public class RecurringTransactionHistoryAdapter : BaseAdapter<TransactionModel>
    {
        readonly Context context;
        readonly List<TransactionModel> transactions;

        public RecurringTransactionHistoryAdapter(Context context, List<TransactionModel> transactions)
        {
            this.context = context;
            this.transactions = transactions;
        }

        public override int Count => transactions.Count;
        /// <summary>
        /// Returns the list's own item, so callers see the same objects the rows were built from.
        /// </summary>
        public override TransactionModel this[int position] => transactions[position];
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = transactions[position];
            // Amounts are stored in cents and formatted in the currency of whichever channel is
            // current when the row is drawn.
            var amount = StringUtil.FormatAmountInCents(item.amount, User.getCurrentChannel().currency);
            // expected_date is converted from UTC to a local date before it is described with the
            // interval.
            return new TextView(context) { Text = item.appeal_name + ": " + amount + ", next " + StringUtil.NextRecurringTransactionInfo(DateTimeUtil.ConvertUtcToLocalDate(item.expected_date), item.interval) };
        }
    }
}
