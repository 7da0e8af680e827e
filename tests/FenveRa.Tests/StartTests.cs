/*
 * Tests how the app starts: a first run with no stored channel, and a later run whose launch
 * extras open a page. It also covers switching to another organisation's channel and back, the
 * other build flavour, and which tabs and account entries show for a login state. FirstRun deletes
 * the stored channel files and clears User, so the launcher has to load the build's channel again.
 * Tests that change static state, such as BuildConfig.channelPartner or User's login, restore it
 * in finally so the rest of the collection starts from the default.
 */
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Android;
using Android.App;
using Android.OS;
using Utilities;

namespace FenveRa.Tests
{
    // The start (jobs 1-3, 16): the launcher and its launch extras (a deep link through NavUtil), the organisation picker, the main tabs and menus, channel switching.
    [Collection(ServerFixture.Name)]
    public class StartTests
    {
        [Fact]
        public void FirstRunLoadsTheBuildsChannelAndALaterRunOpensTheLaunchExtrasPage()
        {
            var device = FirstRun();
            device.Launch(typeof(SplashActivity).Assembly);
            Assert.True(device.PumpUntil(() => device.Top is NavigationActivity));
            // A launch without extras starts no service.
            Assert.Empty(device.Services);
            Assert.Equal("20", User.getCurrentChannel().id);
            var subscription = User.getCurrentSubcription();
            Assert.True(subscription.functions.events);
            // The subscription must arrive with its functions and account data filled in.
            Assert.NotEmpty(subscription.account);
            Assert.NotNull(User.getCurrentTheme());
            Assert.Contains("tab \"Give\"", device.Screen());

            device.Quit();
            // The same extras a notification link carries: the launcher passes them on, and the
            // main screen opens movie 101.
            var extras = new Bundle();
            extras.PutString("nav_start_fragment", "movie_fragment");
            extras.PutString("nav_start_data", "101");
            device.Launch(typeof(SplashActivity).Assembly, extras);
            Assert.True(device.PumpUntil(() => device.Screen().Contains("The Long Road Home")));
            // A launch with extras starts exactly one service, a StartupService.
            Assert.IsType<StartupService>(Assert.Single(device.Services));
            Assert.Equal("movie_fragment", ((NavigationActivity)device.Top).currentFragmentTag);
            Assert.Contains("== Grace Harbour Church ==", device.Screen());
        }

        // A device whose app has no stored channel, as on its first run.
        static Device FirstRun()
        {
            var device = new Device(ServerFixture.DataDir);
            // CreateDirectory ensures the folder exists, so GetFiles cannot throw on a fresh data
            // directory; every file with channel in its name is removed.
            foreach (var file in Directory.GetFiles(Directory.CreateDirectory(Path.Combine(ServerFixture.DataDir, "Documents", "user")).FullName, "*channel*"))
                File.Delete(file);
            // The in-memory User state is cleared as well as the files.
            User.clearData();
            return device;
        }

        [Fact]
        public void ALaterStartAfterTheResonateTabOpensTheOrganisationsChannel()
        {
            var device = ServerFixture.Start();
            device.Tap("More");
            device.Tap("Resonate");
            // The Resonate tab switches to channel 241931, yet the later relaunch must open the
            // main channel again.
            Assert.True(device.PumpUntil(() => User.GetCurrentChannelId() == "241931"));
            device.Quit();
            device.Launch(typeof(SplashActivity).Assembly);
            Assert.True(device.PumpUntil(() => device.Top is NavigationActivity));
            ServerFixture.Shows(device, "== Grace Harbour Church ==");
            Assert.Contains("tab \"Give\"", device.Screen());
        }

        [Fact]
        public void TheResonateFlavourStartsWithItsChannelsTabs()
        {
            var device = FirstRun();
            // Switches the build flavour for this test only; finally puts CRC back so later tests
            // see the default.
            BuildConfig.channelPartner = ChannelPartner.Resonate;
            try
            {
                device.Launch(typeof(SplashActivity).Assembly);
                Assert.True(device.PumpUntil(() => device.Top is NavigationActivity));
                ServerFixture.Shows(device, "== Resonate ==");
                ServerFixture.Shows(device, "Free Small Group Resources");
                Assert.Contains("tab \"Search\"", device.Screen());
            }
            finally
            {
                BuildConfig.channelPartner = ChannelPartner.CRC;
            }
        }

