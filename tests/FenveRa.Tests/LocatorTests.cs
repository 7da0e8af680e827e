/*
 * Drives the campus search and the store finder by tapping through the More page of the started
 * main screen, then reads the rendered screen text. Search types into the one search field, taps
 * Search and returns the refreshed screen, so a test can chain several queries on the same device.
 * The store-finder test covers a guest, whose favourite is kept only in preferences, and a
 * logged-in user, whose choice reaches the server's FavouriteStores table. Its finally block
 * restores the guest state and clears the favourite, so later tests in the collection start from
 * the same state.
 */
using System.Linq;
using System.Reactive.Linq;
using Android;
using Android.Content;
using Stubs.Server;
using Utilities;

namespace FenveRa.Tests
{
    // The locator and the store finder from the More page of channel 20 against the server's branches (jobs 52-54).
    [Collection(ServerFixture.Name)]
    public class LocatorTests
    {
        /// <summary>
        /// The search box is located by this text, for both typing into it and reading its results.
        /// </summary>
        const string Field = "Search by name, suburb or keyword";

        static Device Open(string button)
        {
            var device = new Device(ServerFixture.DataDir);
            ServerFixture.StartMainScreen(device);
            device.Tap("More");
            device.Tap(button);
            return device;
        }

        static string Search(Device device, string query)
        {
            device.Type(Field, query);
            device.Tap("Search");
            return device.Screen();
        }

        [Fact]
        public void SearchFindsBranchesByNameAddressOrKeywordAndSaysWhenNoneMatch()
        {
            var device = Open("Find a Campus");
            // A keyword matches branch details as well as names. Results keep the list's order and
            // leave out any branch without the keyword.
            var screen = Search(device, "parking");
            Assert.Matches("(?s)City Campus.*12 Harbour Street.*Hutt Campus", screen);
            Assert.DoesNotContain("Karori", screen);
            // Surrounding spaces in the query are ignored, and a lower-case query still finds the
            // capitalised name.
            Assert.Contains("Karori Chapel", Search(device, " marsden "));
            screen = Search(device, "zzz");
            Assert.Contains("No results were found for your search.", screen);
            Assert.DoesNotContain("City Campus", screen);
            // An empty query brings back the full list, in its original order.
            screen = Search(device, "");
            Assert.Matches("(?s)City Campus.*Karori Chapel.*Hutt Campus", screen);
        }

        [Fact]
        public void BranchDetailShowsItsDetailsAndDialsWebsiteAndMapOnTheDevice()
        {
            var device = Open("Find a Campus");
            Search(device, "city");
            device.Tap("City Campus");
            var screen = device.Screen();
            // (?s) lets .* span line breaks, so the pattern checks the order of the detail lines
            // rather than requiring them to be adjacent.
            Assert.Matches("(?s)City Campus.*Contact: Ruth Ngata.*city@graceharbour.example.*Café and bookshop.*Parking, Café", screen);
            // Opening hours and the pickup button belong to the store-finder detail and must not
            // show on a campus detail.
            Assert.DoesNotContain("Mon-Fri", screen);
            Assert.DoesNotContain("PICKUP STORE", screen);
            device.Tap("Call +64 4 555 0120");
            // The dial intent carries the number from the button label with its spaces removed.
            Assert.Equal((Intent.ActionDial, "tel:+6445550120"), (device.Opened.Last().Action, device.Opened.Last().Data.ToString()));
            device.Tap("/website/city");
            Assert.EndsWith("/website/city", device.Opened.Last().Data.ToString());
            device.Tap("Show on map");
            Assert.Equal("geo:-41.2865,174.7762?q=City%20Campus", device.Opened.Last().Data.ToString());

            // Back returns to the search list, so a second branch can be opened on the same
            // device.
            device.Back();
            Search(device, "karori");
            device.Tap("Karori Chapel");
            screen = device.Screen();
            // A branch without a contact or website leaves those rows out entirely instead of
            // showing them empty.
            Assert.DoesNotContain("Contact:", screen);
            Assert.DoesNotContain("http", screen);
        }

        [Fact]
        public void StoreFinderBrowsesRegionsAndKeepsTheFavouritePickupStoreLocallyOrOnTheServerWhenLoggedIn()
        {
            var prefs = PreferencesHelperAndroid.getInstance();
            // An empty token header and an emptied server table make the first half run as a
            // guest, with nothing stored remotely.
            RestClient.setAuthenticationTokenHeader("");
            ServerApp.FavouriteStores.Clear();
            var device = Open("Store Finder");
            // Regions load asynchronously, so the test pumps until all three are listed.
            Assert.True(device.PumpUntil(() => System.Text.RegularExpressions.Regex.IsMatch(device.Screen(), "(?s)Select a Region.*Wellington.*Hutt Valley.*Wairarapa")));
            device.Tap("Wairarapa");
            Assert.True(device.PumpUntil(() => device.Screen().Contains("Sorry, there are presently no stores in this region.")));
            device.Tap("Select a Store");
            device.Tap("Hutt Valley");
            Assert.Matches("(?s)Hutt Valley.*Please select a store.*Hutt Campus", device.Screen());
            device.Tap("Hutt Campus");
            Assert.Contains("Tue-Sun 10am-4pm", device.Screen());
            device.Tap("SET AS PICKUP STORE");
            Assert.Contains("FAVOURITE PICKUP STORE", device.Screen());
            Assert.Equal(("Hutt Campus", "Hutt Valley"), (prefs.getFavouriteStore().Item1.name, prefs.getFavouriteStore().Item2.name));
            // As a guest, the favourite lives only in preferences and the server's table stays
            // empty.
            Assert.Empty(ServerApp.FavouriteStores);
            // Tapping the favourite button a second time clears the choice.
            device.Tap("FAVOURITE PICKUP STORE");
            Assert.Null(prefs.getFavouriteStore().Item1);
            // The server's refusal of a guest's store is no failure to show.
            Assert.False(device.PumpUntil(() => device.Screen().Contains("Please check your internet connection"), 3000), device.Screen());

            try
            {
                // Logging in through the API bypasses the UI, so isLoggedIn is set by hand to
                // match.
                AccountApi.getLoginObservable("ana@example.com", "harbour1", "20").Wait();
                User.isLoggedIn = true;
                device = Open("Store Finder");
                device.Tap("Hutt Valley");
                device.Tap("Hutt Campus");
                device.Tap("SET AS PICKUP STORE");
                // When logged in, the choice is posted to the server, which stores an entry under
                // key 9001 holding the store's location id.
                Assert.True(device.PumpUntil(() => ServerApp.FavouriteStores.ContainsKey("9001")));
                Assert.Equal(703, (int)ServerApp.FavouriteStores["9001"]["locationId"]);
                device.Back();
                device.Tap("Hutt Campus");
                device.Tap("FAVOURITE PICKUP STORE");
                // Removing the favourite while logged in deletes the server entry again.
                Assert.True(device.PumpUntil(() => !ServerApp.FavouriteStores.ContainsKey("9001")));
            }
            finally
            {
                // This runs whether the test passes or fails, because the collection's tests share
                // the user, the header and the preferences.
                User.isLoggedIn = false;
                RestClient.setAuthenticationTokenHeader("");
                prefs.setFavouriteStore(null, null);
            }
        }
    }
}
