/*
 * Serves push-notification data through a lazily created shared instance that owns a
 * PushNotificationDataStore. Token registration and topic calls pass straight to NotificationApi.
 * getRecentNotifications chooses by connectivity. Online, it fetches the channel's notifications,
 * plus a second channel's when the user has one, sets read flags from the cache and writes the
 * merged list back. Offline, it reads the cache. In both cases the result is sorted newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;
using Utilities;

namespace Utilities
{
    public class PushNotificationRepository : IPushNotificationRepository
    {
        private static PushNotificationRepository instance;
        private IPushNotificationDataStore dataStore;

        public static PushNotificationRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PushNotificationRepository();
                }
                return instance;
            }
        }

        private PushNotificationRepository()
        {
            dataStore = new PushNotificationDataStore();
        }

        public IObservable<Unit> prefetchRecentNotifications(string firebaseToken, string channelId)
        {
            // Without a token there is nothing to fetch, so a single Unit is emitted at once.
            if (String.IsNullOrEmpty(firebaseToken))
            {
                return Observable.Return(Unit.Default);
            }

            // Subscribing runs getRecentNotifications for its side effect of refreshing the cache;
            // the list itself is discarded.
            return getRecentNotifications(firebaseToken, channelId).Select(n=>
            {
                return Unit.Default;
            });
        }

        #region API calls
        /// <summary>
        /// Sends registration token to the backend. 
        /// </summary>
        /// <returns>The registration token to server.</returns>
        public IObservable<Unit> sendRegistrationTokenToServer(
            string firebaseToken, 
            string channelPartnerId,
            ProductType productType,
            string id = null
        )
        {
            return NotificationApi.sendRegistrationTokenToServer(firebaseToken, channelPartnerId, productType, id); 
        }

        public IObservable<List<Topic>> getNotificationTopics(string channelId)
        {
            return NotificationApi.getNotificationTopics(channelId);
        }

        public IObservable<List<UnsubscribedTopic>> getUnsubscribedNotificationTopics(string firebaseToken)
        {
            return NotificationApi.getUnsubscribedNotificationTopics(firebaseToken);
        }

        public IObservable<Unit> unsubscribeFromTopic(string firebaseToken, string[] topicIds)
        {
            return NotificationApi.unsubscribeFromTopic(firebaseToken, topicIds);
        }
        #endregion

        #region Repository
        public IObservable<List<PushNotification>> getRecentNotifications(string firebaseToken, string channelId)
        {
            IObservable<List<PushNotification>> notificationObservable;
            
            if (InternetCheck.hasInternet())
            {
                IObservable<List<PushNotification>> serverNotifications = NotificationApi.getRecentNotificationsObservable(firebaseToken, channelId)
                    .Select(PushNotificationMapper.naoToPresenter);

                IObservable<List<int>> readNotificationIds = dataStore.getReadNotificationIds(channelId);
                // Zip pairs the single server list with the single list of read ids. Both requests
                // run on subscription, and the save in Do is subscribed fire-and-forget, so its
                // outcome is not part of this stream.
                notificationObservable = serverNotifications.Zip(readNotificationIds, (recentNotifications, readIds) => {
                    if (User.getSecondChannel () != null) {
                        // This second request runs synchronously inside the Zip selector, and its
                        // URL is built here rather than through ApiUrlUtil. Any exception it
                        // throws ends the stream with an error.
                        List<PushNotificationNetwork> secondChannelPushNotifications = JsonUtil.ParseListFromJsonArray<PushNotificationNetwork> (
                            RestClient.GET (Constants.api + "/notification/recent?applicationToken=" + firebaseToken + "&channelPartnerId=" + User.getSecondChannel ().id + "&" + AppTypeConfig.getAppType (), 4)
                        );
                        // These second-channel items are later saved under channelId as well,
                        // because saveRecentNotifications stamps that id on every row.
                        recentNotifications.AddRange (secondChannelPushNotifications.Select (PushNotificationMapper.naoToPresenter));
                    }
                    // hasBeenRead is taken only from the local cache. For example, readIds [5]
                    // makes id 5 read and id 6 unread.
                    return recentNotifications.Select(rn => 
                    {
                        if (readIds.Contains(rn.id))
                            rn.hasBeenRead = true;
                        else
                            rn.hasBeenRead = false;

                        return rn;
                    }).ToList();
                }).Do(notifications => saveRecentNotifications(notifications, channelId).Subscribe());
            } else
            {
                // Offline results carry the read flags stored in the cache.
                notificationObservable = dataStore.getRecentNotifications(channelId);
                    
            }

            return notificationObservable.Select(notifications => {
                // Sorts in place, comparing y before x, which gives newest first. For example,
                // times 09:00 and 10:00 come out as 10:00 then 09:00.
                notifications.Sort((x, y) => DateTime.Compare(y.sentTime, x.sentTime));
                return notifications;
            });
        }

        /// <summary>
        /// Delegates to the data store's filtering count, not to its getUnreadNotificationsCount,
        /// which counts every row.
        /// </summary>
        public IObservable<int> getUnreadNotificationsCount(string channelId)
        {
            return dataStore.getUnreadNotificationCount (channelId);
        }

        public IObservable<Unit> flagNotificationAsRead(int notificationId)
        {
            return dataStore.flagNotificationAsRead(notificationId);
        }

        public IObservable<Unit> saveRecentNotifications(List<PushNotification> notifications, string channelId)
        {
            return dataStore.saveRecentNotifications (notifications, channelId);
        }

        public IObservable<Unit> updateAllNotificationsAsRead(string channelId)
        {
            return dataStore.updateAllNotificationsAsRead (channelId);
        }

        #endregion
    }
}
