/*
 * Shows a PIN box for one profile and posts the PIN to the server when OK is tapped. A success
 * status dismisses the dialog and tells the login helper to go on. Observable.Start runs the
 * request on a background scheduler, and the result comes back to show or hide the error text.
 */
using System;
using System.Reactive.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Asks for the chosen profile's PIN; only a PIN that the server accepts lets the login helper go on.
    /// </summary>
    public class PinProfileDialogFragment : DialogFragment
    {
        readonly VodLoginHelper loginHelper;
        readonly string name, profileId;
        EditText etPin;
        TextView tvError;

        public PinProfileDialogFragment(BaseActivity activity, VodLoginHelper loginHelper, string name, string profileId)
        {
            this.loginHelper = loginHelper;
            this.name = name;
            this.profileId = profileId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "Enter the PIN for " + name });
            layout.AddView(etPin = new EditText(Context) { Hint = "PIN" });
            layout.AddView(tvError = new TextView(Context) { Text = "Incorrect PIN", Visibility = ViewStates.Gone });
            var button = new Button(Context) { Text = "OK" };
            button.Click += (s, e) => checkPin(etPin.Text);
            layout.AddView(button);
            return layout;
        }

        void checkPin(string pin)
        {
            // The JSON body has userId, profileId and pin, named after the anonymous type's
            // members.
            var body = JsonConvert.SerializeObject(new { userId = User.getUserId(), profileId, pin });
            // Only IsSuccessStatusCode is kept, so any 2xx reply counts as a correct PIN and
            // anything else shows the error. A request that throws also shows the error, so a
            // network failure looks like a wrong PIN.
            Observable.Start(() => RestClient.POST(Constants.api + "/users/profiles/pin", body).IsSuccessStatusCode).applySchedulers().Subscribe(correct =>
            {
                tvError.Visibility = correct ? ViewStates.Gone : ViewStates.Visible;
                if (correct)
                {
                    // The dialog is dismissed before pinSuccess, so it is gone before the helper
                    // goes on.
                    Dismiss();
                    loginHelper.pinSuccess();
                }
            }, ex => tvError.Visibility = ViewStates.Visible);
        }
    }
}
