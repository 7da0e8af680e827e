using Android;
using Android.App;
using FenveRa;
using Utilities;

namespace FenveRa.Tests
{
    // The shell's helpers on the device: the offline-mode dialogs (job 5).
    [Collection(ServerFixture.Name)]
    public class ShellHelpersTests
    {
        [Fact]
        public void GoOfflineAndGoOnlineSwitchModeAndReopenTheMainScreen()
        {
            var device = new Device(ServerFixture.DataDir);
            Application.Context.StartActivity(typeof(NavigationActivity));
            device.Pump();
            var first = device.Top;
            try
            {
                UtilAndroid.ShowGoOfflineDialog(first, "Slow connection", Constants.SWITCH_TO_OFFLINE_MODE_MESSAGE);
                device.Tap("Go Offline");
                device.Pump();
                Assert.True(OfflineHelper.IsOfflineMode);
                Assert.IsType<NavigationActivity>(device.Top);
                Assert.NotSame(first, device.Top);
                Assert.Single(device.Activities);

                device.Online = false;
                UtilAndroid.ShowGoOnlineDialog(device.Top, Constants.PLAY_AFTER_DELETE_TITLE, Constants.PLAY_AFTER_DELETE_MESSAGE);
                device.Tap("Go Online");
                device.Pump();
                Assert.True(OfflineHelper.IsOfflineMode);
                Assert.Contains(Constants.SWITCH_TO_ONLINE_MODE_MESSAGE_NO_INTERNET, device.Screen());
                device.Tap("OK");

                device.Online = true;
                UtilAndroid.ShowGoOnlineDialog(device.Top, Constants.PLAY_AFTER_DELETE_TITLE, Constants.PLAY_AFTER_DELETE_MESSAGE);
                device.Tap("Go Online");
                device.Pump();
                Assert.False(OfflineHelper.IsOfflineMode);
            }
            finally
            {
                OfflineHelper.IsOfflineMode = false;
            }
        }
    }
}
