/*
 * The community home screen: a banner and one recycler list of rows. The rows are filled by a
 * presenter that is created in OnCreate, asked for data once the activity exists and unsubscribed
 * in OnDestroy. Rows are keyed by their delegate type, so media and events each hold one slot that
 * later calls replace, while each carousel is appended as its channel loads. Tapping an item opens
 * a series or an event detail through the navigators, or selects a site through the presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Square.Picasso;

namespace FenveRa
{
    /// <summary>
    /// The community home: the app banner over rows of latest media, upcoming events (after a site is chosen when
    /// there are several) and the resource carousels.
    /// </summary>
    public class CommunityHomeFragment : BaseNavFragment, CommunityHomePresenter.IView
    {
        CommunityHomePresenter presenter;
        ContentDetailNavigator navigator;
        EventDetailNavigator eventNavigator;
        RecyclerDelegateAdapter adapter;
        ProgressBar progressBar;
        ImageView banner;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new CommunityHomePresenter(this, PushNotificationRepository.Instance);
            navigator = new ContentDetailNavigator(this, AnalyticsAndroid.getInstance());
            eventNavigator = new EventDetailNavigator(this, AnalyticsAndroid.getInstance());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(banner = new ImageView(Context) { Visibility = ViewStates.Gone });
            var rows = new RecyclerView(Context);
            rows.SetLayoutManager(new LinearLayoutManager(Context));
            rows.SetAdapter(adapter = new RecyclerDelegateAdapter());
            layout.AddView(rows);
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            var nav = NavDelegate.getInstance();
            // Asks for the data with the shared navigation functions and config for the current
            // channel.
            presenter.showCommunityHomeData(nav.functions, nav.config, User.GetCurrentChannelId(), null, false);
        }

        public override void OnDestroy()
        {
            presenter.unsubscribe();
            base.OnDestroy();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.CommunityHome;
        }

        void setRow(IAdapterRowDelegate row)
        {
            // The first row of the same delegate type is looked up: none (-1) appends, and a match
            // is replaced in place, so repeated show calls never duplicate a row.
            var index = adapter.getFirstIndexOfDelegateType(row.GetType());
            if (index == -1)
            {
                adapter.addRow(row);
            }
            else
            {
                adapter.updateRow(index, row);
            }
        }

        /// <summary>
        /// Pairs a label with a click listener that wraps the action, the shape every row delegate
        /// here takes.
        /// </summary>
        static (string, View.IOnClickListener) item(string label, Action click) => (label, new ViewClickListener(click));

        public void showBanner(AppBanner appBanner)
        {
            banner.Visibility = ViewStates.Visible;
            Picasso.With(Context).Load(appBanner.path).Into(banner);
        }

        public void hideBanner()
        {
            banner.Visibility = ViewStates.Gone;
        }

        public void showMedia(List<MiniMediaEpisode> episodes)
        {
            // Each episode opens its season's series under the current channel, tagged as a
            // carousel tap.
            setRow(new MediaRowDelegate("Latest media", episodes.Select(e =>
                item(e.name, () => navigator.goToSeries(e.season.id, e.season.name, User.getCurrentChannel(), GaConst.Category.Carousel)))));
        }

        public void hideMedia()
        {
            adapter.removeItems(typeof(MediaRowDelegate));
        }

        public void showEvents(List<EventItem> events)
        {
            // The start time is parsed in the device culture and shown like "5 Mar, 7:30 PM"; text
            // it cannot parse throws.
            setRow(new EventRowDelegate("Upcoming events", events.Select(e =>
                item(e.eventName + " | " + DateTimeUtil.FormatDate(DateTime.Parse(e.startTime), "d MMM, h:mm tt"), () => eventNavigator.goToEventDetail(e, GaConst.Category.Events)))));
        }

        public void showSitePickerOption(List<OrgSite> sites)
        {
            // The picker uses the event row type, so the picker and the event list share one slot
            // and each replaces the other.
            setRow(new EventRowDelegate("Choose your site for its events", sites.Select(s => item(s.siteName, () => presenter.selectSite(s.id, false)))));
        }

        public void hideEvents()
        {
            // Removing by type also removes a site picker, since it shares the event row type.
            adapter.removeItems(typeof(EventRowDelegate));
        }

        public void addCarouselRow(StandardCarouselRow row, string channelId)
        {
            // Each carousel is appended only when its channel arrives, so carousels show in
            // arrival order, and every call adds another row.
            ChannelRepository.Instance.getChannelData(channelId).applySchedulers().Subscribe(channel =>
                adapter.addRow(new CarouselRowDelegate(row.header, row.type, row.items, navigator, channel)));
        }

        public void hideCarouselLoading()
        {
            adapter.hideProgress();
        }

        public void hideCarousels()
        {
            adapter.hideProgress();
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
