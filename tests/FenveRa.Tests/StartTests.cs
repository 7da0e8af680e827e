using System.Linq;
using Android;
using Utilities;

namespace FenveRa.Tests
{
    [Collection(ServerFixture.Name)]
    public class StartTests
    {
        [Fact]
        public void ChannelInitializerStoresTheChannelItsSubscriptionThemeAndButtons()
        {
            var device = new Device(ServerFixture.DataDir);
            var done = false;
            new ChannelInitializer("20", PreferencesHelperAndroid.getInstance()).OnChannelSelected("token", () => done = true);
            Assert.True(device.PumpUntil(() => done));

            Assert.Equal("20", User.getCurrentChannel().id);
            var subscription = User.getCurrentSubcription();
            Assert.True(subscription.functions.events);
            Assert.NotEmpty(subscription.main);
            Assert.NotEmpty(subscription.account);
            Assert.NotNull(User.getCurrentTheme());
            Assert.Contains(NavDelegate.getInstance().getMainButtons(), b => b.type == ButtonType.Events);
        }
    }
}
