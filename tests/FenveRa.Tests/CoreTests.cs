/*
 * Tests the networking and data helpers that don't need a device. RestClient and ApiUtil run
 * against a small local HTTP server, SubscriptionUtil and NavDelegate filter buttons, and
 * repositories persist to the database. Loopback binds a free port and answers each request from a
 * fixed table mapping path to status and body. It also records every request's path, Authorization
 * header and body, so tests can count attempts and inspect headers. Server builds one with four
 * routes: a success, a 404 with a JSON message, a 500 and a 401. The NavDelegate test clears the
 * shared User state at both ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Utilities;

namespace FenveRa.Tests
{
    // A loopback HTTP server: each path answers with the status and body given for it.
    sealed class Loopback : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        /// <summary>
        /// Every request is appended before it is answered. The list is locked because the listener
        /// loop runs on a thread-pool task while tests read it, and Hits takes the same lock.
        /// </summary>
        public readonly List<(string path, string auth, string body)> Requests = new List<(string, string, string)>();

        public Loopback(Dictionary<string, (int status, string body)> routes)
        {
            // A TcpListener on port 0 is given a free port by the operating system. It is stopped
            // at once so HttpListener can bind that port under the URL prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // Serves one request at a time until Dispose closes the listener. Each request body is
            // read in full before the reply is written.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    lock (Requests) Requests.Add((context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body));
                    // The route is chosen by absolute path alone, so a query string doesn't change
                    // the reply.
                    var (status, text) = routes[context.Request.Url.AbsolutePath];
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(text);
                    context.Response.OutputStream.Write(bytes);
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// Counts the recorded requests to one path, which tells how many attempts a call made.
        /// </summary>
        public int Hits(string path) { lock (Requests) return Requests.Count(r => r.path == path); }

        /// <summary>
        /// Closing the listener clears IsListening, which ends the serving loop.
        /// </summary>
        public void Dispose() => listener.Close();
    }

    public class CoreTests
    {
        static Loopback Server() => new Loopback(new Dictionary<string, (int, string)>
        {
            // url and validAccessCode are the EntertainmentModel fields that the ApiUtil test
            // reads back.
            ["/ok"] = (200, "{\"url\":\"https://give\",\"validAccessCode\":true}"),
            ["/missing"] = (404, "{\"message\":\"No licence for this channel\"}"),
            ["/broken"] = (500, "oops"),
            ["/login"] = (401, "wrong password")
        });

        [Fact]
        public void RestClientMapsStatusesToExceptionsAndRetriesServerErrors()
        {
            using var server = Server();
            Assert.Contains("validAccessCode", RestClient.GET(server.Url + "/ok"));

            // A 404 surfaces as an ApiException whose message is the JSON message field. Even with
            // 4 passed as the second argument, the server is hit only once.
            var notFound = Assert.Throws<ApiException>(() => RestClient.GET(server.Url + "/missing", 4));
            Assert.Equal(HttpStatusCode.NotFound, notFound.getStatusCode());
            Assert.Contains("No licence", notFound.Message);
            Assert.True(ApiExceptionVerifier.IsApiException(notFound));
            Assert.Equal(1, server.Hits("/missing"));

            // A 500 with RetryAttempt.Once is tried twice, the first attempt plus one retry.
            // IsApiException reports false for the resulting exception.
            var failed = Assert.Throws<ApiException>(() => RestClient.GET(server.Url + "/broken", RetryAttempt.Once));
            Assert.Equal(HttpStatusCode.InternalServerError, failed.getStatusCode());
            Assert.False(ApiExceptionVerifier.IsApiException(failed));
            Assert.Equal(2, server.Hits("/broken"));

            // The token set here is sent as "Bearer tok" on later requests. POST returns the
            // response with its 401 status rather than throwing, and the request body arrives
            // unchanged.
            RestClient.setAuthenticationTokenHeader("tok");
            var response = RestClient.POST(server.Url + "/login", "{\"email\":\"a\"}");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.Contains(server.Requests, r => r.path == "/login" && r.auth == "Bearer tok" && r.body == "{\"email\":\"a\"}");
        }

        [Fact]
        public void ApiUtilRoutesErrorsByHandleType()
        {
            using var server = Server();
            var seen = new List<string>();
            // run records each callback in arrival order: "next", "done", or the error's type
            // name.
            void run<T>(IObservable<T> observable) => observable.Subscribe(x => seen.Add("next"), e => seen.Add(e.GetType().Name), () => seen.Add("done"));

            run(ApiUtil.GetApiCallObservable<EntertainmentModel>(server.Url + "/ok", ErrorHandleType.ToObserver));
            run(ApiUtil.GetApiCallObservable<EntertainmentModel>(server.Url + "/missing", ErrorHandleType.ToObserver));
            run(ApiUtil.GetApiCallObservable<EntertainmentModel>(server.Url + "/missing", ErrorHandleType.Ignore));
            // ToObserver passes the 404 on as an ApiException. Ignore emits nothing, not even
            // completion, so the list ends after the second call.
            Assert.Equal(new[] { "next", "done", "ApiException" }, seen);

            // With NoLicense, the Garvanex variant swallows the 404 and yields a fallback model:
            // url "no" and validAccessCode false.
            var fallback = ApiUtil.GetGarvanexApiCallObservable<EntertainmentModel>(server.Url + "/missing", ErrorHandleType.NoLicense).Wait();
            Assert.Equal(("no", false), (fallback.url, fallback.validAccessCode));

            var posted = new List<GeneralErrorEvent>();
            // For the plain observable, NoLicense posts a GeneralErrorEvent on ErrorBus with a
            // contact title and the server's message. The subscription is disposed when the block
            // ends.
            using (ErrorBus.subscribe(System.Reactive.Observer.Create<GeneralErrorEvent>(posted.Add)))
            {
                run(ApiUtil.GetApiCallObservable<EntertainmentModel>(server.Url + "/missing", ErrorHandleType.NoLicense));
                SpinWait.SpinUntil(() => posted.Count > 0, 5000);
            }
            Assert.Equal(("Please contact us", "No licence for this channel"), (posted.Single().title, posted.Single().msg));
            // seen still holds three entries, so the NoLicense error never reached the observer.
            Assert.Equal(3, seen.Count);
        }

        /// <summary>
        /// Each name gets its index as order, and CommunityHome alone gets the replacement name
        /// Church.
        /// </summary>
        static List<ButtonPosition> Positions(params string[] names) =>
            names.Select((name, i) => new ButtonPosition { name = name, order = i, replaceName = name == "CommunityHome" ? "Church" : null }).ToList();

        [Fact]
        public void SubscriptionUtilTurnsFunctionsIntoFlagsAndFiltersButtons()
        {
            // setupAppFunctions turns function names into boolean flags. These four names set
            // offlineApp, showVideo, norsania and couponLogin, and leave login, events and
            // showAudio off; items keeps all four.
            var functions = SubscriptionUtil.setupAppFunctions(new[] { "Offline App", "video", "Norsania Directory", "Coupon Login" }
                .Select(name => new SystemFunctionItem { name = name }).ToList());
            Assert.True(functions.offlineApp && functions.showVideo && functions.norsania && functions.couponLogin);
            Assert.False(functions.login || functions.events || functions.showAudio);
            Assert.Equal(4, functions.items.Count);

            var config = new SystemConfig { pdf = new List<ConfigItem> { new ConfigItem { configItem = "Bulletin" } }, pushpay = new List<ConfigItem>() };
            // Of these eight names only CommunityHome, Pdf, Note and Downloads come through.
            // Moving CommunityHome to order -1 puts it first, so the result follows order rather
            // than list position.
            var positions = Positions("Events", "Giving", "Pdf", "Nonsense", "Note", "Downloads", "Pdf2", "CommunityHome");
            positions.Last().order = -1;
            var main = SubscriptionUtil.FilterAndConvertMainButtons(functions, config, Positions("Settings"), positions);
            Assert.Equal(new[] { ButtonType.CommunityHome, ButtonType.Pdf, ButtonType.Note, ButtonType.Downloads }, main.Select(b => b.type));
            Assert.Equal("Church", main[0].replaceName);
            // From the account positions, only Logout comes through here.
            var account = SubscriptionUtil.FilterAndConvertAccountButtons(functions, config, Positions("Logout", "Login"), Positions("Events"));
            Assert.Equal(new[] { ButtonType.Logout }, account.Select(b => b.type));
        }

        [Fact]
        public void NavDelegateFiltersButtonsByLoginStateAndSplitsTabs()
        {
            var functions = SubscriptionUtil.setupAppFunctions(new List<SystemFunctionItem> { new SystemFunctionItem { name = "Login" } });
            var config = new SystemConfig();
            var nav = NavDelegate.getInstance();
            nav.init(functions, config, null,
                SubscriptionUtil.FilterAndConvertMainButtons(functions, config, null, Positions("CommunityHome", "Media", "Bible", "Services", "Search", "Genre", "Watchlist")),
                SubscriptionUtil.FilterAndConvertAccountButtons(functions, config, Positions("Login", "Register", "AccountInfo", "FamilyProfiles", "SwitchProfile", "SwitchChannel", "Settings", "Logout"), null),
                FenveRa.PreferencesHelperAndroid.getInstance(), null);
            // Labels differ from position names: Register shows as "Register Account" and
            // AccountInfo as "My Details".
            string[] account() => nav.getAccountButtons().Select(b => b.label).ToArray();

            // clearData leaves the user logged out, and the account list shrinks to the three
            // buttons a guest can use.
            User.clearData();
            Assert.Equal(new[] { "Login", "Register Account", "Settings" }, account());

            // Logged in with two profiles, one channel, a profile that can't administer the
            // account and a single-profile channel. Login and Register give way to My Details,
            // Switch Profiles and Logout, while FamilyProfiles and SwitchChannel stay hidden.
            User.isLoggedIn = true;
            User.saveProfileCount(2);
            User.saveChannelCount(1);
            User.saveCurrentProfileSettings(new ProfilesData { id = "p1", canAdministrateAccount = "false" });
            User.saveCurrentChannel(new Channel { id = "20", userSingleProfile = "true" });
            Assert.Equal(new[] { "My Details", "Switch Profiles", "Settings", "Logout" }, account());

            // The first five main buttons become tabs and the rest, Genre and Watchlist, go to the
            // overflow. CommunityHome is labelled Church.
            Assert.Equal(new[] { "Church", "Media", "Bible", "Services", "Search" }, nav.getMainButtons().Select(b => b.label));
            Assert.Equal(new[] { ButtonType.Genre, ButtonType.Watchlist }, nav.getMainOverflowButtons().Select(b => b.type));
            // User is shared static state, so it is cleared again for the tests that follow.
            User.clearData();
        }

        [Fact]
        public void DataStoresRoundTripThroughTheDatabaseInThePersonalFolder()
        {
            var personal = ServerFixture.DataDir;
            // pdf2.pdf under channel 20's PDF folder is the file isPdfMissing checks for a Pdf2
            // page.
            var pdfPath = Path.Combine(PathUtil.GetChannelPdfPath("20", false), "pdf2.pdf");
            // ToList().Wait() blocks until the save observable finishes, so the read that follows
            // sees the record.
            PdfPageRepository.Instance.savePdfPage(pdfPath, "https://files/bulletin.pdf", "20", ButtonType.Pdf2).ToList().Wait();
            Assert.Equal("https://files/bulletin.pdf", PdfPageRepository.Instance.GetPdfPage(ButtonType.Pdf2, "20").Wait().url);
            // A saved record alone isn't enough: the PDF counts as missing until its file exists
            // on disk.
            Assert.True(UtilitiesClass.isPdfMissing(ButtonType.Pdf2, "20"));
            PathUtil.createFolderForPdfPage("20");
            File.WriteAllText(pdfPath, "%PDF");
            Assert.False(UtilitiesClass.isPdfMissing(ButtonType.Pdf2, "20"));

            var store = new PushNotificationDataStore();
            store.saveRecentNotifications(new List<PushNotification> { new PushNotification { id = 7, title = "Welcome", sentTime = DateTime.Today } }, "20").ToList().Wait();
            Assert.Equal("Welcome", store.getRecentNotifications("20").Wait().Single().title);
            // Notifications are stored per channel, so channel 21 has none.
            Assert.Empty(store.getRecentNotifications("21").Wait());
            // The database file lives in the Documents folder under the data directory.
            Assert.True(File.Exists(Path.Combine(personal, "Documents", Constants.DB_NAME)));
        }
    }
}
