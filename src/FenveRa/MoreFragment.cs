using Android.OS;
using Android.Views;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The "More" page: the main buttons that do not fit into the bottom tabs.
    /// </summary>
    public class MoreFragment : BaseFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var navActivity = (NavigationActivity)Activity;
            return navActivity.menuOf(navActivity.itemsOf(NavDelegate.getInstance().getMainOverflowButtons()), null);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.More;
        }
    }
}
