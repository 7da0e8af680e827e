/*
 * Checks which screen the navigation puts in the home slot and what each home screen shows. The
 * screens covered are the tile home with its notification banner, the community home, the
 * resources carousel and the genre rows. Start builds a fresh device and main screen on each call,
 * so a test can restart to see state saved by an earlier step. Open skips the on-screen buttons
 * and runs the same click logic a navigation button would, using the functions and config held by
 * NavDelegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Android;
using Android.App;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // The home screens on the main screen of channel 20 (tile theme), with the server's banners, rows and notifications.
    [Collection(ServerFixture.Name)]
    public class HomeTests
    {
        /// <summary>
        /// The activity is returned as well, so tests can read currentFragmentTag to see which
        /// screen is showing.
        /// </summary>
        static (Device, NavigationActivity) Start()
        {
            var device = new Device(ServerFixture.DataDir);
            return (device, ServerFixture.StartMainScreen(device));
        }

        /// <summary>
        /// The button is built on the fly, named after the enum value, so screens that are not on
        /// the main bar can still be opened.
        /// </summary>
        static void Open(NavigationActivity nav, ButtonType type)
        {
            var d = NavDelegate.getInstance();
            new NavButtonClickLogic(nav, new NavButton(type.ToString(), type), d.functions, d.config).OnClick();
        }

        [Fact]
        public void TileHomeShowsTheThemeTilesAndTheUnreadNotifications()
        {
            var (device, nav) = Start();
            // The stored notifications are fetched, all marked unread and saved, then the app is
            // restarted to pick up that state.
            var recent = PushNotificationRepository.Instance.getRecentNotifications("token", "20").Wait();
            recent.ForEach(n => n.hasBeenRead = false);
            PushNotificationRepository.Instance.saveRecentNotifications(recent, "20").Subscribe();
            (device, nav) = Start();
            Shows(device, "You have 3 recent notifications");
            Assert.Equal("tiletwobythree_fragment", nav.currentFragmentTag);
            Shows(device, "/images/banner.png");
            // The tiles appear in the theme's order, with Our Church before Notes.
            Assert.True(device.Screen().IndexOf("Our Church") < device.Screen().IndexOf("Notes"));
            device.Tap("You have 3 recent notifications");
            Shows(device, "Community Dinner tonight");
            (device, nav) = Start();
            // After another fresh start, leaving the tile home for Our Church must not show the
            // notification banner there.
            device.Tap("Our Church");
            Assert.True(device.PumpUntil(() => nav.currentFragmentTag == "communityhome_fragment"));
            Assert.DoesNotContain("recent notification", device.Screen());
        }

        [Fact]
        public void ThemeOrArticlesReplaceTheHomeSlot()
        {
            // Calls init directly with two buttons and a theme, then reads which button takes the
            // first slot; nothing is drawn on screen.
            var d = NavDelegate.getInstance();
            List<ButtonData> Buttons() => new List<ButtonData> { new ButtonData { type = ButtonType.CommunityHome }, new ButtonData { type = ButtonType.Events } };
            ButtonType Home(SystemFunction f, int themeTypeId)
            {
                d.init(f, d.config, d.customisedMessage, Buttons(), new List<ButtonData>(), PreferencesHelperAndroid.getInstance(), new ThemeModel { themeTypeId = themeTypeId });
                return d.getMainButtons()[0].type;
            }
            var functions = new SystemFunction { communityHomepage = true, events = true };
            // Theme 4001 puts the tile home first and 4999 keeps the community home. With articles
            // turned on, Articles takes the slot even with theme 4001.
            Assert.Equal(ButtonType.TileTwoByThree, Home(functions, 4001));
            Assert.Equal(ButtonType.CommunityHome, Home(functions, 4999));
            functions.articles = true;
            Assert.Equal(ButtonType.Articles, Home(functions, 4001));
            Start();
        }

        [Fact]
        public void CommunityHomeShowsBannerMediaSiteEventsAndTheResourceRowsItNames()
        {
            var (device, nav) = Start();
            Open(nav, ButtonType.CommunityHome);
            Shows(device, "Premium Christian Movies");
            Shows(device, "Hutt Campus");
            Shows(device, "/images/banner.png");
            Shows(device, "Nets on the Other Side");
            Shows(device, "Free Small Group Resources");
            var screen = device.Screen();
            // Only the rows the community home names appear, so a carousel row such as Sermon
            // Series is absent.
            Assert.DoesNotContain("Sermon Series", screen);
            device.Tap("City Campus");
            Shows(device, "Upcoming events");
            Assert.Contains("Community Dinner", device.Screen());
            // Back returns from the resource to the community home so the movie can be opened from
            // there.
            device.Tap("Anchored in Hope");
            Shows(device, "Messages from our Sunday services.");
            device.Back();
            device.Tap("The Long Road Home");
            Assert.True(device.PumpUntil(() => nav.currentFragmentTag == "movie_fragment"));
            Shows(device, "A fisherman walks");
        }

        [Fact]
        public void CarouselHomeShowsItsChannelsRowsAndOpensItemsAndFlexPages()
        {
            var (device, nav) = Start();
            // Opening resources switches the current channel to 21.
            Open(nav, ButtonType.Resources);
            Shows(device, "Easter at Grace Harbour");
            Assert.Equal("21", User.GetCurrentChannelId());
            Assert.Contains("Sermon Series", device.Screen());
            // The banner's image URL is absolute, built from the fixture server's first address.
            Shows(device, "image " + ServerFixture.App.Urls.First() + "/images/banner.png");
            device.Tap("Easter at Grace Harbour");
            Shows(device, "Easter Sunday, 9am and 11am");
            Assert.Equal("flex_layout_fragment", nav.currentFragmentTag);
            device.Tap("Watch last year's service");
            Shows(device, "/media/3011.mpd");
            device.Back();
            // Two Backs leave the player and the flex page, returning to the carousel.
            device.Back();
            device.Tap("Living Water");
            Assert.True(device.PumpUntil(() => nav.currentFragmentTag == "season_fragment"));
        }

        [Fact]
        public void GenreRowsPairMoviesAndSeasonsAndLeaveOutEmptyOnes()
        {
            var (device, nav) = Start();
            Open(nav, ButtonType.Genre);
            Shows(device, "Family seasons");
            // Rows with no items are left out, and drama movies come before family seasons.
            var screen = device.Screen();
            Assert.Contains("Drama movies", screen);
            Assert.DoesNotContain("Drama seasons", screen);
            Assert.DoesNotContain("Kids", screen);
            Assert.True(screen.IndexOf("Drama movies") < screen.IndexOf("Family seasons"));
            // A heading with movies only or seasons only has its one row.
            Assert.Contains("Documentary movies", screen);
            Shows(device, "Worship seasons");

            // A failed load (no connection) leaves the next one, once connected, its rows.
            device.Online = false;
            // The offline open shows the connection error. The later online open must still build
            // the rows, so a failed load doesn't leave the screen empty.
            Open(nav, ButtonType.Genre);
            Shows(device, "Please check your internet connection");
            device.Tap("OK");
            device.Online = true;
            Open(nav, ButtonType.Genre);
            Shows(device, "Family seasons");
        }
    }
}
