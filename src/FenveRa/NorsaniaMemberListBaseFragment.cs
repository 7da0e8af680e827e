/*
 * Shows one household's members. The header takes the household name from the given person item.
 * The child fragment is a member list that NorsaniaUtil.ParseConnectedList builds from that same
 * person's connected entries.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    public class NorsaniaMemberListBaseFragment : NorsaniaBaseFragment
    {
        public const string TAG = "NorsaniaMemberListBase";

        private NorsaniaPersonItem item;

        /// <summary>
        /// The person item is kept in a field rather than in fragment arguments. Both the header
        /// and the child list read it later.
        /// </summary>
        public static NorsaniaMemberListBaseFragment NewInstance(NorsaniaPersonItem item)
        {
            return new NorsaniaMemberListBaseFragment { item = item };
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaHousehold;
        }

        protected override Fragment GetChildFragment()
        {
            return NorsaniaMemberListFragment.NewInstance(NorsaniaUtil.ParseConnectedList(item));
        }

        protected override void InitResources()
        {
            base.InitResources();
            headerTitle.Text = NorsaniaPersonItem.GetHouseHoldName(item);
            headerSubTitle.Visibility = ViewStates.Gone;
            headerImage.SetImageResource(Resource.Drawable.norsania_xmedium_member);
            // The bottom button gets a label but is then hidden, so this screen offers no bottom
            // action.
            bottomButton.Text = "Notes";
            bottomButton.Visibility = ViewStates.Gone;
        }
    }
}
