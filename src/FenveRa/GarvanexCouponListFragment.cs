/*
 * Fills one RecyclerView from GarvanexCouponListPresenter callbacks: the presenter fetches for the
 * current channel (and user) and calls back ShowCouponList, ShowOfferList, showEmptyCouponList or
 * the detail methods. Arguments carry three strings. isCategory picks between two pages: the
 * top-level page adds four tab buttons that each rerun a fetch, and the other shows a single
 * category. A coupon id in the arguments also fetches that coupon's detail once the list is
 * requested. Favourite coupons and offers are whole lists, read from and saved back to User inside
 * the detail dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    /// <summary>
    /// The discounts page: the channel's coupon categories (with the favourites, offers and favourite offers lists), or,
    /// for isCategory "yes", one category's coupons; a coupon or an offer opens its detail, which can favourite it.
    /// </summary>
    public class GarvanexCouponListFragment : CustomListFragment, GarvanexCouponListPresenter.IView
    {
        /// <summary>
        /// Keys for the Arguments bundle; all three values are stored as strings.
        /// </summary>
        const string IS_CATEGORY = "isCategory", CATEGORY_ID = "categoryId", COUPON_ID = "couponId";

        GarvanexCouponListPresenter presenter;

        // With a coupon id (a push link) the page opens that coupon's detail too.
        public static GarvanexCouponListFragment NewInstance(string isCategory, string categoryId, string couponId = null)
        {
            var args = new Bundle();
            args.PutString(COUPON_ID, couponId);
            args.PutString(IS_CATEGORY, isCategory);
            args.PutString(CATEGORY_ID, categoryId);
            return new GarvanexCouponListFragment { Arguments = args };
        }

        /// <summary>
        /// Only the exact string "yes" selects the category page; null Arguments, a null value or
        /// any other value such as "Yes" give the top-level page.
        /// </summary>
        bool isCategory => Arguments?.GetString(IS_CATEGORY) == "yes";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Created in OnCreate so it exists before OnCreateView wires the tabs and
            // OnActivityCreated starts the first fetch.
            presenter = new GarvanexCouponListPresenter(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            if (!isCategory)
            {
                var tabs = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
                // Each tab reads the channel id when clicked, not when the tab is built.
                AddTab(tabs, "All discounts", () => presenter.FetchAllCoupons(User.GetCurrentChannelId()));
                AddTab(tabs, "Favourites", () => presenter.FetchFavrouiteCoupons(User.GetCurrentChannelId()));
                AddTab(tabs, "Offers", () => presenter.FetchOffers(User.GetCurrentChannelId(), User.getUserId(), null));
                AddTab(tabs, "Favourite offers", () => presenter.FetchFavrouiteOffers(User.GetCurrentChannelId()));
                // Index 0 puts the tab row above the content the base view placed in mainLayout.
                mainLayout.AddView(tabs, 0);
            }
            return view;
        }

        void AddTab(LinearLayout tabs, string text, Action action)
        {
            var button = new Button(Context) { Text = text };
            button.Click += (s, e) => action();
            tabs.AddView(button);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The layout manager is set before any fetch can hand the view an adapter.
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            if (isCategory)
            {
                presenter.FetchCoupons(User.GetCurrentChannelId(), User.getUserId(), Arguments.GetString(CATEGORY_ID));
            }
            else
            {
                presenter.FetchAllCoupons(User.GetCurrentChannelId());
            }
            // The coupon id must be a decimal integer string; int.Parse throws on anything else.
            if (Arguments.GetString(COUPON_ID) != null)
            {
                presenter.FetchCouponDetail(User.GetCurrentChannelId(), User.getUserId(), int.Parse(Arguments.GetString(COUPON_ID)));
            }
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.CouponsList;
        }

        public void ShowCouponList(List<GarvanexCouponModel> coupons, bool isFromFavourite)
        {
            HideEmptyTable();
            // Only the top-level, non-favourite list is grouped into categories; category pages
            // and favourite lists show one coupon per row.
            if (!isCategory && !isFromFavourite)
            {
                // GroupBy keeps first-seen order: coupons with group ids 3, 5, 3 give two rows,
                // [first, third] then [second]. No group is empty, so g[0] always exists.
                var categories = coupons.GroupBy(c => c.couponGroupId).Select(g => g.ToList()).ToList();
                // A category row shows its first coupon's groupId and a count such as "2
                // discounts"; a tap opens that category through CouponCategoryClickListener, with
                // the group id as a string.
                recyclerView.SetAdapter(new Rows<List<GarvanexCouponModel>>(Context, categories, g => (g[0].groupId, g.Count + " discounts"),
                    (v, g) => new CouponCategoryClickListener(navigationActivity, g[0].couponGroupId.ToString()).OnClick(v)));
                return;
            }
            // A tap on a coupon row asks the presenter for the detail, which comes back through
            // ShowCouponDetail.
            recyclerView.SetAdapter(new Rows<GarvanexCouponModel>(Context, coupons, c => (c.couponOrgName, c.description),
                (v, c) => presenter.FetchCouponDetail(User.GetCurrentChannelId(), User.getUserId(), c.id)));
        }

        public void ShowOfferList(List<GarvanexGalraRoCouponOffers> coupons, bool isFromFavourite)
        {
            HideEmptyTable();
            // A missing merchant leaves the first line null.
            recyclerView.SetAdapter(new Rows<GarvanexGalraRoCouponOffers>(Context, coupons, o => (o.merchant?.name, o.description),
                (v, o) => presenter.FetchOfferDetail(User.GetCurrentChannelId(), User.getUserId(), o.id)));
        }

        public void showEmptyCouponList(string emptyPrompt)
        {
            // An empty adapter clears the old rows; its null lines and open functions are never
            // called because no row is bound.
            recyclerView.SetAdapter(new Rows<GarvanexCouponModel>(Context, new List<GarvanexCouponModel>(), null, null));
            SetupEmptyTable(emptyPrompt, null);
            btnEmptyAction.Visibility = ViewStates.Gone;
        }

        public void ShowCouponDetail(GarvanexCouponModel coupon)
        {
            var favourites = User.getFavouriteCoupons() ?? new List<GarvanexCouponModel>();
            // Whether the coupon is a favourite is fixed when the dialog opens; it sets the button
            // text and which way the button toggles.
            var isFavourite = favourites.Any(c => c.id == coupon.id);
            UtilAndroid.ShowSupportDialog(Activity, new BaseCustomDialogFragment
            {
                Title = coupon.couponOrgName,
                Message = coupon.description + "\nCode: " + coupon.couponCode + (coupon.website == null ? "" : "\n" + coupon.website),
                FirstBtnText = isFavourite ? "Remove from favourites" : "Add to favourites",
                FirstBtnListener = () =>
                {
                    // Removing by id before adding keeps one copy. With favourite ids [4, 7],
                    // opening coupon 7 removes it to give [4], while opening coupon 9 gives [4, 7,
                    // 9].
                    favourites.RemoveAll(c => c.id == coupon.id);
                    if (!isFavourite)
                    {
                        favourites.Add(coupon);
                    }
                    User.saveFavouriteCoupons(favourites);
                },
                SecondBtnText = "Close"
            }, true);
        }

        public void ShowOfferDetail(GarvanexGalraRoCouponOffers coupon)
        {
            var favourites = User.getFavouriteOffers() ?? new List<GarvanexGalraRoCouponOffers>();
            var isFavourite = favourites.Any(o => o.id == coupon.id);
            // The first location's address, or null when there are no locations or the list is
            // null; with no address, no line is added.
            var address = coupon.locations?.FirstOrDefault()?.address;
            UtilAndroid.ShowSupportDialog(Activity, new BaseCustomDialogFragment
            {
                Title = coupon.merchant?.name,
                Message = coupon.description + (address == null ? "" : "\n" + address.streetAddress + ", " + address.city),
                FirstBtnText = isFavourite ? "Remove from favourites" : "Add to favourites",
                FirstBtnListener = () =>
                {
                    favourites.RemoveAll(o => o.id == coupon.id);
                    if (!isFavourite)
                    {
                        favourites.Add(coupon);
                    }
                    User.saveFavouriteOffers(favourites);
                },
                SecondBtnText = "Close"
            }, true);
        }

        public void ShowUpdateMembershipNoDialog(string title, string message)
        {
            hideProgress();
            UIUtilAndroid.ShowInputMembershipNoDialog(Activity, title, message, true);
        }

        /// <summary>
        /// Binds any item type to the two-line chevron row, using a text function and a tap
        /// callback given by the caller.
        /// </summary>
        class Rows<T> : TwoLinesWithChevronAdapter<T>
        {
            readonly Func<T, (string, string)> lines;
            readonly Action<View, T> open;

            public Rows(Android.Content.Context context, List<T> items, Func<T, (string, string)> lines, Action<View, T> open) : base(context, items)
            {
                this.lines = lines;
                this.open = open;
            }

            public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, T item)
            {
                (holder.line1.Text, holder.line2.Text) = lines(item);
                holder.line2.Visibility = ViewStates.Visible;
                holder.chevron.Visibility = ViewStates.Visible;
                // A holder is reused for other items, so the handler kept in rowClick is removed
                // before the new one is added; otherwise a recycled row would open its old item
                // too.
                holder.rootView.Click -= holder.rowClick;
                holder.rootView.Click += holder.rowClick = (s, e) => open(holder.rootView, item);
            }
        }
    }
}
