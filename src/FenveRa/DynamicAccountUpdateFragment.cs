/*
 * Builds the account form at run time from the fields the presenter supplies, each paired with the
 * account's current value, and writes the edits back into those fields on Save. The presenter is
 * created and started in OnCreateView and calls back into populateCountries, populateDynamicFields
 * and the progress and error methods. Countries must arrive before the fields, because a country
 * spinner takes its names from the list at the moment it is built. A separate button opens the
 * membership number dialog.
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
    /// My details: the account's fields that the channel names, filled from the account and saved back; and the membership number.
    /// </summary>
    public class DynamicAccountUpdateFragment : BaseFragment, DynamicAccountUpdatePresenter.IView
    {
        DynamicAccountUpdatePresenter presenter;
        LinearLayout form;
        ProgressBar progressBar;
        /// <summary>
        /// Starts empty so that the save handler and spinner building work before the presenter
        /// sends countries; populateCountries replaces it rather than merging.
        /// </summary>
        List<Country> countries = new List<Country>();
        /// <summary>
        /// Pairs each field with the view made for it, in arrival order, so Save can write each
        /// view's input back into its own field.
        /// </summary>
        readonly List<(DynamicRegisterField field, View view)> fieldViews = new List<(DynamicRegisterField, View)>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "My Details" });
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(form = new LinearLayout(Context));
            var save = new Button(Context) { Text = "Save" };
            save.Click += (s, e) =>
            {
                // A spinner's position indexes the countries list, so the saved value is that
                // country's id; ElementAtOrDefault gives null rather than throwing when the
                // position is outside the list. Every other view is an EditText and saves its
                // text.
                fieldViews.ForEach(f => f.field.value = f.view is Spinner spinner ? countries.ElementAtOrDefault(spinner.SelectedItemPosition)?.id : ((EditText)f.view).Text);
                // The same field objects, now holding the user's values, are what the presenter
                // receives.
                presenter.updateAccount(fieldViews.Select(f => f.field).ToList());
            };
            layout.AddView(save);
            var membership = new Button(Context) { Text = Constants.UPDATE_MEMBERSHIP_NUMBER_TITLE };
            membership.Click += (s, e) => UIUtilAndroid.ShowInputMembershipNoDialog(Activity, Constants.UPDATE_MEMBERSHIP_NUMBER_TITLE, "Enter your membership number.", true);
            layout.AddView(membership);
            // Created after the views exist, because init may call straight back into the view
            // methods.
            presenter = new DynamicAccountUpdatePresenter(this, User.GetCurrentChannelId(), User.getUserId());
            presenter.init();
            return layout;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.AccountInfo;
        }

        public void populateCountries(List<Country> countries)
        {
            this.countries = countries;
        }

        /// <summary>
        /// A country field is picked from the countries list, as on the register form, at the account's country.
        /// </summary>
        public void populateDynamicFields(List<(DynamicRegisterField, string)> fields)
        {
            foreach (var (field, value) in fields)
            {
                form.AddView(new TextView(Context) { Text = field.label });
                // Each field starts as a text box prefilled with the account value, with its label
                // shown both above it and as its hint.
                View view = new EditText(Context) { Hint = field.label, Text = value };
                if (field.type == DynamicRegisterFieldType.Country)
                {
                    var spinner = new Spinner(Context) { Adapter = new SimpleSpinnerAdapter(Context, countries.Select(c => c.name).ToArray(), Color.Black) };
                    // The account value is matched against country ids; FindIndex gives -1 when no
                    // country has that id.
                    spinner.SetSelection(countries.FindIndex(c => c.id == value));
                    view = spinner;
                }
                form.AddView(view);
                // Each call appends to fieldViews rather than replacing it.
                fieldViews.Add((field, view));
            }
        }

        public void populateDynamicFieldsNew(List<(DynamicRegisterField, string)> fields)
        {
            // Takes data of the same shape and builds the form the same way.
            populateDynamicFields(fields);
        }

        public void showDefaultErrorDialog(string title, string message)
        {
            showDefaultDialog(title, message);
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
