/*
 * Walks the offline-mode round trip through UtilAndroid's dialogs. Going offline restarts the main
 * screen as a single new activity. Going online is refused while the device has no connection and
 * succeeds once it has one, after which usage logged offline is sent to the server.
 * OfflineHelper.IsOfflineMode is static, so finally resets it whatever the asserts do.
 */
using System.Linq;
using Android;
using Android.App;
using FenveRa;
using Stubs.Server;
using Utilities;

namespace FenveRa.Tests
{
    // The shell's helpers on the device: the offline-mode dialogs and the offline usage upload (job 5).
    [Collection(ServerFixture.Name)]
    public class ShellHelpersTests
    {
        [Fact]
        public void GoOfflineAndGoOnlineSwitchModeAndReopenTheMainScreen()
        {
            var device = new Device(ServerFixture.DataDir);
            var first = ServerFixture.StartMainScreen(device);
            try
            {
                UtilAndroid.ShowGoOfflineDialog(first, "Slow connection", Constants.SWITCH_TO_OFFLINE_MODE_MESSAGE);
                // The connection drops before the tap, so the app enters offline mode with no
                // network.
                device.Online = false;
                device.Tap("Go Offline");
                device.Pump();
                Assert.True(OfflineHelper.IsOfflineMode);
                Assert.IsType<NavigationActivity>(device.Top);
                // Offline mode replaces the main screen: a new NavigationActivity runs, and it is
                // the only activity left.
                Assert.NotSame(first, device.Top);
                Assert.Single(device.Activities);

                UtilAndroid.ShowGoOnlineDialog(device.Top, Constants.PLAY_AFTER_DELETE_TITLE, Constants.PLAY_AFTER_DELETE_MESSAGE);
                device.Tap("Go Online");
                device.Pump();
                // Still offline: with no connection the dialog keeps the mode and shows the
                // no-internet message.
                Assert.True(OfflineHelper.IsOfflineMode);
                Assert.Contains(Constants.SWITCH_TO_ONLINE_MODE_MESSAGE_NO_INTERNET, device.Screen());
                device.Tap("OK");

                device.Online = true;
                UtilAndroid.ShowGoOnlineDialog(device.Top, Constants.PLAY_AFTER_DELETE_TITLE, Constants.PLAY_AFTER_DELETE_MESSAGE);
                device.Tap("Go Online");
                device.Pump();
                // With the connection back, the same dialog leaves offline mode.
                Assert.False(OfflineHelper.IsOfflineMode);
                // The launch made offline goes up once the main screen opens online again.
                Assert.True(device.PumpUntil(() => ServerApp.OfflineUsage.Any(u => u["path"].ToString().StartsWith("/v4/notification/registerOffline"))));
            }
            finally
            {
                OfflineHelper.IsOfflineMode = false;
            }
        }
    }
}
