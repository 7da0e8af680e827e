using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Hosts the workflow list as its child fragment under a header titled "Add to Workflow", with
    /// subtitle, image and bottom button hidden.
    /// </summary>
    public class NorsaniaWorkflowListBaseFragment : NorsaniaBaseFragment
    {
        public const string TAG = "NorsaniaNoteListHome";

        Utilities.NorsaniaPersonItem personItem;

        public static NorsaniaWorkflowListBaseFragment NewInstance(Utilities.NorsaniaPersonItem personItem)
        {
            NorsaniaWorkflowListBaseFragment fragment = new NorsaniaWorkflowListBaseFragment();
            // Set on the instance field, not in Arguments, so a recreated fragment has a null
            // personItem and GetChildFragment would throw.
            fragment.personItem = personItem;
            return fragment;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaWorkFlow;
        }

        protected override Fragment GetChildFragment()
        {
            return NorsaniaWorkflowListFragment.NewInstance(personItem.id);
        }
        protected override void InitResources()
        {
            base.InitResources();
            headerTitle.Text = "Add to Workflow";
            headerSubTitle.Visibility = Android.Views.ViewStates.Gone;
            headerImage.Visibility = Android.Views.ViewStates.Gone;
            bottomButton.Visibility = Android.Views.ViewStates.Gone;
        }
    }
}
