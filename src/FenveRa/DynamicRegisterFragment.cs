/*
 * Builds a registration form from the fields the presenter names. On Register it copies the user's
 * input back into those field objects and passes them, with the terms checkbox state, to the
 * presenter. After a successful registration the presenter has this view store the login details
 * and show a dialog whose OK button completes the login. Countries must be supplied before fields
 * so that country spinners have names.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The register form with the fields the channel names; a registered user is logged in.
    /// </summary>
    public class DynamicRegisterFragment : BaseFragment, DynamicRegisterPresenter.IView
    {
        DynamicRegisterPresenter presenter;
        LinearLayout form;
        ProgressBar progressBar;
        CheckBox cbTerms;
        /// <summary>
        /// Replaced wholesale by populateCountries; the spinners and the register step both index
        /// into it by position.
        /// </summary>
        List<Country> countries = new List<Country>();
        readonly List<(DynamicRegisterField field, View view)> fieldViews = new List<(DynamicRegisterField, View)>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "Create an account" });
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(form = new LinearLayout(Context));
            layout.AddView(cbTerms = new CheckBox(Context) { Text = "I accept the terms and conditions" });
            var button = new Button(Context) { Text = "Register" };
            button.Click += (s, e) => register();
            layout.AddView(button);
            presenter = new DynamicRegisterPresenter(this, User.GetCurrentChannelId());
            presenter.init();
            return layout;
        }

        void register()
        {
            // Writes into the field objects themselves, so the list built below carries the input.
            foreach (var (field, view) in fieldViews)
            {
                // A spinner position maps to the id of the country at that position, or to null
                // when out of range; text fields give their text.
                field.value = view is Spinner spinner ? countries.ElementAtOrDefault(spinner.SelectedItemPosition)?.id : ((EditText)view).Text;
            }
            // Terms acceptance is passed as a flag, leaving its effect to the presenter.
            presenter.register(fieldViews.Select(f => f.field).ToList(), cbTerms.Checked);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.CustomRegister;
        }

        public void populateCountries(List<Country> countries)
        {
            this.countries = countries;
        }

        public void populateDynamicFields(List<DynamicRegisterField> fields)
        {
            foreach (var field in fields)
            {
                // Text fields show their label only as a hint. A country spinner has no hint, so
                // it gets a label row above it.
                View view = new EditText(Context) { Hint = field.label };
                if (field.type == DynamicRegisterFieldType.Country)
                {
                    form.AddView(new TextView(Context) { Text = field.label });
                    view = new Spinner(Context) { Adapter = new SimpleSpinnerAdapter(Context, countries.Select(c => c.name).ToArray(), Color.Black) };
                }
                form.AddView(view);
                fieldViews.Add((field, view));
            }
        }

        public void saveLoginDetails(string email, string password)
        {
            // Stores the credentials through a keystore built with this activity's encryption
            // routine.
            new AndroidLoginKeystore(UtilAndroid.GetEncryptionRoutine(Activity)).saveLoginDetails(email, password);
        }

        public void showLoggedInDialog(string title, string message)
        {
            // Built before the dialog so that the OK handler can finish registration with it; the
            // host activity must be a BaseActivity for the cast.
            var loginHelper = LoginHelper.createLoginHelper((BaseActivity)Activity, BuildConfig.productType, false);
            var dialog = new BaseCustomDialogFragment { Title = title, Message = message, FirstBtnText = "OK" };
            // Runs only when OK is pressed and receives the dialog itself.
            dialog.FirstBtnListener = () => loginHelper.registerSuccess(dialog);
            UtilAndroid.ShowSupportDialog(Activity, dialog, false);
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
