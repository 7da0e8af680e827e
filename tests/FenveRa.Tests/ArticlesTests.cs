/*
 * Drives the articles home, the Bible lookup screen and the PDF, blog and contact-page buttons on
 * a simulated device against the shared test server, checking the rendered screen text. Each test
 * gets a fresh Device from Open. Open starts the main screen, clicks a NavButton through
 * NavButtonClickLogic with the NavDelegate singleton's functions and config, and pumps once so the
 * target screen is on top. Later checks poll with PumpUntil, so they wait for asynchronous loads
 * instead of reading the screen once.
 */
using System.Linq;
using System.Reactive.Linq;
using Android;
using Android.Content;
using Android.Webkit;
using Utilities;

namespace FenveRa.Tests
{
    // Articles, the Bible tab and the web/PDF buttons, each opened as its button opens it on channel 20's main screen (jobs 39-42).
    [Collection(ServerFixture.Name)]
    public class ArticlesTests
    {
        /// <summary>
        /// Returns the device after a single Pump, so the page may still be loading; callers that
        /// need loaded content poll with PumpUntil.
        /// </summary>
        static Device Open(ButtonType type, string label)
        {
            var device = new Device(ServerFixture.DataDir);
            var main = ServerFixture.StartMainScreen(device);
            new NavButtonClickLogic(main, new NavButton(label, type), NavDelegate.getInstance().functions, NavDelegate.getInstance().config).OnClick();
            device.Pump();
            return device;
        }

        [Fact]
        public void ArticlesHomeListsLatestMediaAndArticlesAndOpensEachArticle()
        {
            var device = Open(ButtonType.Articles, "Home");
            // See waits until every given text is on the screen at the same time. If it times out,
            // the failure message lists all the awaited texts.
            void See(params string[] texts) => Assert.True(device.PumpUntil(() => texts.All(device.Screen().Contains)), string.Join(", ", texts));
            See("button \"Anchored in Hope\"", "Who we are and how to find us");
            device.Tap("Anchored in Hope");
            See("Sunday Sermons", "Messages from our Sunday services.");
            device.Back();
            // A list row is tapped by its title and subtitle joined with a newline, which is how
            // the row's text appears on the screen.
            device.Tap("Welcome to Grace Harbour\nWho we are and how to find us");
            See("City Campus | Church Life | News | 2026-11-29", "images/logo.png", "images/banner.png", "Everyone is welcome.\nWe meet every Sunday at 10am by the harbour.");
            var banner = ServerFixture.App.Urls.First() + "/images/banner.png";
            // Polls the repository until the banner picture is stored, for up to 30 seconds.
            // Reopening the same article below depends on that stored picture.
            Assert.True(device.PumpUntil(() => ArticleRepository.Instance.getArticlePicture(null, banner).Wait() != null, 30000));

            device.Back();
            device.Tap("Welcome to Grace Harbour\nWho we are and how to find us");
            // With the picture saved, the article now shows channel 20's local page file path for
            // the banner instead of the image path it showed on the first visit.
            See(PathUtil.GetArticlePageFilePathNew("20", "banner.png", false));
            device.Back();
            device.Tap("Anchored in Hope: sermon notes\nNotes on the message");
            See("Hope holds us steady", "poster.png");

            var loaded = false;
            // Selecting channel 25 loads that channel's data. The callback sets loaded, and the
            // wait must finish before the navigation activity is started again.
            new ChannelInitializer("25", PreferencesHelperAndroid.getInstance()).OnChannelSelected("token", () => loaded = true);
            Assert.True(device.PumpUntil(() => loaded));
            Android.App.Application.Context.StartActivity(typeof(NavigationActivity));
            // After the switch, the new channel's title and its Home and Bible tabs replace
            // channel 20's main screen.
            See("== Harbour Stories ==", "tab \"Home\" (selected)", "Who we are and how to find us", "tab \"Bible\"");
        }

