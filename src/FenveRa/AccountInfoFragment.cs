/*
 * A details form built in code: six hinted fields, a progress bar and a Save button, wired to a
 * presenter that loads the account and saves edits. The fragment itself is the view interface the
 * presenter writes to. The presenter is created after the fields exist, and init is called last,
 * so its setters and progress calls find the views ready.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// My details with fixed fields: name, email, phone, account number and company, read from the account and saved back.
    /// </summary>
    public class AccountInfoFragment : BaseFragment, AccountInfoPresenter.IView
    {
        EditText etFirstName, etLastName, etEmail, etPhone, etAccountNo, etCompany;
        ProgressBar progressBar;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "My Details" });
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            // Each tuple assigns its field as it is built, so the named fields are set before the
            // loop gives them their hints and adds them.
            foreach (var (hint, field) in new[] { ("First Name", etFirstName = new EditText(Context)), ("Last Name", etLastName = new EditText(Context)),
                ("Email", etEmail = new EditText(Context)), ("Phone", etPhone = new EditText(Context)), ("Account Number", etAccountNo = new EditText(Context)),
                ("Company", etCompany = new EditText(Context)) })
            {
                field.Hint = hint;
                layout.AddView(field);
            }
            var presenter = new AccountInfoPresenter(this, User.getUserId());
            var save = new Button(Context) { Text = "Save" };
            // Save reads the texts at click time, so whatever the user has typed is sent, in the
            // order the presenter expects.
            save.Click += (s, e) => presenter.saveAccountInfo(etFirstName.Text, etLastName.Text, etEmail.Text, etPhone.Text, etAccountNo.Text, etCompany.Text);
            layout.AddView(save);
            // init runs while the view is still being built; any setter it calls at once writes
            // into the fields created above.
            presenter.init();
            return layout;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.AccountInfo;
        }

        public void setFirstName(string firstName) => etFirstName.Text = firstName;

        public void setLastName(string lastName) => etLastName.Text = lastName;

        public void setPhone(string phone) => etPhone.Text = phone;

        public void setAccountNumber(string accountNumber) => etAccountNo.Text = accountNumber;

        public void setCompany(string company) => etCompany.Text = company;

        public void showProgress() => progressBar.Visibility = ViewStates.Visible;

        public void hideProgress() => progressBar.Visibility = ViewStates.Gone;
    }
}
