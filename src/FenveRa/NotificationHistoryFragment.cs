/*
 * Shows the current channel's push notifications in a list and marks them read. OnCreate makes the
 * presenter with the repository, the preferences and the channel id. OnActivityCreated sets the
 * layout manager, asks for the notifications with this device's registration token, then marks
 * them all as read. The presenter answers with the list, the empty message or a helper dialog. The
 * inner adapter draws each row and opens its link when there is one.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    /// <summary>
    /// The channel's stored notifications, newest first; opening the page marks them all as read.
    /// </summary>
    public class NotificationHistoryFragment : CustomListFragment, NotificationHistoryPresenter.IView
    {
        NotificationHistoryPresenter presenter;

        public static NotificationHistoryFragment newInstance()
        {
            return new NotificationHistoryFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The channel id is read once here, so the presenter keeps the channel that was
            // current when the fragment was made.
            presenter = new NotificationHistoryPresenter(this, PushNotificationRepository.Instance, PreferencesHelperAndroid.getInstance(), User.GetCurrentChannelId());
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The layout manager is set before any adapter can arrive from the presenter.
            recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            presenter.showNotifications(FirebaseRegistrationHelper.getRegistrationToken(Activity));
            presenter.updateAllNotificationsAsRead();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Notifications;
        }

        public void showNotifications(List<PushNotification> notifications)
        {
            HideEmptyTable();
            // A new adapter replaces the whole list on each call.
            recyclerView.SetAdapter(new NotificationAdapter(Context, notifications));
        }

        public void showEmptyNotificationsMessage()
        {
            // No second text, and the empty-state action button is hidden.
            SetupEmptyTable("You have no notifications yet.", null);
            btnEmptyAction.Visibility = ViewStates.Gone;
        }

        public void showNotificationHelperDialog(string title, string message)
        {
            showDefaultDialog(title, message);
        }

        class NotificationAdapter : TwoLinesWithChevronAdapter<PushNotification>
        {
            readonly Context context;

            public NotificationAdapter(Context context, List<PushNotification> items) : base(context, items)
            {
                this.context = context;
            }

            public override void BindViewHolder(TwoLinesWithChevronViewHolder holder, PushNotification item)
            {
                // Unread notifications get a "New: " prefix; read ones show the bare title.
                holder.line1.Text = (item.hasBeenRead ? "" : "New: ") + item.title;
                // The sent time shows with day, short month, year, hour, minutes and AM or PM.
                holder.line2.Text = item.message + "\n" + DateTimeUtil.FormatDate(item.sentTime, "d MMM yyyy, h:mm tt");
                holder.line2.Visibility = ViewStates.Visible;
                var link = PushMessagingService.linkIntent(context, item);
                // The old handler is always removed, and a row without a link gets no new one, so
                // a reused row can't open the last item's link.
                holder.rootView.Click -= holder.rowClick;
                if (link != null)
                {
                    holder.chevron.Visibility = ViewStates.Visible;
                    holder.rootView.Click += holder.rowClick = (s, e) => context.StartActivity(link);
                }
            }
        }
    }
}
