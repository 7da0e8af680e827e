/*
 * Builds the main screen in code and switches pages in one container. OnCreate adds, in order, a
 * menu bar, the page container, an audio controller bar and the bottom tabs. It fills the tabs
 * from NavDelegate's main buttons, then asks NavUtil for the starting page and shows it through
 * showTab. ReplaceFragment pushes a page onto the back stack, while showTab empties the stack
 * first so that a tab's page becomes the root. Menus are (label, action) pairs: itemsOf makes them
 * from nav buttons, and menuOf and showMenu render them as buttons in a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomNavigation;

namespace FenveRa
{
    /// <summary>
    /// The main screen: the "More" and account menus above the page container with its back stack,
    /// and the bottom tabs. The first page is the launch extras' page or the first tab's.
    /// </summary>
    public partial class NavigationActivity : BaseActivity, IDeviceInfo
    {
        public FrameLayout fragmentContainer;
        public BottomNavigationView bottomNavigationView;
        /// <summary>
        /// Holds one tag per bottom tab, in menu order, so index i belongs to the tab added with
        /// item id i + 1.
        /// </summary>
        public readonly List<string> listBottomTabTags = new List<string>();

        public string currentFragmentTag
        {
            // Null when the container holds no page yet.
            get { return SupportFragmentManager.FindFragmentById(fragmentContainer.Id)?.Tag; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var navDelegate = NavDelegate.getInstance();
            var root = new LinearLayout(this);
            var menuBar = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            root.AddView(menuBar);
            fragmentContainer = new FrameLayout(this) { Id = View.GenerateViewId() };
            // A height of 0 with weight 1 lets the page container take whatever height the other
            // children leave.
            root.AddView(fragmentContainer, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1f));
            var audioController = new AudioControllerBar(this);
            root.AddView(audioController);
            RegisterReceiver(new AudioControllerBroadcastReceiver(audioController), AudioControllerBroadcastReceiver.GetFilter());
            bottomNavigationView = new BottomNavigationView(this);
            root.AddView(bottomNavigationView);
            SetContentView(root);

            var mainButtons = navDelegate.getMainButtons();
            for (var i = 0; i < mainButtons.Count; i++)
            {
                // Item ids start at 1 while the menu order starts at 0, so tab 0 has id 1.
                // selectTab therefore looks up the id through the menu instead of computing it.
                bottomNavigationView.Menu.Add(0, i + 1, i, mainButtons[i].label).SetIcon(AppCompatResources.GetDrawable(this, mainButtons[i].type.GetIconResourceId()));
                listBottomTabTags.Add(NavButtonManager.GetTagForButtonType(mainButtons[i].type));
            }
            var tabListener = new BottomNavigationViewListener(this);
            // One listener handles both selection and reselection, so tapping the tab already
            // shown also reaches it.
            bottomNavigationView.SetOnNavigationItemSelectedListener(tabListener);
            bottomNavigationView.SetOnNavigationItemReselectedListener(tabListener);
            // The More button is added only when there are overflow buttons; the Account button is
            // always added.
            if (navDelegate.getMainOverflowButtons().Count > 0)
            {
                var more = new Button(this) { Text = "More" };
                more.SetOnClickListener(new TileClickListener(this, ButtonType.More));
                menuBar.AddView(more);
            }
            var account = new Button(this) { Text = "Account" };
            // The account buttons are read from NavDelegate each time the button is tapped, not
            // when the button is created.
            account.Click += (s, e) => showMenu("Account", itemsOf(navDelegate.getAccountButtons()));
            menuBar.AddView(account);
            initCast(menuBar);
            changeChannelColours();

            // Recording the launch and sending offline data run on every OnCreate, before the
            // first page is known.
            OfflineHelper.RecordOfflineLaunch(User.GetCurrentChannelId(), User.getUserId());
            OfflineHelper.SendOfflineData(this, User.getCurrentProfileId());
            // Item1 is the page and Item2 its tag. Showing it through showTab makes it the root
            // page, with no back stack entry.
            NavUtil.getStartingData(Intent.Extras, 0).applySchedulers().Subscribe(start => showTab(start.Item1, start.Item2));
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.None;
        }

        public void replaceFragment(Fragment fragment, string tag)
        {
            // Same as ReplaceFragment with the right-to-left animation.
            ReplaceFragment(fragment, tag, SwitchPageAnimationType.RightToLeft);
        }

        /// <summary>
        /// Shows fragment in the page container; back returns to the page it replaced.
        /// </summary>
        public void ReplaceFragment(Fragment fragment, string tag, SwitchPageAnimationType animationType)
        {
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.SetSwitchAnimation(animationType);
            // Commit is asynchronous, so right after this call currentFragmentTag can still report
            // the previous page.
            transaction.Replace(fragmentContainer.Id, fragment, tag).AddToBackStack(tag).Commit();
        }

        /// <summary>
        /// Shows a tab's page (none when the tab has no page) in place of every page shown.
        /// </summary>
        public void showTab(Fragment fragment, string tag)
        {
            // PopBackStackImmediate returns false once nothing is left to pop, so the stack is
            // empty before the tab's page goes in. For example, with two pushed pages it pops
            // twice and stops on the third call.
            while (SupportFragmentManager.PopBackStackImmediate())
            {
            }
            if (fragment != null)
            {
                // This replace is not added to the back stack, so back never returns past a tab's
                // page.
                SupportFragmentManager.BeginTransaction().Replace(fragmentContainer.Id, fragment, tag).Commit();
            }
        }

        public void selectTab(int index)
        {
            // index is a menu position. Setting SelectedItemId goes through the same item-selected
            // listener as a tap.
            bottomNavigationView.SelectedItemId = bottomNavigationView.Menu.GetItem(index).ItemId;
        }

        public IEnumerable<(string, Action)> itemsOf(List<NavButton> buttons)
        {
            var navDelegate = NavDelegate.getInstance();
            // The selection is lazy: every enumeration builds new pairs. Each tap creates a fresh
            // NavButtonClickLogic using the delegate's functions and config as they are at that
            // moment.
            return buttons.Select(b => (b.label, (Action)(() => new NavButtonClickLogic(this, b, navDelegate.functions, navDelegate.config).OnClick())));
        }

        /// <summary>
        /// A list of plain buttons; a tap closes the dialog the list is in (if any) and runs the item.
        /// </summary>
        public LinearLayout menuOf(IEnumerable<(string, Action)> items, Dialog dialog)
        {
            var list = new LinearLayout(this);
            foreach (var (label, action) in items)
            {
                var item = new Button(this) { Text = label };
                item.Click += (s, e) =>
                {
                    // dialog is null when the list is shown outside a dialog. The dialog is
                    // dismissed before the item's action runs.
                    dialog?.Dismiss();
                    action();
                };
                list.AddView(item);
            }
            return list;
        }

        public void showMenu(string title, IEnumerable<(string, Action)> items)
        {
            var dialog = new Dialog(this);
            dialog.SetTitle(title);
            dialog.SetContentView(menuOf(items, dialog));
            dialog.Show();
        }

        /// <summary>
        /// Shows the current channel: its name above and its primary colour on the tabs.
        /// </summary>
        public void changeChannelColours()
        {
            // The title is null when there is no current channel.
            Title = User.getCurrentChannel()?.name;
            bottomNavigationView.SetBgPrimaryColor();
        }

        public bool IsAndroid()
        {
            // Always true, since this activity is the Android implementation of IDeviceInfo.
            return true;
        }

        public string GetOsVersion()
        {
            return UtilAndroid.getOsVersion();
        }

        public string GetFirebaseToken()
        {
            return FirebaseRegistrationHelper.getRegistrationToken(this);
        }
    }
}
