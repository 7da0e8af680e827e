/*
 * Shows locator regions in a RecyclerView, or an empty-state message when there are none.
 * NewInstance stores the action each region row triggers. The caller then sets Regions and calls
 * ShowRegionList, since nothing here shows the list automatically. The progress indicator is made
 * visible only while the fragment is added.
 */
namespace FenveRa
{
    using Android.OS;
    using System;
    using System.Collections.Generic;
    using Utilities;
    using View = Android.Views.View;

    public class RegionListFragment : CustomListFragment
    {
        public const string TAG = "GBStoreList";

        Action<LocatorRegion> clickAction;

        public static RegionListFragment NewInstance(Action<LocatorRegion> clickAction)
        {
            return new RegionListFragment
            {
                clickAction = clickAction,
            };
        }

        public List<LocatorRegion> Regions { get; set; }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            this.mainLayout.SetBgPrimaryColor();
        }

        public void ShowRegionList()
        {
            // Null and empty are treated alike: the empty-state text is shown and its action
            // button is hidden.
            if (Regions.IsNullOrEmpty())
            {
                this.SetupEmptyTable("Sorry, there are presently no stores in this region.", "");
                btnEmptyAction.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                this.HideEmptyTable();
                var layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this.navigationActivity);
                var adapter = new RegionAdapter(clickAction, Regions.OrEmptyList());

                this.recyclerView.SetAdapter(adapter);
                this.recyclerView.SetLayoutManager(layoutManager);
            }
        }

        public override void showProgress()
        {
            // The bar is touched only when it exists and the fragment is still added to its
            // activity.
            if (progressBar != null && IsAdded)
            {
                progressBar.Visibility = Android.Views.ViewStates.Visible;
            }
        }
    }
}
