/*
 * Exercises downloading, offline playback, deletion and the library on one device against the stub
 * server. Each test opens a fragment directly on the navigation activity as a chosen profile. Open
 * reuses the navigation activity already on top, or starts the main screen, then sets User's login
 * state, account and profile, swaps in the fragment and waits for a text. Shows polls the screen
 * for up to 30 seconds. Dispose quits the device and resets everything the tests change, so tests
 * can run in any order: offline mode, connectivity, the download queue, the stored media records
 * and User.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Android;
using Android.Widget;
using AndroidX.Fragment.App;
using Stubs.Server;
using Utilities;

namespace FenveRa.Tests
{
    // Downloads, offline mode, the library and reading an episode, on the device against the server's files.
    [Collection(ServerFixture.Name)]
    public class DownloadsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own device, and
        /// Dispose runs after it.
        /// </summary>
        readonly Device device = new Device(ServerFixture.DataDir);
        NavigationActivity nav;

        void Open(string profileId, Fragment screen, string shows)
        {
            // A navigation activity already on top is kept, so a second Open in the same test
            // swaps fragments on it. nav is later compared with device.Top to spot a new activity.
            nav = device.Top as NavigationActivity ?? ServerFixture.StartMainScreen(device);
            // A null profile id stands for a guest: the user is logged out but still gets an
            // account and a profile record.
            User.isLoggedIn = profileId != null;
            User.setAccount(new Account { userId = "u1", authToken = "t" });
            User.saveCurrentProfileSettings(new ProfilesData { id = profileId });
            nav.replaceFragment(screen, "screen");
            Shows(shows);
        }

        void Shows(string text) => Assert.True(device.PumpUntil(() => device.Screen().Contains(text), 30000), device.Screen());

        Button ButtonIn(string row, string button)
        {
            // Buttons are searched among the siblings of the view showing the row's text, so a
            // row's title picks which row's button is found.
            var parent = device.Find(row).Parent;
            return Enumerable.Range(0, parent.ChildCount).Select(parent.GetChildAt).OfType<Button>().First(b => b.Text == button);
        }

        void TapIn(string row, string button) => device.Tap(ButtonIn(row, button));

        void Menu(string item)
        {
            device.Tap("Account");
            device.Tap(item);
        }

        public void Dispose()
        {
            device.Quit();
            // Each repository wipe is awaited, so the next test starts with no downloaded records.
            OfflineHelper.IsOfflineMode = false;
            device.Online = true;
            OfflineHelper.Instance.DownloadingItems.Clear();
            AvAssetRepository.Instance.DeleteAllAssets().Wait();
            MovieRepository.Instance.DeleteAllMovies().Wait();
            MiniMediaRepository.Instance.DeleteAllEpisodes().Wait();
            SeasonEpisodeRepository.Instance.DeleteAllEpisodes().Wait();
            SeasonRepository.Instance.DeleteAllSeasons().Wait();
            User.clearData();
        }

        [Fact]
        public void MovieDownloadsShowsUnderDownloadsPlaysOfflineReportsThePlayAndIsDeleted()
        {
            var file = PathUtil.GetMovieVideoFilePath("20", "101", false);
            Open("12", MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Download");
            Shows(Constants.DOWNLOAD_COMPLETE_NOTI_TITLE);
            // The stub server serves a small text file as the movie, so the downloaded contents
            // can be compared directly.
            Assert.Equal("FENVERA SAMPLE VIDEO\n", File.ReadAllText(file));
            device.Tap("OK");
            Shows("button \"Delete download\"");

            device.Tap("More");
            device.Tap("Weekly Bulletin");
            Assert.True(device.PumpUntil(() => !UtilitiesClass.isPdfMissing(ButtonType.Pdf, "20"), 30000));
            Open("12", MovieFragment.newInstance("102"), "Harbour Lights");
            device.Pump();
            device.Online = false;
            // Captured once the device is offline. It must be unchanged after offline playback,
            // which shows the downloaded movie played without reaching the server.
            var requests = ServerApp.Requests;
            device.Tap("Play");
            // Playing a title that isn't downloaded while offline offers Go Offline. Accepting
            // starts a new navigation activity, hence the check that Top is no longer nav.
            device.Tap("Go Offline");
            Assert.True(device.PumpUntil(() => device.Top != nav && device.Top is NavigationActivity));
            Assert.True(OfflineHelper.IsOfflineMode);
            // Offline mode hides Give and the blog but keeps the downloaded bulletin.
            Assert.DoesNotContain("tab \"Give\"", device.Screen());
            device.Tap("More");
            Shows("Weekly Bulletin");
            Assert.DoesNotContain("Pastor's Blog", device.Screen());
            device.Tap("Weekly Bulletin");
            Shows("web file://");
            Menu("Downloads");
            Shows("The Long Road Home");
            device.Tap("The Long Road Home");
            Shows("button \"Delete download\"");
            device.Tap("Play");
            Assert.True(device.PumpUntil(() => device.Top is ExoPlayerActivity));
            Shows(file);
            device.Back();
            Assert.Equal(requests, ServerApp.Requests);

            device.Online = true;
            // Back online, trying the trailer offers Go Online. Leaving offline mode reports the
            // offline play, which the server records as an offlinePlay call whose body contains
            // 1011.
            device.Tap("Trailer");
            device.Tap("Go Online");
            Assert.True(device.PumpUntil(() => !OfflineHelper.IsOfflineMode && ServerApp.OfflineUsage.Any(u => u["path"].ToString().Contains("offlinePlay") && u["body"].ToJsonString().Contains("1011"))));

            Menu("Downloads");
            device.Tap("The Long Road Home");
            device.Tap("Delete download");
            device.Tap("Delete");
            Shows("Download Deleted");
            Assert.False(File.Exists(file));
            // Deleting removes both the file and the movie's database record.
            Assert.False(MovieRepository.Instance.MovieIsDownloaded("101", "20"));
        }

        [Fact]
        public void SeasonEpisodeDownloadsListsUnderSeasonPlaysOfflineAndIsDeleted()
        {
            // Episode files live under the "season" kind with the episode id 2012.
            var file = PathUtil.GetEpisodeVideoFilePath("20", "season", "2012");
            Open("12", SeasonEpisodeFragment.newInstance("2012"), "A gift that cannot be earned.");
            device.Tap("Download");
            Shows(Constants.DOWNLOAD_COMPLETE_NOTI_TITLE);
            device.Tap("OK");
            Menu("Downloads");
            device.Tap("Season");
            Shows("Living Water");
            device.Tap("Living Water");
            Shows("2. Grace");
            // Going offline before opening the episode shows that its detail and playback come
            // from the downloaded data.
            device.Online = false;
            device.Tap("2. Grace");
            Shows("button \"Delete download\"");
            Shows("A gift that cannot be earned.");
            device.Tap("Play");
            Assert.True(device.PumpUntil(() => device.Top is ExoPlayerActivity));
            Shows(file);
            device.Back();

            device.Online = true;
            device.Tap("Delete download");
            device.Tap("Delete");
            Shows("Download Deleted");
            Assert.False(File.Exists(file));
            Assert.False(AvAssetRepository.Instance.VideoIsDownloaded("2012", "20", VideoAssetType.Episode));
        }

        [Fact]
        public void MovieDownloadIsRefusedToAGuestARestrictedProfileAndForADrmTitle()
        {
            Open(null, MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Download");
            Shows("Please login or create an account to play this content");
            device.Tap("Close");

            // Profile 7 is refused with the restricted download title before any download starts.
            Open("7", MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Download");
            Shows(Constants.RESTRICTED_DOWNLOAD_TITLE);
            device.Tap("OK");

            // Entitling profile 12 to 1021 gets past ownership, so the refusal shown is the DRM
            // one, and no movie record is saved.
            ServerApp.Entitle("12", "1021");
            Open("12", MovieFragment.newInstance("102"), "Harbour Lights");
            device.Tap("Download");
            Shows(Constants.DRM_DOWNLOAD_TITLE);
            Assert.False(MovieRepository.Instance.MovieIsDownloaded("102", "20"));
        }

        [Fact]
        public void EpisodeDownloadsWithItsDocumentReadsThemAndIsDeletedLeavingNothingToPlayAPaidOnesDocumentIsRefused()
        {
            var pdf = PathUtil.GetPdfFilePath("20", "3011", "Sermon notes", false);
            Open("12", SeriesFragment.NewInstance("301"), "Anchored in Hope");
            // Clicked without the device's settling, so the queue fills while the download runs.
            ButtonIn("Anchored in Hope", "Download").PerformClick();
            // 3011 must be in progress before the second title is queued behind it.
            Assert.True(device.PumpUntil(() => OfflineHelper.Instance.ItemIsDownloading(Constants.MIN, "3011"), 30000));
            // Queued meanwhile, a title whose asset is refused when its turn comes (a paid one) is skipped.
            nav.OnItemPutInQueue(Constants.MIN, "3012", "Nets on the Other Side", null);
            Shows(Constants.DOWNLOAD_COMPLETE_NOTI_TITLE);
            // The whole queue must drain, skipped title included, before the files are checked.
            Assert.True(device.PumpUntil(() => !OfflineHelper.Instance.HasItemDownloading(), 30000));
            // One download saves the episode's audio and its document, and marks the PDF as
            // downloaded.
            Assert.Contains("sermon notes", File.ReadAllText(pdf));
            Assert.True(File.Exists(PathUtil.GetAudioFilePath("20", "3011", false)));
            Assert.True(MiniMediaRepository.Instance.PdfIsDownloaded("3011", "20"));
            device.Tap("OK");

            // Read lists the episode's documents and Bible references. The PDF opens from its
            // server path, and the reference shows the verse text.
            TapIn("Anchored in Hope", "Read");
            device.Tap("Sermon notes");
            Shows("/media/notes-3011.pdf\n");
            device.Back();
            TapIn("Anchored in Hope", "Read");
            device.Tap("John 3:16-17");
            Shows("For God so loved the world");
            device.Back();

            TapIn("Anchored in Hope", "Delete download");
            device.Tap("Delete");
            Shows("Download Deleted");
            // Deleting the episode removes its document as well as its record.
            Assert.False(File.Exists(pdf));
            Assert.False(MiniMediaRepository.Instance.MiniMediaIsDownloaded("3011", "20"));

            device.Tap("OK");
            // After deletion, Watch plays the server's manifest, not a local file.
            TapIn("Anchored in Hope", "Watch");
            Assert.True(device.PumpUntil(() => device.Top is ExoPlayerActivity));
            Shows("/media/3011.mpd");
            device.Back();
            // The paid title's document is refused with the not-owned message.
            TapIn("Nets on the Other Side", "Read");
            Shows(Constants.ENTITLEMENT_NOT_OWNED_NORMAL_TITLE);
        }

        [Fact]
        public void ADeleteWhoseRecordIsAlreadyGoneSaysItFailed()
        {
            Open("12", MovieFragment.newInstance("101"), "The Long Road Home");
            device.Tap("Download");
            Shows(Constants.DOWNLOAD_COMPLETE_NOTI_TITLE);
            device.Tap("OK");
            // Wiping the records behind the screen's back makes the delete fail, and the dialog
            // says so; the same holds for an episode below.
            AvAssetRepository.Instance.DeleteAllAssets().Wait();
            device.Tap("Delete download");
            device.Tap("Delete");
            Shows("Download Not Deleted");
            device.Tap("OK");

            Open("12", SeriesFragment.NewInstance("301"), "Anchored in Hope");
            TapIn("Anchored in Hope", "Download");
            Shows(Constants.DOWNLOAD_COMPLETE_NOTI_TITLE);
            device.Tap("OK");
            MiniMediaRepository.Instance.DeleteAllEpisodes().Wait();
            TapIn("Anchored in Hope", "Delete download");
            device.Tap("Delete");
            Shows("Download Not Deleted");
        }

        [Fact]
        public void LibraryListsOnlyTheProfilesOwnedTitlesByKindAndOpensOne()
        {
            // Profile 13 owns nothing yet, so the movie list is empty but all three kind buttons
            // show.
            Open("13", LibraryFragment.newInstance(false), "You don’t have any movies in your library yet.");
            Assert.Contains("button \"Movie\"", device.Screen());
            Assert.Contains("button \"Season\"", device.Screen());
            Assert.Contains("button \"Media\"", device.Screen());

            // After entitling 3012 and 1021, only the owned movie is listed, and Media lists
            // Sunday Sermons.
            ServerApp.Entitle("13", "3012");
            ServerApp.Entitle("13", "1021");
            Open("13", LibraryFragment.newInstance(false), "Harbour Lights");
            Assert.DoesNotContain("The Long Road Home", device.Screen());
            device.Tap("Media");
            Shows("Sunday Sermons");
            device.Tap("Sunday Sermons");
            Shows("Messages from our Sunday services.");

            // With an account that has no userId, the library shows its unavailable message
            // instead of staying on loading.
            User.setAccount(new Account { authToken = "t" });
            nav.replaceFragment(LibraryFragment.newInstance(false), "screen");
            Shows("Sorry, you can’t use this feature right now.");
            Assert.DoesNotContain("loading...", device.Screen());
        }
    }
}
