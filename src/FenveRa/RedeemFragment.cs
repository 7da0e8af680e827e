/*
 * Shows an explanation, a code field and a Redeem button. It sends the trimmed code, with the
 * current profile and channel, to the voucher service and shows either the server's message or the
 * error's message in a dialog.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// Redeem a voucher code for the current profile: a title or credit on success, the server's
    /// message when it refuses the code.
    /// </summary>
    public class RedeemFragment : BaseFragment
    {
        EditText etCode;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = Constants.REDEEM_VOUCHER_MESSAGE });
            layout.AddView(etCode = new EditText(Context) { Hint = "Voucher code" });
            var redeem = new Button(Context) { Text = "Redeem" };
            redeem.Click += (s, e) => this.redeem();
            layout.AddView(redeem);
            return layout;
        }

        void redeem()
        {
            // A blank code or a failed internet check ends here without sending anything.
            if (string.IsNullOrWhiteSpace(etCode.Text) || !hasInternet())
                return;
            // Only the trimmed code is sent. Success shows result.message under the success title;
            // failure shows the exception's Message under the error title.
            VoucherApi.getVoucherRedeemObservable(User.getCurrentProfileId(), etCode.Text.Trim(), User.GetCurrentChannelId()).applySchedulers().Subscribe(
                result => showDefaultDialog(Constants.REDEEM_VOUCHER_SUCCESS_TITLE, result.message),
                error => showDefaultDialog(Constants.REDEEM_VOUCHER_ERROR_TITLE, error.Message));
        }
    }
}
