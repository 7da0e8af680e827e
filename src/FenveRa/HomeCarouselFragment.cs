/*
 * Shows a home page made of carousel rows under an optional banner. OnCreate turns the button type
 * from the arguments into a carousel page kind, then builds the presenter and the navigator that
 * every row uses for taps. For most types the presenter loads the rows and pushes them one at a
 * time through addRowToCarousel. The genre type skips the presenter's carousels and subscribes to
 * the genre rows itself. The banner is loaded in every case.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;

namespace FenveRa
{
    /// <summary>
    /// A carousel home (app home, series home, resources, Resonate, MiriLix) or the genre rows: the banner over
    /// one row per carousel; a tap on an item opens its detail.
    /// </summary>
    public class HomeCarouselFragment : BaseNavFragment, HomeCarouselPresenter.IView
    {
        const string BUTTON_TYPE = "button_type";

        ButtonType type;
        HomeCarouselPresenter presenter;
        ContentDetailNavigator navigator;
        RecyclerDelegateAdapter adapter;
        ProgressBar progressBar;
        ViewPager banner;
        /// <summary>
        /// The banner's id is made per instance, so the pager and its child page fragments have an
        /// id to attach to.
        /// </summary>
        readonly int bannerId = View.GenerateViewId();

        public static HomeCarouselFragment newInstance(ButtonType type)
        {
            var args = new Bundle();
            args.PutString(BUTTON_TYPE, type.ToString());
            return new HomeCarouselFragment { Arguments = args };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The type travels as its name, so Enum.Parse turns it back into the value, the
            // reverse of newInstance.
            type = Enum.Parse<ButtonType>(Arguments.GetString(BUTTON_TYPE));
            var nav = NavDelegate.getInstance();
            // AppHomeSeries gives the Media page, and Resources gives Custom only when custom
            // resources are switched on. Every other type, including Resources with that switch
            // off, gives Homepage.
            var page = type == ButtonType.AppHomeSeries ? CarouselType.Media
                : type == ButtonType.Resources && nav.functions.customResources ? CarouselType.Custom : CarouselType.Homepage;
            // The page kind is passed to the presenter as its int value.
            presenter = new HomeCarouselPresenter(this, nav.functions, nav.config, (int)page);
            navigator = new ContentDetailNavigator(this, AnalyticsAndroid.getInstance());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(banner = new ViewPager(Context) { Id = bannerId, Visibility = ViewStates.Gone });
            var rows = new RecyclerView(Context);
            rows.SetLayoutManager(new LinearLayoutManager(Context));
            rows.SetAdapter(adapter = new RecyclerDelegateAdapter());
            layout.AddView(rows);
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            var channelId = User.GetCurrentChannelId();
            presenter.loadBanner(channelId);
            if (type != ButtonType.Genre)
            {
                presenter.loadCarousels(channelId, User.getCurrentProfileId());
                return;
            }
            // Each genre row can yield two carousel rows, one for movies and one for seasons, each
            // with its header suffixed; an empty half adds nothing. When the sequence ends,
            // hideCarouselLoading removes the list's loading indicator.
            CarouselApi.getGenreRowObservable(channelId, User.getCurrentProfileId()).applySchedulers().Subscribe(row =>
            {
                if (row.movieItems.Count > 0)
                {
                    adapter.addRow(new CarouselRowDelegate(row.header + " movies", StandardCarouselRow.TYPE_MOVIE, row.movieItems, navigator, User.getCurrentChannel()));
                }
                if (row.seasonItems.Count > 0)
                {
                    adapter.addRow(new CarouselRowDelegate(row.header + " seasons", StandardCarouselRow.TYPE_SEASON, row.seasonItems, navigator, User.getCurrentChannel()));
                }
            }, hideCarouselLoading);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return type == ButtonType.Genre ? GaConst.ScreenName.GenreCarousels : GaConst.ScreenName.Carousels;
        }

        public void hideCarouselLoading()
        {
            adapter.hideProgress();
        }

        public void addRowToCarousel(StandardCarouselRow row)
        {
            // Each pushed row keeps its own header and type and shares this fragment's navigator
            // for taps.
            adapter.addRow(new CarouselRowDelegate(row.header, row.type, row.items, navigator, User.getCurrentChannel()));
        }

        public void showBanner(AppBanner appBanner)
        {
            banner.Visibility = ViewStates.Visible;
            // The banner pager gets a single page, built from the banner's path.
            banner.Adapter = new PageIndicatorAdapter(ChildFragmentManager, new List<string> { appBanner.path.Path }, "banner");
        }

        public void hideBanners()
        {
            banner.Visibility = ViewStates.Gone;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
