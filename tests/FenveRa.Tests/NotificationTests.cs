/*
 * Drives push notifications end to end on the device. A message posted to the server comes back
 * through the device's Sender hook, is stored in PushNotificationDataStore, shows in the history
 * page and opens the page its parameters link to. All tests share the server fixture's collection,
 * so anything a test creates must be cleared at its end or it raises counts in later tests. These
 * include stored rows, ServerApp.Pushed entries and the helper flag. Show starts
 * NavigationActivity with the same two extras a notification link carries, then waits for that new
 * activity to report the requested fragment tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Text;
using Android;
using Android.Gms.Analytics;
using Android.App;
using Android.Content;
using Android.Preferences;
using Stubs.Server;
using Utilities;

namespace FenveRa.Tests
{
    // Push messages, the notification history and analytics (jobs 69-71) on the device against the server.
    [Collection(ServerFixture.Name)]
    public class NotificationTests
    {
        // The main screen opened at a start page, as a notification's link opens it.
        static void Show(Device device, string fragment, string data = null)
        {
            // These are the extras NavUtil reads when the main screen starts; data stays null for
            // pages that take no argument.
            var intent = new Intent(Application.Context, typeof(NavigationActivity));
            intent.PutExtra("nav_start_fragment", fragment);
            intent.PutExtra("nav_start_data", data);
            // Remembering the old top activity makes the wait require a new activity. Without it,
            // an earlier NavigationActivity already showing the same tag would pass at once.
            var before = device.Top;
            Application.Context.StartActivity(intent);
            Assert.True(device.PumpUntil(() => device.Top != before && (device.Top as NavigationActivity)?.currentFragmentTag == fragment));
        }

        [Fact]
        public void PushedMessagesAreKeptReadInTheHistoryAndOpenTheirLink()
        {
            var device = new Device(ServerFixture.DataDir);
            ServerFixture.StartMainScreen(device);
            device.Pump(500);
            // Clearing the shown flag makes the history page open its Notifications dialog, which
            // the later screen match expects and the OK tap then closes.
            PreferencesHelperAndroid.getInstance().updateNotificationHelperShown(false);
            // The server sends each message, as the phone's host has it do.
            device.Sender = data => new HttpClient().PostAsync(ServerFixture.App.Urls.First() + "/push?channelPartnerId=20",
                new StringContent(data, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.EnsureSuccessStatusCode();
            // Ids above 8000 mark this test's messages, and the counts below filter on them so
            // that rows the server already holds, such as the bulletin, are not counted.
            device.Push("id=8001&title=New film&message=Watch it now&action=movie&seasonId=101&sentTime=2026-01-02 10:00:00");
            device.Push("id=8002&title=Prayer night&message=Friday 7pm&sentTime=2026-01-03 10:00:00");
            var store = new PushNotificationDataStore();
            // Polls until both pushes are stored for channel 20, because the push arrives and is
            // stored asynchronously.
            Assert.True(device.PumpUntil(() => store.getRecentNotifications("20").Wait().Count(n => n.id > 8000) == 2));
            // The home page's refresh lists them from the server, so the store keeps them.
            Assert.Equal(2, PushNotificationRepository.Instance.getRecentNotifications("token", "20").Wait().Count(n => n.id > 8000));
            // Still two after the refresh, which shows the refresh did not add second copies of
            // rows the store already had.
            Assert.Equal(2, store.getRecentNotifications("20").Wait().Count(n => n.id > 8000));

            Show(device, "notification_history_fragment");
            // The two pushes are listed with the later-sent one first, each unread row carries the
            // New: prefix, and the helper dialog comes after the list.
            Assert.Matches("(?s)New: Prayer night.*New: New film.*New: This week's bulletin.*dialog \"Notifications\"", device.Screen());
            device.Tap("OK");
            // Opening the history marks channel 20's rows read; the count is polled because the
            // update runs asynchronously.
            Assert.True(device.PumpUntil(() => PushNotificationRepository.Instance.getUnreadNotificationsCount("20").Wait() == 0));
            // Another channel's refresh keeps this channel's rows and their read flags.
            PushNotificationRepository.Instance.getRecentNotifications("token", "21").Wait();
            Assert.Equal(2, store.getRecentNotifications("20").Wait().Count(n => n.id > 8000 && n.hasBeenRead));
            Show(device, "notification_history_fragment");
            // With every row read and the helper already shown, neither the New: prefix nor the
            // dialog appears on a second visit.
            Assert.DoesNotContain("New:", device.Screen());
            Assert.DoesNotContain("dialog", device.Screen());
            // The film row carries action=movie with seasonId 101, so tapping it must open the
            // movie page for that title.
            device.Tap("New film");
            Assert.True(device.PumpUntil(() => device.Screen().Contains("The Long Road Home")));
            Assert.Equal("movie_fragment", ((NavigationActivity)device.Top).currentFragmentTag);
            device.Quit();
            // Cleanup for the shared fixture: the stored rows and the server's pushed list for
            // channel 20 would otherwise leak into later tests.
            using (var db = UtilitiesClass.getDatabaseConnection())
                db.DeleteAll<PushNotificationLocal>();
            ServerApp.Pushed.Remove("20");
        }

        [Fact]
        public void MessageParametersPickTheScreenTheyOpen()
        {
            var device = new Device(ServerFixture.DataDir);
            ServerFixture.StartMainScreen(device);
            // Each case is an action, the id written into every id field, and the page type
            // expected; the null action expects no link, so opened stays null.
            foreach (var (action, x, screen) in new[] { ("movie", "x", typeof(MovieFragment)), ("season", "x", typeof(SeasonFragment)),
                ("episode", "x", typeof(SeasonEpisodeFragment)), ("pdf", "x", typeof(WebFragment)), ("event", "x", typeof(EventDetailFragment)),
                ("minimedia", "301", typeof(SeriesFragment)), ("coupon", "501", typeof(GarvanexCouponListFragment)), ("article", "801", typeof(NewArticlesDetailFragment)), (null, "x", null) })
            {
                // Every id field gets the same value, so whichever field the mapper reads for a
                // given action, actionData must equal it.
                var p = new CloudMessageParams { action = action, seasonId = x, episodeId = x, pdfUrl = x, eventId = x, couponId = x, articleId = x };
                var n = PushNotificationMapper.naoToPresenter(new PushNotificationNetwork { id = 1, sentTime = "2025-11-02 09:00:00", parameters = p });
                // A null action must leave actionData null, whatever the id fields hold.
                Assert.Equal(action == null ? null : x, n.actionData);
                var link = PushMessagingService.linkIntent(Application.Context, n);
                Type opened = null;
                // getStartingData turns the link's extras into the start page; Item1 is the
                // fragment, whose type is compared with the expected screen.
                if (link != null) NavUtil.getStartingData(link.Extras, 0).Subscribe(start => opened = start.Item1.GetType());
                // The action is passed as the failure message, so a failing case names itself.
                Assert.True(device.PumpUntil(() => opened == screen), action);
            }
        }

        [Fact]
        public void NewTokenIsRegisteredAndTopicsLeftAreKept()
        {
            new Device(ServerFixture.DataDir);
            // Removing the stored token forces getRegistrationToken to obtain a new one, which
            // must then be registered with the server.
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().Remove("firebase_registration_token").Commit();
            var token = FirebaseRegistrationHelper.getRegistrationToken(Application.Context);
            // ServerApp.Devices maps each token to its channel id; polling waits for the
            // asynchronous registration to reach channel 20.
            Assert.True(Device.Current.PumpUntil(() => ServerApp.Devices.GetValueOrDefault(token) == "20"));
            Assert.Equal(new[] { "Church news", "Events", "Youth" }, NotificationApi.getNotificationTopics("20").Wait().Select(t => t.name));
            // After leaving topic 9002, that topic must be the only one the server lists as left
            // for this token.
            NotificationApi.unsubscribeFromTopic(token, new[] { "9002" }).Wait();
            Assert.Equal(9002, NotificationApi.getUnsubscribedNotificationTopics(token).Wait().Single().id);
        }

        [Fact]
        public void AnalyticsSendsScreenViewsAndEventsToTheChannelsTracker()
        {
            // GoogleAnalytics.Sent keeps growing across tests, so hits sent before this test are
            // skipped by their count.
            var sent = GoogleAnalytics.Sent.Count;
            var device = new Device(ServerFixture.DataDir);
            ServerFixture.StartMainScreen(device);
            Show(device, "event_detail_fragment", "5003");
            Assert.True(device.PumpUntil(() => device.Screen().Contains("Youth Games Night")));
            device.Tap("Add to Calendar");
            device.Quit();
            // Each hit is reduced to tracking id, hit type, screen name and event label; screen
            // views have no label and events no screen name, hence GetValueOrDefault.
            var hits = GoogleAnalytics.Sent.Skip(sent).Select(h => h["&tid"] + " " + h["&t"] + " " + h.GetValueOrDefault("&cd") + " " + h.GetValueOrDefault("&el"));
            // A screen view for the event page must come before an event hit whose label carries
            // the event's title, both on the channel's tracker.
            Assert.Matches("(?s)UA-1020-1 screenview EventInfo.*UA-1020-1 event .*Youth Games Night", string.Join("\n", hits));
        }
    }
}
