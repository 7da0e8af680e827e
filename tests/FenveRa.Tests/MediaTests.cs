/*
 * Drives playback end to end: a content screen is opened for a given profile, its buttons are
 * tapped, and the test waits either for the player activity to show the expected media path or for
 * a refusal dialog. One Device and one NavigationActivity serve a whole test. Open starts the main
 * screen only on first use, then resets login, account and profile before swapping in a fragment.
 * Dispose clears the user data so accounts don't leak into other tests in the collection. Server
 * state such as entitlements and counted devices is changed between steps through ServerApp or raw
 * HTTP calls.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Android;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Stubs.Server;
using Utilities;

namespace FenveRa.Tests
{
    // Playing media from its screens through the presenters, /play and the player, with every refusal on the way.
    [Collection(ServerFixture.Name)]
    public class MediaTests : IDisposable
    {
        readonly Device device = new Device(ServerFixture.DataDir);
        NavigationActivity nav;

        void Open(string profileId, Fragment screen, string shows)
        {
            // The main screen is started once per test instance; later calls only replace the
            // fragment.
            nav ??= ServerFixture.StartMainScreen(device);
            // A null profile means a guest, and any profile id logs the user in.
            User.isLoggedIn = profileId != null;
            User.setAccount(new Account { userId = "u1", authToken = "t" });
            User.saveCurrentProfileSettings(new ProfilesData { id = profileId });
            nav.replaceFragment(screen, "screen");
            Shows(shows);
        }

        void Shows(string text) => Assert.True(device.PumpUntil(() => device.Screen().Contains(text)), device.Screen());

        /// <summary>
        /// Waits until the player activity is on top and shows the asset path, then returns the
        /// activity so the caller can read or move its position.
        /// </summary>
        ExoPlayerActivity Plays(string asset)
        {
            Assert.True(device.PumpUntil(() => device.Top is ExoPlayerActivity), device.Screen());
            Shows(asset);
            return (ExoPlayerActivity)device.Top;
        }

        void TapIn(string row, string button)
        {
            // A row's buttons share a parent with its label, so the named button is picked from
            // the label's siblings. First throws if the row has no such button.
            var parent = device.Find(row).Parent;
            device.Tap(Enumerable.Range(0, parent.ChildCount).Select(parent.GetChildAt).OfType<Button>().First(b => b.Text == button));
        }

        public void Dispose() => User.clearData();

        [Fact]
        public void MovieAndItsExtraPlayTheMovieResumesWhereTheProfileLeftItAndStartsOverAfterItsEnd()
        {
            Open("5", MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Play");
            // Seeking to 30 s and then leaving records a resume point for profile 5.
            Plays("/media/1011.mpd").player.SeekTo(30000);
            device.Back();
            device.Tap("Play");
            // Playback resumes between 30 s and 59 s, which allows for time that passes before the
            // position is read.
            Assert.InRange(Plays("/media/1011.mpd").player.CurrentPosition, 30000, 59000);
            // Sliding to 60 takes the movie to its end, so the next play starts near zero instead
            // of resuming.
            device.Slide("The Long Road Home", 60);
            device.Back();
            device.Tap("Play");
            Assert.InRange(Plays("/media/1011.mpd").player.CurrentPosition, 0, 29000);
            device.Back();
            device.Tap("Behind the Scenes 12");
            Plays("/media/1092.mpd");
        }

        [Fact]
        public void MovieRefusalsRestrictedNotEntitledAndTheLicenceWithItsStreamLimit()
        {
            // Profile 7 is refused outright, before any entitlement is considered.
            Open("7", MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Play");
            Shows("Sorry, You are not allowed to play this title.");
            device.Back();

            Open("5", MovieFragment.newInstance("102"), "Harbour Lights");
            device.Tap("Play");
            Shows(Constants.ENTITLEMENT_NOT_OWNED_NORMAL_TITLE);
            // Without an entitlement, the player activity never opens.
            Assert.IsNotType<ExoPlayerActivity>(device.Top);

            // With the entitlement granted, the player starts but then reports a missing licence.
            // Tapping Ok returns to the navigation screen.
            ServerApp.Entitle("5", "1021");
            device.Back();
            device.Tap("Play");
            Plays("/media/1021.mpd");
            Shows("License not found");
            device.Tap("Ok");
            Assert.True(device.PumpUntil(() => device.Top is NavigationActivity));

            // A heartbeat under another token takes up the profile's stream, so the next play hits
            // the stream limit. DefaultIfEmpty lets Wait return even if the observable completes
            // without emitting a value.
            PlayerApi.getHeartbeatObservable(true, "5-other").DefaultIfEmpty().Wait();
            device.Tap("Play");
            Plays("/media/1021.mpd");
            Shows("Streaming Limit Reached");
        }

        [Fact]
        public void TheDeviceLimitIsReachedWhenSixDevicesHavePlayedAndClearedByAReset()
        {
            ServerApp.Entitle("9101", "1021");
            // Six plays with distinct application tokens register six other devices for profile
            // 9101 before this device plays.
            for (var i = 0; i < 6; i++)
                new System.Net.Http.HttpClient().GetAsync(ServerFixture.App.Urls.First() + "/v4/play?episodeId=1021&profileId=9101&mediaType=1&applicationToken=other" + i).Wait();
            Open("9101", MovieFragment.newInstance("102"), "Harbour Lights");
            // This is set again after Open, which always installs user u1, so the play request
            // carries user 9001.
            User.setAccount(new Account { userId = "9001", authToken = "t" });
            device.Tap("Play");
            Plays("/media/1021.mpd");
            Shows("Device Limit Reached");
            device.Tap("Ok");
            // Resetting devices from settings clears the server's count. After that, playback gets
            // past the device check and fails only at the licence.
            Open("9101", new SettingsFragment(), "Reset Devices");
            User.setAccount(new Account { userId = "9001", authToken = "t" });
            device.Tap("Reset Devices");
            Shows("Your devices have been reset.");
            device.Tap("OK");
            Open("9101", MovieFragment.newInstance("102"), "Harbour Lights");
            device.Tap("Play");
            Plays("/media/1021.mpd");
            Shows("License not found");
        }

        [Fact]
        public void SeasonTrailerAndEpisodesPlayAPaidEpisodeIsRefusedAndTheSeasonGoesOnTheWatchlist()
        {
            Open("5", SeasonFragment.newInstance("201", false), "Living Water");
            device.Tap("Trailer");
            Plays("/media/2091.mpd");
            device.Back();
            // Each episode row has its own Play button, so the button beside the row label is
            // tapped rather than the first Play on screen.
            TapIn("1. Thirst", "Play");
            Plays("/media/2011.mpd");
            device.Back();
            TapIn("3. Home", "Play");
            Shows(Constants.ENTITLEMENT_NOT_OWNED_NORMAL_TITLE);
            device.Back();
            device.Tap("Add to Watchlist");
            Shows("Successfully added to your Watchlist");
            device.Tap("View Watchlist");
            Shows("Living Water (Seasons)");

            Open("5", SeasonEpisodeFragment.newInstance("2012"), "A gift that cannot be earned.");
            device.Tap("Play");
            Plays("/media/2012.mpd");

            // The channel's single series goes on the watchlist by the season it shows.
            device.Back();
            // The null-id season path is opened here under profile 8, and adding it still lists
            // the entry by season.
            Open("8", SeasonFragment.newInstance(null, true), "3. Home");
            device.Tap("Add to Watchlist");
            Shows("Successfully added to your Watchlist");
            device.Tap("View Watchlist");
            Shows("Living Water (Seasons)");
        }

        [Fact]
        public void SeriesWatchWithADonationPromptAndListenWithTheAudioControlsAPaidAudioIsRefusedAndTheSeriesGoesOnTheWatchlist()
        {
            Open("5", SeriesFragment.NewInstance("301"), "Sunday Sermons");
            device.Tap("Watch");
            Plays("/media/3011.mpd");
            // The watch player shows a donation prompt whose Give now button opens the giving
            // screen. Two Backs then return to the series.
            Shows("Support this ministry.");
            device.Tap("Give now");
            Shows("Building Fund");
            device.Back();
            device.Back();
            TapIn("Anchored in Hope", "Listen");
            Shows("\"Anchored in Hope | Pastor Ana Reyes\"");
            // Pause turns the button into Play, and Stop removes the audio title from the screen.
            device.Tap("Pause");
            Shows("button \"Play\"");
            device.Tap("Stop");
            Assert.DoesNotContain("Anchored in Hope | Pastor", device.Screen());
            TapIn("Nets on the Other Side", "Listen");
            Shows(Constants.ENTITLEMENT_NOT_OWNED_NORMAL_TITLE);
            device.Back();
            device.Tap("Add to Watchlist");
            Shows("Successfully added to your Watchlist");
        }

        [Fact]
        public void MediaTabListsTheLatestEpisodesPlaysAFreeOneAsksForALoginForAPaidOneAndOpensTheirSeries()
        {
            Open(null, new MoreFragment(), "");
            // The Media tab is opened by calling its click logic directly, and the assert requires
            // OnClick to report true.
            Assert.True(new NavButtonClickLogic(nav, new NavButton("Media", ButtonType.Media), null, null).OnClick());
            Shows("Sunday Sermons | Pastor Ana Reyes");
            // As a guest, the paid audio asks for a login while the free video plays.
            device.Tap("Listen");
            Shows(Constants.ASK_FOR_LOGIN_PLAYER_MSG);
            device.Back();
            device.Tap("Watch");
            Plays("/media/3011.mpd");
            device.Back();
            device.Tap("Nets on the Other Side");
            Shows("Messages from our Sunday services.");
        }

        [Fact]
        public void ListenLivePlaysTheChannelsAudioStream()
        {
            nav = ServerFixture.StartMainScreen(device);
            device.Tap("More");
            device.Tap("Listen Live");
            Shows("\"Listen Live | \"");
        }
    }
}
