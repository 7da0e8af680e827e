using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomNavigation;

namespace FenveRa
{
    /// <summary>
    /// The main screen: the page container with its back stack above the bottom tabs.
    /// </summary>
    public partial class NavigationActivity : BaseActivity
    {
        public FrameLayout fragmentContainer;
        public BottomNavigationView bottomNavigationView;
        public readonly List<string> listBottomTabTags = new List<string>();

        public string currentFragmentTag
        {
            get { return SupportFragmentManager.FindFragmentById(fragmentContainer.Id)?.Tag; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var root = new LinearLayout(this);
            fragmentContainer = new FrameLayout(this) { Id = View.GenerateViewId() };
            root.AddView(fragmentContainer, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1f));
            bottomNavigationView = new BottomNavigationView(this);
            root.AddView(bottomNavigationView);
            SetContentView(root);
            // The tabs (bottomNavigationView.Menu, listBottomTabTags and their listener) and the
            // overflow menu are built here by the start of the app.
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.None;
        }

        public void replaceFragment(Fragment fragment, string tag)
        {
            ReplaceFragment(fragment, tag, SwitchPageAnimationType.RightToLeft);
        }

        /// <summary>
        /// Shows fragment in the page container; back returns to the page it replaced.
        /// </summary>
        public void ReplaceFragment(Fragment fragment, string tag, SwitchPageAnimationType animationType)
        {
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.SetSwitchAnimation(animationType);
            transaction.Replace(fragmentContainer.Id, fragment, tag).AddToBackStack(tag).Commit();
        }

        public void selectTab(int index)
        {
            bottomNavigationView.SelectedItemId = bottomNavigationView.Menu.GetItem(index).ItemId;
        }

        /// <summary>
        /// Recolours the tabs for the current channel; there are no tabs to recolour yet.
        /// </summary>
        public void changeChannelColours()
        {
        }
    }
}
