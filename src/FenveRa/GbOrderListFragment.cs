/*
 * Builds the shopping list page in code and leaves the data work to GbOrderListPresenter, which
 * calls back through the IView methods to fill the rows, the pickup store, the info button and the
 * confirm dialog. The order itself lives in GbOrderStateSingleton. Each row holds its GbOrderItem,
 * so a quantity spinner writes straight into that item. The buttons open other pages through
 * NavigationActivity.replaceFragment, and ShowOrderPage is how those pages unwind the back stack
 * to return here.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using DecoupledUtilities;

namespace FenveRa
{
    /// <summary>
    /// The shopping list: the pickup store, the products and comments with their quantities, the ways to add more,
    /// the order's extra information and the order's submission.
    /// </summary>
    public class GbOrderListFragment : BaseFragment, GbOrderListPresenter.IView
    {
        public const string TAG = "shoppinglist_fragment";

        GbOrderListPresenter presenter;
        ProgressBar progressBar;
        TextView tvLocation, tvEmpty;
        LinearLayout orderList;
        Button btnInfo;
        List<AttributeNameId> attributes;

        /// <summary>
        /// Goes back to the shopping list the page was opened from.
        /// </summary>
        public static void ShowOrderPage(NavigationActivity activity)
        {
            var manager = activity.SupportFragmentManager;
            // Pops one back stack entry at a time until the container shows a GbOrderListFragment.
            // PopBackStackImmediate returns false once the stack is empty, which also ends the
            // loop, so the body has nothing to do.
            while (!(manager.FindFragmentById(activity.fragmentContainer.Id) is GbOrderListFragment) && manager.PopBackStackImmediate())
            {
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The presenter receives the channel id current at creation.
            presenter = new GbOrderListPresenter(this, User.GetCurrentChannelId());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(tvLocation = new TextView(Context) { Text = "Pickup store: none chosen" });
            addButton(layout, "Choose pickup store", () => open(GbOrderRegionLocatorTabletFragment.newInstance(null), GbOrderRegionLocatorTabletFragment.TAG));
            layout.AddView(tvEmpty = new TextView(Context) { Text = "Your shopping list is empty.", Visibility = ViewStates.Gone });
            layout.AddView(orderList = new LinearLayout(Context));
            addButton(layout, "Add a product", () => open(GbProductSelectFragment.NewInstance(GbProductSelectPresenter.SelectMode.FromCategory, null), "gb_product_select"));
            addButton(layout, "Search products", () => open(new GbProductSearchFragment(), "gb_product_search"));
            addButton(layout, "From favourites", () => open(GbProductSelectFragment.NewInstance(GbProductSelectPresenter.SelectMode.FromFavorite, null), "gb_product_select"));
            addButton(layout, "Add a comment", addComment);
            // btnInfo is kept for ShowInfoIcon and HideInfoIcon. The tap reads the attributes
            // field at click time, so it gets the list from the latest ShowInfoIcon call.
            btnInfo = addButton(layout, "Order information", () => goToOrderInfo(attributes));
            // The presenter builds the message and answers with showConfirmDialog.
            addButton(layout, "Submit order", presenter.setupConfirmDialog);
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // init runs after OnCreateView, since its callbacks write into the views made there.
            presenter.init();
        }

        Button addButton(LinearLayout layout, string text, System.Action action)
        {
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) => action();
            layout.AddView(button);
            return button;
        }

        void open(AndroidX.Fragment.App.Fragment fragment, string tag)
        {
            ((NavigationActivity)Activity).replaceFragment(fragment, tag);
        }

        void addComment()
        {
            var dialog = new TextInputDialog("Add a comment", "A note for the store about this order", "Cancel") { SecondBtnText = "Add" };
            // On Add, the comment joins the shared order and the whole list is redrawn from it.
            dialog.setClickAction(input =>
            {
                GbOrderStateSingleton.Instance.addFreeformComment(input.Text);
                showOrderList(GbOrderStateSingleton.Instance.getOrders());
            });
            UtilAndroid.ShowSupportDialog(Activity, dialog, true);
        }

        public void showOrderList(List<GbOrderItem> products)
        {
            tvEmpty.Visibility = ViewStates.Gone;
            // Every call rebuilds all rows from the given list.
            orderList.RemoveAllViews();
            foreach (var item in products)
            {
                var row = new LinearLayout(Context);
                var product = item.productTuple.Item1;
                // A comment item has no product. A product row lists its name, then its selected
                // options: Milk with options 1 L and Skim reads "Milk, 1 L, Skim".
                var options = product?.selectedAttributes?.Select(a => a.name) ?? Enumerable.Empty<string>();
                row.AddView(new TextView(Context) { Text = product == null ? "Comment: " + item.freeformComment : string.Join(", ", options.Prepend(product.productName)) });
                if (product != null)
                {
                    var quantity = new Spinner(Context) { Adapter = new SimpleSpinnerAdapter(Context, TextConstants.QUANTITY_LIST.ToArray(), Color.Black) };
                    // Quantity n sits at spinner position n - 1, and QuantitySelected maps it back
                    // with position + 1: a quantity of 3 selects position 2.
                    quantity.SetSelection(item.productTuple.Item2 - 1);
                    quantity.OnItemSelectedListener = new QuantitySelected(item);
                    row.AddView(quantity);
                }
                // The index is looked up at click time, so it matches the row's place after
                // earlier rows were removed.
                addButton(row, "Remove", () => presenter.removeItem(orderList.IndexOfChild(row)));
                orderList.AddView(row);
            }
        }

        public void showLocation(string location)
        {
            tvLocation.Text = "Pickup store: " + location;
        }

        public void showEmptyOrderMessage()
        {
            orderList.RemoveAllViews();
            tvEmpty.Visibility = ViewStates.Visible;
        }

        public void goToHomePage()
        {
            // Posts the tab change to the UI thread; tab 0 is the first tab.
            Activity.RunOnUiThread(() => ((NavigationActivity)Activity).selectTab(0));
        }

        public void removeItem(int position)
        {
            // Drops only that row's view; the other rows stay as built.
            orderList.RemoveView(orderList.GetChildAt(position));
        }

        public void showConfirmDialog(string message)
        {
            UtilAndroid.ShowSupportDialog(Activity, new BaseCustomDialogFragment
            {
                Title = "Submit Order",
                Message = message,
                FirstBtnText = "Cancel",
                SecondBtnText = "Submit",
                SecondBtnListener = presenter.sendOrder
            }, true);
        }

        public void goToOrderInfo(List<AttributeNameId> attributes)
        {
            UtilAndroid.ShowSupportDialog(Activity, new EditTextListDialogFragment((NavigationActivity)Activity, attributes) { Title = "Order information" }, true);
        }

        public void ShowInfoIcon(List<AttributeNameId> attributes)
        {
            this.attributes = attributes;
            btnInfo.Visibility = ViewStates.Visible;
        }

        public void HideInfoIcon()
        {
            btnInfo.Visibility = ViewStates.Gone;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            // Does nothing when the fragment has no activity; otherwise it hides the bar on the UI
            // thread.
            Activity?.RunOnUiThread(() => progressBar.Visibility = ViewStates.Gone);
        }

        class QuantitySelected : Java.Lang.Object, AdapterView.IOnItemSelectedListener
        {
            readonly GbOrderItem item;

            public QuantitySelected(GbOrderItem item)
            {
                this.item = item;
            }

            public void OnItemSelected(AdapterView parent, View view, int position, long id)
            {
                item.productTuple.Item2 = position + 1;
            }

            public void OnNothingSelected(AdapterView parent)
            {
            }
        }
    }
}
