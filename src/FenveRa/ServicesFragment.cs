/*
 * Lists service times in the base list's recycler view. The presenter is created in OnCreate,
 * loads services for the current channel once the activity exists, and is unsubscribed in
 * OnDestroy. On results, the list gets a ServiceAdapter whose row tap replaces the current
 * fragment with an event detail for that service. With no results, the base empty message shows
 * with its action button removed.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    /// <summary>
    /// The service times of every site of the channel; a service opens its detail.
    /// </summary>
    public class ServicesFragment : CustomListFragment, ServicesPresenter.IVIew
    {
        ServicesPresenter presenter;

        public static ServicesFragment newInstance()
        {
            return new ServicesFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new ServicesPresenter(this);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The layout manager is set before loading, so the adapter installed later by
            // ShowServices can lay out its rows.
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            presenter.loadServices(User.GetCurrentChannelId());
        }

        public override void OnDestroy()
        {
            // Paired with the presenter's creation in OnCreate; it runs before the base teardown.
            presenter.unsubscribe();
            base.OnDestroy();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Services;
        }

        public void ShowServices(List<OrgSite> sites, List<ServiceTime> serviceTimes)
        {
            HideEmptyTable();
            // Each call installs a new adapter. The callback builds the event detail from the
            // tapped service's name, times, detail, location and geo location.
            recyclerView.SetAdapter(new ServiceAdapter(Context, serviceTimes, s => navigationActivity.replaceFragment(
                EventDetailFragment.newInstance(s.serviceName, s.startDateTime, s.endDateTime, s.serviceDetail, s.serviceLocation, true, s.geoLocation), "service_detail_fragment")));
        }

        public void showEmptyServiceMessage()
        {
            SetupEmptyTable("There are no service times for this church.", null);
            btnEmptyAction.Visibility = ViewStates.Gone;
        }

        class ServiceAdapter : TwoLinesWithChevronAdapter<ServiceTime>
        {
            readonly Action<ServiceTime> open;

            public ServiceAdapter(Context context, List<ServiceTime> items, Action<ServiceTime> open) : base(context, items)
            {
                this.open = open;
            }

            public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, ServiceTime item)
            {
                holder.line1.Text = item.serviceName;
                // Second line: site and location, then on a new line the weekday with start time
                // and the end time, for example "Monday 9:00 AM - 10:30 AM". DateTime.Parse throws
                // on a string it cannot read.
                holder.line2.Text = item.siteName + ", " + item.serviceLocation + "\n" + DateTimeUtil.FormatDate(DateTime.Parse(item.startDateTime), "dddd h:mm tt")
                    + " - " + DateTimeUtil.FormatDate(DateTime.Parse(item.endDateTime), "h:mm tt");
                holder.line2.Visibility = holder.chevron.Visibility = ViewStates.Visible;
                // Holders are reused across items, so the handler stored for the previous item is
                // removed before the new one is stored and added. Without this, one tap would open
                // every item the holder had shown.
                holder.rootView.Click -= holder.rowClick;
                holder.rootView.Click += holder.rowClick = (s, e) => open(item);
            }
        }
    }
}
