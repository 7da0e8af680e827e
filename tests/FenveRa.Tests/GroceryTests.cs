/*
 * Covers grocery orders from the shopping list. Products are picked by category or by search, with
 * options the server validates, and favourites can be toggled. The user then chooses a pickup
 * store and submits an order, which the server records. Open resets the favourite store and the
 * order lines held in GbOrderStateSingleton, so lines from earlier tests don't carry over. Dispose
 * clears the auth header, user settings and favourite store afterwards. Assertions read both the
 * screen and ServerApp's favourites and orders, so server-side effects are checked directly.
 */
using System;
using System.Linq;
using Android;
using Stubs.Server;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // Grocery orders (jobs 55-58) from the More page of channel 20 as ana, against the server's products and stores.
    [Collection(ServerFixture.Name)]
    public class GroceryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so this runs
        /// after every test. It clears the login state so the next test starts logged out.
        /// </summary>
        public void Dispose()
        {
            RestClient.setAuthenticationTokenHeader("");
            UtilAndroid.resetUserSettings(true);
            PreferencesHelperAndroid.getInstance().setFavouriteStore(null, null);
        }

        /// <summary>
        /// With logIn false the page opens logged out, which the first test uses to see the login
        /// prompt.
        /// </summary>
        static Device Open(bool logIn = true)
        {
            var device = ServerFixture.Start();
            PreferencesHelperAndroid.getInstance().setFavouriteStore(null, null);
            GbOrderStateSingleton.Instance.clearData();
            if (logIn) LogIn(device, "ana@example.com", "harbour1");
            device.Tap("More");
            device.Tap("Shopping List");
            return device;
        }

        static void AddToOrder(Device device)
        {
            // Tapping a disabled button does nothing. The screen is therefore pumped until it no
            // longer shows Add to order as disabled.
            Assert.True(device.PumpUntil(() => !device.Screen().Contains("\"Add to order\" (disabled)")));
            device.Tap("Add to order");
        }

        /// <summary>
        /// Garden has no sub-category, so callers pass null and only the category is picked.
        /// </summary>
        static void Add(Device device, string category, string subCategory)
        {
            device.Tap("Add a product");
            Shows(device, "Choose category");
            device.Pick("Category", category);
            if (subCategory != null)
                device.Pick("Sub-category", subCategory);
        }

        [Fact]
        public void ProductsArePickedByCategoryWithOptionsTheServerChecksAndFavouritesToggle()
        {
            // Opened without logging in, the page asks for a login instead of showing the list.
            Assert.Contains("Please login to use this feature.", Open(false).Screen());
            var device = Open();
            Add(device, "Paint", "Interior");
            Shows(device, "Low-sheen acrylic");
            // Until colour and size are chosen, the add button stays disabled.
            Assert.Contains("\"Add to order\" (disabled)", device.Screen());
            device.Pick("Colour", "Charcoal");
            device.Pick("Size", "4L");
            AddToOrder(device);
            // Charcoal in 4L is refused by the server's option check, shown as a dialog that Back
            // closes; 1L is then accepted.
            Shows(device, "Sorry, this combination of options doesn't exist.");
            device.Back();
            device.Pick("Size", "1L");
            device.Type("Tint note", "matt");
            device.Pick("Quantity", "2");
            device.Tap("Set as Favourite Product");
            Shows(device, "Remove from Favourites");
            // The favourite is stored on the server under product id 1101. That is a different id
            // from the one the order line carries further down.
            Assert.Equal(1101, int.Parse((string)ServerApp.FavouriteProducts.Single(f => (string)f["userId"] == "9001")["productId"]));
            AddToOrder(device);
            Shows(device, "Wall Paint, Charcoal, 1L, matt");
            // The quantity picked earlier carries into the order line's spinner.
            Assert.Contains("spinner \"2\"", device.Screen());
            // The shared order state holds exactly one line, with quantity 2.
            Assert.Equal((1113, 2), GbOrderStateSingleton.Instance.getOrders().Select(o => (o.productTuple.Item1.productId, o.productTuple.Item2)).Single());

            // Opened from favourites, the product still shows as a favourite, and removing it
            // deletes the server record.
            device.Tap("From favourites");
            Shows(device, "Remove from Favourites");
            device.Tap("Remove from Favourites");
            Shows(device, "Set as Favourite Product");
            Assert.DoesNotContain(ServerApp.FavouriteProducts, f => (string)f["userId"] == "9001");
        }

        [Fact]
        public void AnotherProductTakesNoEarlierChoicesAndASearchedFavouriteShowsAsOne()
        {
            var device = Open();
            // Each pass starts on Interior paint with colour and size picked, then switches
            // category. This checks that the new product's form doesn't inherit those choices. The
            // exterior stain takes its own Walnut colour and is favourited, while Garden needs no
            // options.
            foreach (var (category, subCategory, line) in new[] { ("Paint", "Exterior", "Deck Stain, Walnut"), ("Garden", null, "Tomato Seeds") })
            {
                Add(device, "Paint", "Interior");
                device.Pick("Colour", "Charcoal");
                device.Pick("Size", "1L");
                device.Pick("Category", category);
                if (subCategory != null)
                {
                    device.Pick("Sub-category", subCategory);
                    device.Pick("Colour", "Walnut");
                    device.Tap("Set as Favourite Product");
                    Shows(device, "Remove from Favourites");
                }
                AddToOrder(device);
                Shows(device, line);
            }
            // A gift card has a free-text message instead of options, and the message shows in its
            // order line.
            Add(device, "Paint", "Gift Cards");
            device.Type("Card message", "Happy painting");
            AddToOrder(device);
            Shows(device, "Paint Gift Card, Happy painting");

            device.Tap("Search products");
            device.Type("Search products", "stain");
            device.Tap("Search");
            // The stain found by search still shows as a favourite from the loop above.
            device.Tap("Deck Stain (Exterior)");
            Shows(device, "Remove from Favourites");
            // The server record is removed without the app knowing, so removing it from the app
            // ends in the connection error dialog.
            ServerApp.FavouriteProducts.RemoveAll(f => (string)f["userId"] == "9001");
            device.Tap("Remove from Favourites");
            Shows(device, "Please check your internet connection");
        }

        [Fact]
        public void SearchFindsProductsAndOpensTheirOptions()
        {
            var device = Open();
            device.Tap("Search products");
            device.Type("Search products", "zzz");
            device.Tap("Search");
            Shows(device, "Sorry, no product matches your search.");
            // Surrounding spaces and capitals are typed on purpose, and the search still finds the
            // stain.
            device.Type("Search products", " STAIN ");
            device.Tap("Search");
            Shows(device, "Deck Stain (Exterior)");
            device.Tap("Deck Stain (Exterior)");
            Shows(device, "Select Product Details");
            device.Pick("Colour", "Walnut");
            AddToOrder(device);
            Shows(device, "Deck Stain, Walnut");
        }

        [Fact]
        public void OrderNeedsProductsStoreAndDetailsThenGoesToThePickupStore()
        {
            var device = Open();
            // Submitting an empty order is refused first, then one without a store, each with a
            // dialog that Back closes.
            device.Tap("Submit order");
            Shows(device, "Please add a product to your order");
            device.Back();
            Add(device, "Garden", null);
            Shows(device, "Heirloom cherry tomato.");
            AddToOrder(device);
            // The comment is stored with a trailing newline, as the order check at the end shows.
            device.Tap("Add a comment");
            device.Type("A note for the store", "Ring on arrival");
            device.Tap("Add");
            Shows(device, "Comment: Ring on arrival");
            device.Tap("Submit order");
            Shows(device, "Please choose a location");
            device.Back();

            device.Tap("Choose pickup store");
            Shows(device, "Hutt Valley");
            device.Tap("Hutt Valley");
            Shows(device, "Hutt Campus");
            device.Tap("Hutt Campus");
            // Choosing a store offers to save it as the default; Yes writes it to preferences,
            // which is then read back.
            Shows(device, "save this location as your default");
            device.Tap("Yes");
            Shows(device, "Pickup store: Hutt Campus");
            Assert.Equal("Hutt Campus", PreferencesHelperAndroid.getInstance().getFavouriteStore().Item1.name);
            device.Tap("Choose pickup store");
            // The second store is picked without being saved as the default, and it is the one the
            // order goes to.
            device.Tap("Wellington");
            Shows(device, "Karori Chapel");
            device.Tap("Karori Chapel");
            Shows(device, "Pickup store: Karori Chapel, Wellington");
            // Submitting offline shows the connection error. After reconnecting, closing that
            // error leads on to the extra-information form.
            device.Online = false;
            device.Tap("Submit order");
            Shows(device, "Please check your internet connection");
            device.Online = true;
            device.Tap("Close");
            Shows(device, "We need some extra information");
            Shows(device, "Order information");
            device.Type("Contact phone", "021 555 0101");
            // Two Backs leave the form and return to the order page, with the phone kept for the
            // order.
            device.Back();
            device.Back();

            // The server's order count is taken first, so the failed submit can be shown to store
            // nothing.
            var before = ServerApp.Orders.Count;
            device.Tap("Submit order");
            // The token header is swapped after the confirmation opens, so that submission fails.
            // The account's own token is put back before retrying.
            RestClient.setAuthenticationTokenHeader("token-9001-forged");
            device.Tap("Submit");
            Shows(device, "Sorry, something went wrong with your order.");
            device.Back();
            Assert.Equal(before, ServerApp.Orders.Count);
            RestClient.setAuthenticationTokenHeader(User.getAccount().authToken);
            device.Tap("Submit order");
            device.Tap("Submit");
            Shows(device, "Thanks For Your Order");
            var order = ServerApp.Orders.Last();
            // The stored order's fields are read into one tuple, and the comment keeps its
            // trailing newline.
            Assert.Equal(("9001", "702", "Ring on arrival\n", 2101, 1), ((string)order["userId"], (string)order["storeId"], (string)order["comment"],
                (int)order["orderDetails"][0]["productId"], (int)order["orderDetails"][0]["quantity"]));
            // The phone is not a field of its own; it is stored as an attribute value under id
            // 5101.
            Assert.Equal("021 555 0101", (string)order["attributes"].AsArray().Single(a => (int)a["id"] == 5101)["value"]);
            // A successful order empties the shared order state.
            Assert.Empty(GbOrderStateSingleton.Instance.getOrders());
        }
    }
}
