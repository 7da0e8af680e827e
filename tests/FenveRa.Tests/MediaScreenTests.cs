/*
 * Opens content screens (movie, season, episode, series, flex page) inside NavigationActivity
 * after selecting channel 20, then checks the text each screen renders from the server's data.
 * Open always reruns channel setup and forces a guest user. It waits until the expected text
 * appears, so each call yields a fresh device with its screen loaded. It also returns the
 * activity, so a test can read the current fragment tag after navigating.
 */
using System.Reactive.Linq;
using Android;
using Android.App;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa.Tests
{
    // The screens NavUtil opens for content, each on the main screen with its presenter and the server's data.
    [Collection(ServerFixture.Name)]
    public class MediaScreenTests
    {
        static (Device, NavigationActivity) Open(Fragment screen, string shows)
        {
            var device = new Device(ServerFixture.DataDir);
            var done = false;
            // Setup runs on every call, so each screen starts from a freshly initialised channel
            // regardless of earlier tests.
            new ChannelInitializer("20", PreferencesHelperAndroid.getInstance()).OnChannelSelected("token", () => done = true);
            Assert.True(device.PumpUntil(() => done));
            User.isLoggedIn = false;
            Application.Context.StartActivity(typeof(NavigationActivity));
            device.Pump();
            var nav = (NavigationActivity)device.Top;
            nav.replaceFragment(screen, "screen");
            // device.Screen() is passed as the assert message, so a timed-out wait prints what was
            // actually shown.
            Assert.True(device.PumpUntil(() => device.Screen().Contains(shows)), device.Screen());
            return (device, nav);
        }

        [Fact]
        public void MovieShowsItsDetail()
        {
            var (device, _) = Open(MovieFragment.newInstance("101"), "The Long Road Home");
            var screen = device.Screen();
            Assert.Contains("\"A fisherman walks the length of the country to make peace with his brother.\"", screen);
            Assert.Contains("PG | Drama, Family | 96 minutes | 2021", screen);
            Assert.Contains("button \"Official Trailer 2\"", screen);
            Assert.Contains("button \"Behind the Scenes 12\"", screen);
            Assert.Contains("/images/poster.png", screen);

            // A film with no extras shows its page without them.
            (device, _) = Open(MovieFragment.newInstance("102"), "Harbour Lights");
            Assert.Contains("A lighthouse keeper's last winter on the island.", device.Screen());
        }

        [Fact]
        public void AFilmSeasonOrEpisodeTheServerDoesNotHaveShowsTheErrorDialogAndHidesTheProgress()
        {
            // An unknown movie id, a null id, an unknown season and an unknown episode must each
            // end with the connection error dialog.
            foreach (var screen in new Fragment[] { MovieFragment.newInstance("999"), MovieFragment.newInstance(null), SeasonFragment.newInstance("999", false), SeasonEpisodeFragment.newInstance("9999") })
            {
                var (device, _) = Open(screen, "Please check your internet connection");
                // The progress text must also clear, so the screen does not keep loading behind
                // the dialog.
                Assert.True(device.PumpUntil(() => !device.Screen().Contains("loading...")), device.Screen());
            }
        }

        [Fact]
        public void SeasonListsItsEpisodesAndOpensOne()
        {
            var (device, nav) = Open(SeasonFragment.newInstance("201", false), "Living Water");
            var screen = device.Screen();
            Assert.Contains("Three conversations by the well", screen);
            Assert.Contains("\"1. Thirst\"", screen);
            Assert.Contains("\"3. Home\"", screen);
            device.Tap("2. Grace");
            // Tapping an episode row replaces the fragment. The wait makes sure the episode screen
            // has loaded before its tag is read.
            Assert.True(device.PumpUntil(() => device.Screen().Contains("Season 1")), device.Screen());
            Assert.Equal("episode_fragment", nav.currentFragmentTag);
            Assert.Contains("\"Living Water\"", device.Screen());
            Assert.Contains("Episode 2 | 31 minutes |", device.Screen());
            Assert.Contains("A gift that cannot be earned.", device.Screen());

            (device, _) = Open(SeasonFragment.newInstance(null, true), "Living Water");
            Assert.Contains("\"2. Grace\"", device.Screen());
        }

        [Fact]
        public void SeriesListsItsEpisodesAndAFlexPageItsComponents()
        {
            var (device, _) = Open(SeriesFragment.NewInstance("301"), "Sunday Sermons");
            var screen = device.Screen();
            // Episodes are listed in the server's order, so the first title comes before the
            // second.
            Assert.True(screen.IndexOf("Nets on the Other Side") < screen.IndexOf("Anchored in Hope"), screen);
            Assert.Contains("Pastor Ana Reyes", screen);
            Assert.Contains("button \"Watch\"", screen);
            Assert.Contains("button \"Listen\"", screen);

            // Id 301 names a series rather than a flex container, so the repository emits null for
            // it.
            Assert.Null(FlexLayoutRepository.Instance.getContainer("301").Take(1).Wait());
            // Take(1).Wait() blocks until the repository emits its first value; that page object
            // is then handed to the fragment directly.
            var page = FlexLayoutRepository.Instance.getContainer("401").Take(1).Wait();
            (device, _) = Open(FlexLayoutFragment.newInstance(page), "Easter at Grace Harbour");
            Assert.Contains("Easter Sunday, 9am and 11am", device.Screen());
            Assert.Contains("button \"Watch last year's service\"", device.Screen());
            Assert.Contains("/images/banner.png", device.Screen());
        }
    }
}
