/*
 * Shows store locator results in a RecyclerView, passing each row the click action given to
 * NewInstance. Stores must be set before the list is shown. With showListWhenInit left at its
 * default of true, that happens as soon as the activity is created; otherwise the caller invokes
 * ShowStoreList later. A null or empty Stores list shows an empty-state message with its action
 * button hidden.
 */
namespace FenveRa
{
    using Android.OS;
    using System;
    using System.Collections.Generic;
    using Utilities;

    public class StoreListFragment : CustomListFragment
    {
        public const string TAG = "GBStoreList";

        private bool showListWhenInit;
        
        // information setting
        Action<LocatorResult> clickAction;

        public static StoreListFragment NewInstance(Action<Utilities.LocatorResult> clickAction, bool showListWhenInit = true)
        {
            return new StoreListFragment
            {
                clickAction = clickAction,
                showListWhenInit = showListWhenInit,
            };
        }

        public List<LocatorResult> Stores { get; set; }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            this.mainLayout.SetBgPrimaryColor();

            // When false, the list stays unpopulated until ShowStoreList is called.
            if (showListWhenInit)
            {
                this.ShowStoreList();
            }
        }

        public void ShowStoreList()
        {
            if (Stores.IsNullOrEmpty())
            {
                this.SetupEmptyTable("Sorry, there are presently no stores in this region.", "");
                btnEmptyAction.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                this.HideEmptyTable();
                var layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this.navigationActivity);
                var adapter = new RegionStoreAdapter(clickAction, Stores.OrEmptyList());

                this.recyclerView.SetAdapter(adapter);
                this.recyclerView.SetLayoutManager(layoutManager);
            }
        }
    }
}
