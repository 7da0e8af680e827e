/*
 * Checks search, offline search, watchlist, share and cast on channel 20's main screen, starting
 * either logged out or as the seeded user. Open swaps a page straight into the current
 * NavigationActivity under the tag screen and waits for its text, which skips the navigation taps.
 * Dispose resets user settings so the login from Start(true) never reaches the next test.
 */
using System;
using System.Linq;
using Android;
using Android.Content;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // Search, watchlist, share and cast (jobs 33, 35, 36, 38) on the main screen of channel 20 against the server.
    [Collection(ServerFixture.Name)]
    public class SearchTests : IDisposable
    {
        public void Dispose() => UtilAndroid.resetUserSettings(true);

        static Device Start(bool logIn)
        {
            var device = ServerFixture.Start();
            // Logs in as the seeded user only when asked; the watchlist and cast tests need it.
            if (logIn) LogIn(device, "ana@example.com", "harbour1");
            return device;
        }


        static void Open(Device device, AndroidX.Fragment.App.Fragment screen, string shows)
        {
            ((NavigationActivity)device.Top).replaceFragment(screen, "screen");
            // Waits for the page's text because pages load their data asynchronously.
            Shows(device, shows);
        }

        [Fact]
        public void SearchFindsTitlesByChannelOpensOneAndSkipsShortKeywords()
        {
            var device = Start(false);
            device.Tap("More");
            device.Tap("Search");
            // A two-letter keyword must not start a search: after pumping for a while, nothing is
            // listed.
            device.Type("Search", "an");
            device.Pump(1200);
            Assert.DoesNotContain("Anchored", device.Screen());
            device.Type("Search", "anchored");
            Shows(device, "Anchored in Hope: sermon notes");
            // The channel name must appear before the quoted title in the results.
            Assert.Matches("(?s)Grace Harbour Church.*\"Anchored in Hope\"", device.Screen());
            device.Type("Search", "zzz");
            // A keyword with no matches shows the empty-result message.
            Shows(device, "Sorry, there are no results for your search.");
            device.Type("Search", "road");
            Shows(device, "The Long Road Home");
            device.Tap("The Long Road Home");
            Shows(device, "A fisherman walks the length of the country");
            Assert.Equal("movie_fragment", ((NavigationActivity)device.Top).currentFragmentTag);
        }

        [Fact]
        public void OfflineSearchFindsOnlyDownloadedTitles()
        {
            // Seeds a downloaded movie row for channel 20 before the app starts; its primaryKey
            // lets cleanup delete exactly this row.
            var db = UtilitiesClass.getDatabaseConnection();
            db.CreateTable<MovieLocal>();
            db.InsertOrReplace(new MovieLocal { primaryKey = "search-191", id = "191", name = "Harbour Offline Cut", channelId = "20" });
            var device = Start(false);
            device.Tap("More");
            device.Tap("Search");
            // The connection drops only after the search page is open, so the search that follows
            // must read local titles.
            device.Online = false;
            try
            {
                device.Type("Search", "harbour");
                Shows(device, "Harbour Offline Cut");
                // A title the server holds but that is not stored locally must not be listed
                // offline.
                Assert.DoesNotContain("Harbour Lights", device.Screen());
            }
            finally
            {
                // Restored in finally, so a failed assert still leaves the device online and the
                // seeded row removed for later tests.
                device.Online = true;
                db.Delete<MovieLocal>("search-191");
                db.Close();
            }
        }

        [Fact]
        public void WatchlistListsAddedTitlesRemovesOneAndNeedsALogin()
        {
            var device = Start(false);
            device.Tap("More");
            device.Tap("Watchlist");
            // Logged out, the watchlist shows the connection message and no entries.
            Shows(device, "Please check your internet connection");
            Assert.DoesNotContain("(Movies)", device.Screen());

            // A new device started logged in takes the place of the first one for the rest of the
            // test.
            device = Start(true);
            Open(device, MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Add to Watchlist");
            Shows(device, "Successfully added to your Watchlist");
            device.Tap("View Watchlist");
            Shows(device, "The Long Road Home (Movies)");
            Open(device, SeasonFragment.newInstance("201", false), "Living Water");
            device.Tap("Add to Watchlist");
            Shows(device, "Successfully added to your Watchlist");
            device.Tap("View Watchlist");
            Shows(device, "Living Water (Seasons)");
            Assert.Contains("The Long Road Home (Movies)", device.Screen());
            device.Tap("Remove");
            // After Remove, the movie must leave the list while the season stays; polled because
            // removal goes through the server.
            Assert.True(device.PumpUntil(() => !device.Screen().Contains("The Long Road Home")), device.Screen());
            Assert.Contains("Living Water (Seasons)", device.Screen());
            device.Tap("Living Water (Seasons)");
            Shows(device, "Three conversations by the well");
        }

        [Fact]
        public void ShareSendsTheEpisodeLinkToTheShareSheet()
        {
            var device = Start(false);
            Open(device, SeriesFragment.NewInstance("301"), "Nets on the Other Side");
            device.Tap("Share");
            // Share must start an ActionSend intent; device.Opened records the intents the app
            // started.
            Assert.True(device.PumpUntil(() => device.Opened.Any(i => i.Action == Intent.ActionSend)));
            var sent = device.Opened.Last(i => i.Action == Intent.ActionSend);
            Assert.Equal("text/plain", sent.Type);
            // The link is built from the server's address, channel 20 and item 3012, so only the
            // port may vary.
            Assert.Matches("^Nets on the Other Side http://127.0.0.1:\\d+/share/20/3012$", sent.GetStringExtra(Intent.ExtraText));
        }

        [Fact]
        public void CastLoadsTheFreeMovieOnTheCastDeviceUntilStopped()
        {
            var device = Start(true);
            // Tapping Cast before opening the movie connects the cast device, so Play casts
            // instead of opening the local player.
            device.Tap("Cast");
            Open(device, MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Play");
            Shows(device, "Casting to Cast device");
            var player = CastContext.getInstance().getMediaPlayer();
            // The cast player must load the movie's mp4 and start playing; the message shows the
            // content and the play state if the wait fails.
            Assert.True(device.PumpUntil(() => player.MediaInfo?.ContentId?.EndsWith("/media/1011.mp4") == true && player.Playing), player.MediaInfo?.ContentId + " " + player.Playing + device.Screen());
            Assert.Equal(("The Long Road Home", "video/mp4"), (player.MediaInfo.Metadata.GetString(Android.Gms.Cast.MediaMetadata.KeyTitle), player.MediaInfo.ContentType));
            // While casting, the app must not open the local player.
            Assert.IsNotType<ExoPlayerActivity>(device.Top);
            device.Tap("Stop casting");
            // After stopping, the cast device is disconnected and Play opens the local player
            // again.
            Assert.False(CastContext.getInstance().IsChromecastConnected());
            device.Tap("Play");
            Assert.True(device.PumpUntil(() => device.Top is ExoPlayerActivity));
        }
    }
}
