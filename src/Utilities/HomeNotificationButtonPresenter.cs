/*
 * Shows or hides a home-screen notification button from the unread count. When notifications are
 * enabled and a push token is present, the recent-notifications and unread-count streams are
 * zipped and the pair decides the button. Otherwise, or on error, the button is hidden.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class HomeNotificationButtonPresenter : BasePresenter
    {
        private IView view;

        public HomeNotificationButtonPresenter(IView view)
        {
            this.view = view;
        }

        public void init(SystemFunction functions, string firebaseToken, string channelId)
        {
            if (functions.notifications && !string.IsNullOrEmpty(firebaseToken))
            {
                var recentNotifications = PushNotificationRepository.Instance.getRecentNotifications(firebaseToken, channelId);
                var unreadCount = PushNotificationRepository.Instance.getUnreadNotificationsCount(channelId);

                // Zip emits only once both sources have produced a value; the recent list is
                // carried in the tuple, but only the count is read.
                var obs = recentNotifications.Zip(unreadCount, (recent, unread) => (recent, unread));
                addSubscription(RxUtil.applySchedulers(obs)
                    .Subscribe(((List<PushNotification> recent, int unread) tuple) =>
                    {
                        // The wording follows the count: 1 gives "You have 1 recent notification",
                        // 3 gives "You have 3 recent notifications", and 0 hides the button.
                        if (tuple.unread > 0)
                        {
                            if (tuple.unread > 1)
                            {
                                view.showNotificationButton($"You have {tuple.unread} recent notifications");
                            }
                            else
                            {
                                view.showNotificationButton($"You have {tuple.unread} recent notification");
                            }
                        }
                        else
                        {
                            view.hideNotificationButton();
                        }
                    }, error => view.hideNotificationButton())
                );
            }
            else
            {
                view.hideNotificationButton();
            }
        }

        public interface IView
        {
            void showNotificationButton(string message);

            void hideNotificationButton();
        }
    }
}