        [Fact]
        public void PickedOrganisationOpensUnlessProtectedAndBackToMainChannelReturns()
        {
            var device = new Device(ServerFixture.DataDir);
            Application.Context.StartActivity(typeof(OrgSelectActivity));
            device.Pump();
            // Feeds the picker its list directly: the directory's channels plus channel 20's slave
            // channels.
            var orgs = ChannelRepository.Instance.getEzyChurchChannels().Wait().Concat(ChannelRepository.Instance.getSlaveChannels("20").Wait());
            ((OrgSelectActivity)device.Top).SetOrgResults(orgs.ToList());
            device.Type("Search", "hill");
            // The search filters the list by name, so typing hill hides the main church.
            Assert.DoesNotContain("Grace Harbour", device.Screen());
            device.Tap("Hillside Chapel");
            // Picking a protected organisation asks for a login instead of opening its channel.
            Assert.True(device.PumpUntil(() => device.Screen().Contains(Constants.ASK_FOR_LOGIN_TITLE)));
            Assert.Contains("\"Login\"", device.Screen());
            device.Tap("Close");
            // A relaunch after closing the prompt asks for the login again.
            device.Launch(typeof(SplashActivity).Assembly);
            Assert.True(device.PumpUntil(() => device.Screen().Contains(Constants.ASK_FOR_LOGIN_TITLE)));
            device.Tap("Close");
            device.Back();
            Assert.IsType<OrgSelectActivity>(device.Top);
            device.Type("Search", "media");
            device.Tap("Grace Harbour Media");
            Assert.True(device.PumpUntil(() => device.Top is NavigationActivity));
            Assert.Contains("== Grace Harbour Media ==", device.Screen());
            // The picked channel shows its own tabs, Watchlist among them.
            Assert.Contains("tab \"Watchlist\"", device.Screen());

            device.Tap("Account");
            // Back To Main Channel returns to channel 20's screen and its Give tab.
            device.Tap("Back To Main Channel");
            Assert.True(device.PumpUntil(() => device.Screen().Contains("== Grace Harbour Church ==")));
            Assert.Contains("tab \"Give\"", device.Screen());
        }

        [Fact]
        public void TabsAndMenusFollowTheLoginStateAndChannelTabsSwitchChannel()
        {
            var device = new Device(ServerFixture.DataDir);
            ServerFixture.StartMainScreen(device);
            device.Tap("Account");
            // Logged out, the account menu offers registration and no logout.
            Assert.Contains("\"Register Account\"", device.Screen());
            Assert.DoesNotContain("\"Logout\"", device.Screen());
            device.Back();
            device.Tap("Give");
            Assert.Contains("tab \"Give\" (selected)", device.Screen());
            device.Tap("Home");
            Assert.True(device.PumpUntil(() => device.Screen().Contains("Our Church")));

            device.Tap("More");
            device.Tap("Resonate");
            Assert.True(device.PumpUntil(() => User.GetCurrentChannelId() == "241931"));
            Assert.Contains("== Resonate ==", device.Screen());
            device.Tap("Give");
            // Give is a main-channel tab, so tapping it on the Resonate screen switches back to
            // channel 20.
            Assert.True(device.PumpUntil(() => User.GetCurrentChannelId() == "20"));

            try
            {
                // Sets User to a logged-in admin with one profile and one channel; the menu must
                // then show no switch entries.
                User.isLoggedIn = true;
                User.saveCurrentProfileSettings(new ProfilesData { id = "7", canAdministrateAccount = "1" });
                User.saveProfileCount(1);
                User.saveChannelCount(1);
                // A new main screen is started so its menu is built from the changed User state.
                Application.Context.StartActivity(typeof(NavigationActivity));
                device.Pump();
                device.Tap("Account");
                var menu = device.Screen();
                Assert.Contains("\"Logout\"", menu);
                Assert.Contains("\"My Family Profiles\"", menu);
                Assert.DoesNotContain("\"Login\"", menu);
                Assert.DoesNotContain("\"Switch Channel\"", menu);
                Assert.DoesNotContain("\"Switch Profiles\"", menu);
            }
            finally
            {
                // clearData in finally keeps this login from reaching later tests.
                User.clearData();
            }
        }
    }
}
