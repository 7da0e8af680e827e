/*
 * Loads stored push notifications for one channel from the local database, newest first, hands
 * them to the view in local time and shows a one-time helper dialog. The loaded list is kept in a
 * field so updateAllNotificationsAsRead can skip the repository call when nothing was shown.
 */
using DecoupledUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Utilities
{
    public class NotificationHistoryPresenter : BasePresenter
    {
        public interface IView
        {
            void showNotifications(List<PushNotification> notifications);
            void showEmptyNotificationsMessage();
            void showNotificationHelperDialog(string title, string message);
        }


        IView view;
        IPushNotificationRepository repository;
        IPreferenceHelper prefHelper;
        /// <summary>
        /// Set by showNotifications; it stays null until a load succeeds, and only then can
        /// updateAllNotificationsAsRead act.
        /// </summary>
        List<PushNotification> notifications;
        string channelId;

        public NotificationHistoryPresenter(IView view, IPushNotificationRepository repository, IPreferenceHelper prefHelper, string channelId)
        {
            this.view = view;
            this.prefHelper = prefHelper;
            this.repository = repository;
            this.channelId = channelId;
        }


        /// <summary>
        /// Returns : every notification found in db or : the query to the stored notifications of the channelid failed
        /// </summary>
        public bool showNotifications(string firebaseToken)
        {
            try
            {
                using (var db = UtilitiesClass.getDatabaseConnection())
                {
                    // When another connection holds a lock, the query waits up to this timeout
                    // instead of failing at once.
                    db.BusyTimeout = Constants.TWO_SECONDS;
                    // Creates the table when it does not exist yet, so the first query on a new
                    // install returns an empty list instead of throwing.
                    db.CreateTable<PushNotificationLocal>();
                    var notifs = db.Table<PushNotificationLocal>().Where(n => n.channelId == channelId);
                    notifications = PushNotificationMapper.daotoPresenter(notifs.ToList());
                    // Order by date time
                    notifications = notifications.OrderByDescending(x => x.sentTime).ToList();

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // On a database failure the view is left untouched and the caller gets false; an
                // empty table still returns true.
                return false;
            }




            if (notifications == null || notifications.Count == 0)
            {
                view.showEmptyNotificationsMessage();
            }
            else
            {
                foreach (var n in notifications)
                {
                    // Converted after sorting, for display in the view.
                    n.sentTime = n.sentTime.ToLocalTime();
                }
                view.showNotifications(notifications);

                if (!prefHelper.hasNotificationHelperBeenShown())
                {
                    var appName = "this app";
                    // Builds that match none of the three checks use the channel name; the rest
                    // use the generic wording.
                    if (!BuildConfigUtil.isEzyChurch() && !BuildConfigUtil.isEzyConnect() && !BuildConfigUtil.isEzyRewards())
                    {
                        appName = BuildConfigUtil.getChannelName();
                    }
                    view.showNotificationHelperDialog("Notifications", "Your notifications from " + appName + " are kept here. Choose which ones you get in Settings.");
                    // The helper is shown once, the first time a non-empty list is shown.
                    prefHelper.updateNotificationHelperShown(true);
                }
            }
            return true;
        }

        public void updateAllNotificationsAsRead()
        {
            if (notifications != null && notifications.Count > 0)
            {
                // Runs on a new thread with nothing observing the result.
                repository.updateAllNotificationsAsRead(channelId).SubscribeOn(NewThreadScheduler.Default).Subscribe();
            }
        }
    }
}