        [Fact]
        public void BibleLooksUpVersesChaptersAndPassagesAndRefusesMalformedReferences()
        {
            // ToRefId turns a typed reference into dotted id form. A verse gets a third part, and
            // a range becomes a full start-end id pair. Case and outer spaces don't matter, and
            // text it can't parse comes back unchanged.
            Assert.Equal("JHN.3.16", BibleContentFragment.ToRefId("John 3:16"));
            Assert.Equal("1JN.4", BibleContentFragment.ToRefId(" 1 john 4 "));
            Assert.Equal("PSA.23.1-PSA.23.2", BibleContentFragment.ToRefId("Psalms 23:1-2"));
            Assert.Equal("John three", BibleContentFragment.ToRefId("John three"));

            var device = Open(ButtonType.Bible, "Bible");
            // Look types a reference, taps Go and waits until the loading text is gone. It then
            // returns whatever the screen shows, including any dialog.
            string Look(string reference)
            {
                device.Type("Reference", reference);
                device.Tap("Go");
                device.PumpUntil(() => !device.Screen().Contains("loading..."));
                return device.Screen();
            }
            Assert.Contains("For God so loved the world", Look("John 3:16"));
            var chapter = Look("Psalms 23");
            Assert.Contains("\"Psalms 23\"", chapter);
            Assert.Contains("[1] Jehovah is my shepherd; I shall not want. [2] He maketh me", chapter);
            Assert.Contains("[16] For God so loved", Look("John 3:16-17"));
            // A reference that ToRefId leaves as typed brings up a not-found dialog. That dialog
            // must be dismissed with OK before the next lookup can be typed.
            Assert.Contains("Sorry, we can’t find this Bible reference.", Look("John three"));
            device.Tap("OK");
            // This lookup shows a notice mentioning a third-party provider, which also has to be
            // closed with OK.
            Assert.Contains("powered by a third party", Look("John 3:1-2"));
            device.Tap("OK");
            // After the version picker is changed from ASV to WEB, the next lookup shows a message
            // about the current version.
            device.Pick("ASV", "WEB");
            Assert.Contains("in your current version of the Bible", Look("John 3:16"));
        }

        [Fact]
        public void WebAndPdfButtonsOpenTheirConfigPagesAndTheWebViewFollowsItsUrlRules()
        {
            // Base URL of the shared test server; every expected web address below is built from
            // it.
            var server = ServerFixture.App.Urls.First();
            // The screen reports a web view as "web" followed by its URL. Here the URL is the
            // configured bulletin file on the test server.
            Assert.Contains($"web {server}/files/bulletin.pdf", Open(ButtonType.Pdf, "Weekly Bulletin").Screen());
            var blog = Open(ButtonType.Blog, "Pastor's Blog");
            Assert.True(blog.PumpUntil(() => blog.Screen().Contains("\"Pastor's Blog\"")));
            var device = Open(ButtonType.ContactUs, "Contact Us");
            Assert.True(device.PumpUntil(() => device.Screen().Contains($"web {server}/contact \"Contact Us\"")));

            // The remaining checks drive the contact page's WebView directly. Launched intents are
            // read from device.Opened, and in-page navigation from web.Url.
            var web = device.Find<WebView>();
            void Follow(string url) { web.FollowLink(url); device.Pump(); }
            // tel and mailto links are handed to other apps instead of loading in the page: tel as
            // a dial intent, and mailto with its URI unchanged.
            Follow("tel:+6441234567");
            Assert.Equal(Intent.ActionDial, device.Opened.Last().Action);
            Follow("mailto:office@example.org");
            Assert.Equal("mailto:office@example.org", device.Opened.Last().Data.ToString());
            // An intent link carrying S.browser_fallback_url loads the unescaped fallback in the
            // web view. One without a fallback leaves the view on the intent URL, and an http link
            // loads normally.
            Follow($"intent://maps#Intent;scheme=geo;S.browser_fallback_url={System.Uri.EscapeDataString(server + "/website")};end");
            Assert.Equal(server + "/website", web.Url);
            Follow("intent://maps#Intent;scheme=geo");
            Assert.Equal("intent://maps#Intent;scheme=geo", web.Url);
            Follow(server + "/blog");
            Assert.Equal(server + "/blog", web.Url);

            // A page that stays empty (it can't load without a connection) is loaded again once, then the screen settles.
            device.Online = false;
            // The stopwatch bounds the whole offline follow, including its single reload, to five
            // seconds.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Follow(server + "/contact");
            Assert.InRange(watch.ElapsedMilliseconds, 0, 5000);
            // Connectivity is restored so later tests in the shared server collection start
            // online.
            device.Online = true;
        }
    }
}
