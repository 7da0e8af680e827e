/*
 * Handles taps on the bottom navigation bar by using the tapped item's Order as an index into the
 * shared main button list, sending an analytics event and passing the click to
 * NavButtonClickLogic. A fresh selection records the position only when that click logic reports
 * success. A reselection first checks the activity's current fragment tag to decide whether the
 * tab's action should run again.
 */
using System;
using System.Linq;

using Google.Android.Material.BottomNavigation;
using Android.Views;

using Android.Runtime;

namespace FenveRa
{
    public class BottomNavigationViewListener : Java.Lang.Object,
        BottomNavigationView.IOnNavigationItemSelectedListener,
        BottomNavigationView.IOnNavigationItemReselectedListener
    {
        /// <summary>
        /// Set only after a successful selection, so a failed click keeps the previously active
        /// position.
        /// </summary>
        public int CurrentPosition;
        private NavigationActivity navActivity;
        private NavDelegate navDelegate;

        public BottomNavigationViewListener(NavigationActivity navActivity)
        {
            this.navActivity = navActivity;
            this.navDelegate = NavDelegate.getInstance();
        }

        public void OnNavigationItemReselected(IMenuItem item)
        {
            var btn = navDelegate.getMainButtons()[item.Order];

            //Don't allow to reselect norsania tab if it's not shown
            if(this.ShouldReselectTab(item))
            {  
                this.SelectBottomTab(item);
            }

        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {
            bool res = this.SelectBottomTab(item);

            // A false result means the click logic did not complete, so the stored position stays
            // unchanged.
            if(res == true)
                this.CurrentPosition = item.Order;

            return res;
        }

        /// <summary>
        /// no need to reselect the same tab again and again
        /// </summary>
        /// <param name="item"></param>
        private bool ShouldReselectTab(IMenuItem item)
        {
            string currFragment = navActivity.currentFragmentTag;

            if ("norsania_auth_fragment" == currFragment)
            {
                return this.CurrentPosition != item.Order;
            }
            if("web_fragment_garvanex" == currFragment)
            {
                return false;
            }

            // Outside the special fragments, a tab reruns only when the screen shown is not one of
            // the bottom tab roots.
            return !navActivity.listBottomTabTags.Contains(currFragment);
        }

        private bool SelectBottomTab(IMenuItem item)
        {
            AnalyticsAndroid analytics = AnalyticsAndroid.getInstance();

            // The item's Order must line up with positions in the main button list.
            NavButton btn = navDelegate.getMainButtons()[item.Order];
            NavButtonClickLogic logic = new NavButtonClickLogic(this.navActivity, btn,
                    navDelegate.functions, navDelegate.config
            );

            // Analytics - sends the event
            analytics.sendEvent(GaEventFactory.getBottomTabsClickEvent(btn.type));

            return logic.OnClick();
        }

    }
}
