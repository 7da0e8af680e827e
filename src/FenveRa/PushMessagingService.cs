/*
 * Turns each incoming push message's extras into a PushNotification and appends it to the current
 * channel's stored recent notifications, replacing any stored entry with the same id. The store
 * read and write run on one shared event-loop scheduler, so messages are saved one after another.
 * linkIntent, called elsewhere, maps a notification's action through startFragments to the screen
 * the navigation activity should open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace FenveRa
{
    /// <summary>
    /// Receives the push service's data messages and keeps each with the channel's stored notifications.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class PushMessagingService : Service
    {
        // Maps a notification's action to the start-fragment name passed to the navigation screen;
        // an action not listed here gets no link.
        static readonly Dictionary<string, string> startFragments = new Dictionary<string, string>
        {
            ["movie"] = "movie_fragment", ["season"] = "season_fragment", ["episode"] = "episode_fragment",
            ["pdf"] = "web_fragment_Pdf", ["event"] = "event_detail_fragment", ["minimedia"] = "series_fragment",
            ["article"] = "article_detail_fragment", ["coupon"] = "coupon_fragment"
        };

        // Messages are kept one at a time, in the order they came, off the UI thread.
        static readonly IScheduler messages = new EventLoopScheduler();

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var data = intent.Extras;
            // A missing or non-numeric id leaves id at 0.
            int.TryParse(data.GetString("id"), out var id);
            var notification = PushNotificationMapper.naoToPresenter(new PushNotificationNetwork
            {
                id = id,
                title = data.GetString("title"),
                message = data.GetString("message"),
                sentTime = data.GetString("sentTime") ?? DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                parameters = new CloudMessageParams
                {
                    action = data.GetString("action"), seasonId = data.GetString("seasonId"), episodeId = data.GetString("episodeId"),
                    pdfUrl = data.GetString("pdfUrl"), eventId = data.GetString("eventId"), couponId = data.GetString("couponId"),
                    articleId = data.GetString("articleId")
                }
            });
            var channelId = User.GetCurrentChannelId();
            var repository = PushNotificationRepository.Instance;
            // Reads the stored list, drops any entry with this notification's id, appends the new
            // one at the end and saves the whole list back. SubscribeOn moves the read onto the
            // shared scheduler.
            new PushNotificationDataStore().getRecentNotifications(channelId)
                .SelectMany(stored => repository.saveRecentNotifications(stored.Where(n => n.id != notification.id).Append(notification).ToList(), channelId))
                .SubscribeOn(messages).Subscribe();
            // NotSticky means the system does not restart the service after killing it.
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        // The main screen opened at the notification's link through NavUtil's start extras; null when it links nowhere.
        public static Intent linkIntent(Context context, PushNotification notification)
        {
            // A null or unknown action yields null, so callers must check the result before
            // starting it.
            if (notification.action == null || !startFragments.TryGetValue(notification.action, out var startFragment))
            {
                return null;
            }
            // ClearTop reuses a navigation screen already in the task and closes the screens above
            // it, instead of stacking a new one.
            var intent = new Intent(context, typeof(NavigationActivity)).AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("nav_start_fragment", startFragment);
            intent.PutExtra("nav_start_data", notification.actionData);
            return intent;
        }
    }
}
