/*
 * Wraps the workflow list for one person in a header screen. NewInstance stores the person and
 * puts their id in Arguments. GetChildFragment builds the list fragment from that id.
 * InitResources sets the header title and hides the subtitle, image and bottom button.
 */
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    public class NorsaniaWorkflowListBaseFragment : NorsaniaBaseFragment
    {
        public const string TAG = "NorsaniaNoteListHome";
        const string EXTRA_PERSON_ID = "PersonId";

        Utilities.NorsaniaPersonItem personItem;

        public static NorsaniaWorkflowListBaseFragment NewInstance(Utilities.NorsaniaPersonItem personItem)
        {
            NorsaniaWorkflowListBaseFragment fragment = new NorsaniaWorkflowListBaseFragment();
            fragment.personItem = personItem;
            // The person's id is also kept in Arguments, so a recreated fragment still has it.
            fragment.Arguments = new Android.OS.Bundle();
            fragment.Arguments.PutString(EXTRA_PERSON_ID, personItem.id);
            return fragment;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaWorkFlow;
        }

        protected override Fragment GetChildFragment()
        {
            // The id is read from Arguments, not from personItem, so it still works after the
            // fragment is recreated.
            return NorsaniaWorkflowListFragment.NewInstance(Arguments.GetString(EXTRA_PERSON_ID));
        }
        protected override void InitResources()
        {
            base.InitResources();
            headerTitle.Text = "Add to Workflow";
            headerSubTitle.Visibility = Android.Views.ViewStates.Gone;
            headerImage.Visibility = Android.Views.ViewStates.Gone;
            // The bottom button is hidden along with the other header parts, so this screen offers
            // no footer action.
            bottomButton.Visibility = Android.Views.ViewStates.Gone;
        }
    }
}
