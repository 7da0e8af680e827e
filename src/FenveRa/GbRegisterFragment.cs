/*
 * Builds a register form in code and sends what was typed to a register presenter when the button
 * is tapped. The name, email and password fields and the terms box go into a DynamicRegisterModel.
 * Phone, account number and company travel as separate arguments, together with the current
 * channel id.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The grocery build's register form: name, email, phone, account number, company and password; a registered user is logged in.
    /// </summary>
    public class GbRegisterFragment : DynamicRegisterFragment, GbRegisterPresenter.IView
    {
        /// <summary>
        /// Order matters, because the fields are read back by index: 3 is Phone, 4 is Account
        /// Number, 5 is Company, and 6 and 7 are the two passwords.
        /// </summary>
        static readonly string[] labels = { "First Name", "Last Name", "Email", "Phone", "Account Number", "Company", "Password", "Confirm Password" };
        EditText[] fields;
        CheckBox cbTerms;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "Create an account" });
            fields = labels.Select(label => new EditText(Context) { Hint = label }).ToArray();
            foreach (var field in fields)
            {
                layout.AddView(field);
            }
            layout.AddView(cbTerms = new CheckBox(Context) { Text = "I accept the terms and conditions" });
            // A new presenter is made each time the view is built, and the click handler captures
            // it.
            var presenter = new GbRegisterPresenter(this);
            var button = new Button(Context) { Text = "Register" };
            // Field text is read when the button is tapped, not when the form is built; the terms
            // box gives "1" when checked and "0" otherwise.
            button.Click += (s, e) => presenter.register(new DynamicRegisterModel
            {
                firstName = fields[0].Text, lastName = fields[1].Text, email = fields[2].Text, password = fields[6].Text,
                passwordConfirmation = fields[7].Text, termsAndConditions = cbTerms.Checked ? "1" : "0"
            }, fields[3].Text, fields[4].Text, fields[5].Text, User.GetCurrentChannelId());
            layout.AddView(button);
            return layout;
        }
    }
}
