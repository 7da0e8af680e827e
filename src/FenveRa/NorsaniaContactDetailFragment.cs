/*
 * Shows one contact's details and links to related pages. OnCreateView builds seven text rows and
 * three buttons and wires up the household and workflow buttons. The presenter, given the item in
 * OnActivityCreated, then calls the show and hide methods row by row and calls SetupNoteButton for
 * the notes button. Each button opens its page through the activity's replaceFragment, so back
 * returns here.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using DecoupledUtilities;
using Utilities;

namespace FenveRa
{
    public class NorsaniaContactDetailFragment : BaseFragment, NorsaniaContactDetailPresenter.IView
    {
        NorsaniaPersonItem item;
        TextView name, organisation, phones, mobiles, emails, address, additionalInfo;
        Button household, notes, workflow;

        public static NorsaniaContactDetailFragment NewInstance(NorsaniaPersonItem item)
        {
            // The item must be set before the views are created, because the click handlers and
            // the presenter read it.
            return new NorsaniaContactDetailFragment { item = item };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            // Buttons are TextViews, so one array can add all ten views in display order.
            foreach (var view in new TextView[] { name = new TextView(Context), organisation = new TextView(Context), phones = new TextView(Context), mobiles = new TextView(Context),
                emails = new TextView(Context), address = new TextView(Context), additionalInfo = new TextView(Context), household = new Button(Context), notes = new Button(Context), workflow = new Button(Context) })
            {
                layout.AddView(view);
            }
            // The host must be a NavigationActivity.
            var activity = (NavigationActivity)Activity;
            // item is read when the button is tapped.
            household.Click += (s, e) => activity.replaceFragment(NorsaniaMemberListBaseFragment.NewInstance(item), NorsaniaMemberListBaseFragment.TAG);
            workflow.Text = "Add to Workflow";
            workflow.Click += (s, e) => activity.replaceFragment(NorsaniaWorkflowListBaseFragment.NewInstance(item), "NorsaniaWorkflowListBase");
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            new NorsaniaContactDetailPresenter(this).showPersonDetails(item);
        }

        /// <summary>
        /// One line per entry in the form "type: value", so two phones give "home: 1\nwork: 2". An
        /// empty list gives an empty string.
        /// </summary>
        static string Lines(List<NorsaniaContactItem> items) => string.Join("\n", items.Select(i => i.type + ": " + i.value));

        public void hidePhoneDetails() => phones.Visibility = ViewStates.Gone;
        public void hideMobileDetails() => mobiles.Visibility = ViewStates.Gone;
        public void hideEmailDetails() => emails.Visibility = ViewStates.Gone;
        public void hideAddressDetails() => address.Visibility = ViewStates.Gone;
        public void hideOrganisation() => organisation.Visibility = ViewStates.Gone;
        public void HideHousehold() => household.Visibility = ViewStates.Gone;
        public void HideNoteButton() => notes.Visibility = ViewStates.Gone;
        public void HideAdditionalInfo() => additionalInfo.Visibility = ViewStates.Gone;
        public void showPhoneDetails(List<NorsaniaContactItem> items) => phones.Text = Lines(items);
        public void showMobileDetails(List<NorsaniaContactItem> items) => mobiles.Text = Lines(items);
        public void showEmailDetails(List<NorsaniaContactItem> items) => emails.Text = Lines(items);
        public void showAddressDetails(string addressString) => address.Text = addressString;
        public void showPersonInfo(string personName) => name.Text = personName;
        public void showOrganisation(string orgName) => organisation.Text = orgName;
        public void ShowHousehold(string houseHoldName) => household.Text = houseHoldName;

        public void ShowAdditionalInfo(List<NorsaniaPersonCustomField> customFields)
        {
            // Each custom field becomes one line with its values joined by commas, so a field with
            // values a and b gives "Field: a, b".
            additionalInfo.Text = string.Join("\n", customFields.Select(f => f.fieldName + ": " + string.Join(", ", f.fieldValues.Select(v => v.value))));
        }

        public void SetupNoteButton(bool canCreate, bool canView)
        {
            var activity = (NavigationActivity)Activity;
            // With viewing allowed, the button opens the note list. Otherwise it opens the
            // new-note editor for the item's id and its address's house id, which is null when
            // there is no address.
            notes.Text = canView ? "Notes" : "New Note";
            // canView is captured, so the handler keeps the choice made when this method ran.
            notes.Click += (s, e) => activity.replaceFragment(canView ? NorsaniaNoteListBaseFragment.NewInstance(item)
                : NorsaniaNoteEditBaseFragment.NewInstance(item.id, item.address?.houseId), canView ? NorsaniaNoteListBaseFragment.TAG : NorsaniaNoteEditBaseFragment.TAG);
        }
    }
}
