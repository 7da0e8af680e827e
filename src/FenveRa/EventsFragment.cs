/*
 * Shows a site's events in three sections (this week, next week and upcoming), each with a list
 * and an empty message. The presenter is made in OnCreate, the views in OnCreateView, and loading
 * starts in OnActivityCreated, so every callback finds its views. When there are several sites,
 * the presenter passes their list here, and the site button offers them in a menu that reports the
 * pick back to the presenter. Tapping an event goes through the navigator, which calls
 * goToEventDetail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    /// <summary>
    /// A site's events this week, next week and later; with several sites a button picks the site.
    /// </summary>
    public class EventsFragment : BaseFragment, EventsPresenter.IView, EventDetailNavigator.IView
    {
        /// <summary>
        /// Section headings in index order; indexes 0, 1 and 2 also select the matching entries in
        /// empties and lists.
        /// </summary>
        static readonly string[] titles = { "This Week", "Next Week", "Upcoming" };

        EventsPresenter presenter;
        EventDetailNavigator navigator;
        ProgressBar progressBar;
        TextView tvMessage;
        Button btnSite;
        /// <summary>
        /// Empty until setSiteSelectAction runs, so a menu opened before then lists no sites.
        /// </summary>
        List<OrgSite> sites = new List<OrgSite>();
        readonly TextView[] empties = new TextView[3];
        readonly RecyclerView[] lists = new RecyclerView[3];

        public static EventsFragment newInstance()
        {
            return new EventsFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new EventsPresenter(this);
            navigator = new EventDetailNavigator(this, AnalyticsAndroid.getInstance());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(btnSite = new Button(Context) { Text = "Select a site" });
            // Each site becomes a name and an action captured for that site, so the chosen site is
            // the one passed to the presenter.
            btnSite.Click += (s, e) => ((NavigationActivity)Activity).showMenu("Sites", sites.Select(site => (site.siteName, (Action)(() => presenter.siteSelected(site)))));
            layout.AddView(tvMessage = new TextView(Context) { Visibility = ViewStates.Gone });
            for (var i = 0; i < 3; i++)
            {
                layout.AddView(new TextView(Context) { Text = titles[i] });
                // Sections 0 and 1 reuse their lowercased title, giving for example "There are no
                // events this week.", while section 2 says "coming up."
                layout.AddView(empties[i] = new TextView(Context) { Text = "There are no events " + (i == 2 ? "coming up." : titles[i].ToLowerInvariant() + "."), Visibility = ViewStates.Gone });
                layout.AddView(lists[i] = new RecyclerView(Context));
                lists[i].SetLayoutManager(new LinearLayoutManager(Context));
            }
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter.initializeEventsPage(User.GetCurrentChannelId(), User.getSiteId(), NavDelegate.getInstance().functions);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Events;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }

        public void showInitialMessage(string message)
        {
            tvMessage.Text = message;
            tvMessage.Visibility = ViewStates.Visible;
            // Clears every list and keeps all empty messages hidden, so only the initial message
            // shows.
            for (var i = 0; i < 3; i++)
            {
                show(i, new List<EventItem>());
                empties[i].Visibility = ViewStates.Gone;
            }
        }

        public void hideInitialMessage()
        {
            tvMessage.Visibility = ViewStates.Gone;
        }

        public void hideSiteSelectButton()
        {
            btnSite.Visibility = ViewStates.Gone;
        }

        public void setSiteSelectAction(List<OrgSite> sites)
        {
            this.sites = sites;
            btnSite.Visibility = ViewStates.Visible;
        }

        public void setSiteSelectButtonText(string text)
        {
            btnSite.Text = text;
        }

        public void showThisWeekEmpty() => show(0, null);
        public void showNextWeekEmpty() => show(1, null);
        public void showUpcomingEmpty() => show(2, null);
        public void showThisWeeksEvents(List<EventItem> events) => show(0, events);
        public void showNextWeeksEvents(List<EventItem> events) => show(1, events);
        public void showUpcomingEvents(List<EventItem> events) => show(2, events);

        /// <summary>
        /// Null marks a section as empty: its message shows and an empty list is set. Any list,
        /// even an empty one, hides the message.
        /// </summary>
        void show(int section, List<EventItem> events)
        {
            empties[section].Visibility = events == null ? ViewStates.Visible : ViewStates.Gone;
            // A new adapter is set on every call, replacing whatever the section showed.
            lists[section].SetAdapter(new EventAdapter(Context, events ?? new List<EventItem>(), ev => navigator.goToEventDetail(ev, GaConst.Category.Events)));
        }

        /// <summary>
        /// Details opened from a list item are always marked as an event, not a service, so the
        /// detail screen's analytics use the event category.
        /// </summary>
        public void goToEventDetail(EventItem ev)
        {
            ((NavigationActivity)Activity).replaceFragment(EventDetailFragment.newInstance(ev.eventName, ev.startTime, ev.endTime, ev.description, ev.location, false, ev.geoLocation), "event_detail_fragment");
        }

        class EventAdapter : TwoLinesWithChevronAdapter<EventItem>
        {
            /// <summary>
            /// Called with the tapped item; the fragment passes in the navigator's goToEventDetail.
            /// </summary>
            readonly Action<EventItem> open;

            public EventAdapter(Context context, List<EventItem> items, Action<EventItem> open) : base(context, items)
            {
                this.open = open;
            }

            public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, EventItem item)
            {
                holder.line1.Text = item.eventName;
                // The second line holds the start weekday, day, month and time, then the location
                // on a new line.
                holder.line2.Text = DateTimeUtil.FormatDate(DateTime.Parse(item.startTime), "ddd d MMM, h:mm tt") + "\n" + item.location;
                holder.line2.Visibility = holder.chevron.Visibility = ViewStates.Visible;
                // Holders are reused for other items, so the old handler is removed before the new
                // one is added; otherwise one tap would open every item the row had held.
                holder.rootView.Click -= holder.rowClick;
                holder.rootView.Click += holder.rowClick = (s, e) => open(item);
            }
        }
    }
}
