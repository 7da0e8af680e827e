/*
 * Walks the More page's discount screens and the subscription coupon flow on channel 20 against
 * the stub server, first as a guest and then as a logged-in user. Start returns a device on the
 * More page, logged in first when asked. Each step taps by visible text and waits with the
 * fixture's Shows. Server-side state is changed directly between taps: the membership number
 * through MembershipApi, and access-code grants and availability through ServerApp.
 */
using System.Linq;
using System.Reactive.Linq;
using Android;
using Stubs.Server;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // Coupons (job 50) and the entertainment book behind its membership and access-code checks (job 51), from the More page of channel 20.
    [Collection(ServerFixture.Name)]
    public class CouponsTests
    {
        /// <summary>
        /// Logging in happens on the main screen before More is tapped, so every test starts from
        /// the More page either way.
        /// </summary>
        static Device Start(bool logIn)
        {
            var device = ServerFixture.Start();
            if (logIn) LogIn(device, "ana@example.com", "harbour1");
            device.Tap("More");
            return device;
        }


        [Fact]
        public void CategoriesNeedALoginThenListCouponsWhoseDetailFavouritesThemOrAsksForTheMembershipNumber()
        {
            var device = Start(false);
            device.Tap("Discounts");
            Shows(device, "Outdoors");
            device.Tap("Dining");
            // A guest can see the categories, but opening one shows the restricted-access notice
            // instead of its coupons.
            Shows(device, "Access to this feature is restricted.");
            Assert.DoesNotContain("Harbour Cafe", device.Screen());

            device = Start(true);
            // The membership number is set through the API before Discounts opens. Kayak Hire
            // still finds it not valid, while Trail Gear opens and shows its code.
            MembershipApi.UpdateMembershipNumber("20", "9001", "").Wait();
            device.Tap("Discounts");
            Shows(device, "Dining");
            device.Tap("Favourites");
            Shows(device, "No favourites selected");
            device.Tap("All discounts");
            Shows(device, "Outdoors");
            device.Tap("Outdoors");
            Shows(device, "Trail Gear");
            Assert.DoesNotContain("Harbour Cafe", device.Screen());
            device.Tap("Kayak Hire");
            Shows(device, "Your membership number is not valid.");
            device.Tap("Cancel");
            device.Tap("Trail Gear");
            Shows(device, "Code: TRAIL15");
            device.Tap("Add to favourites");
            device.Back();
            device.Tap("Favourites");
            Shows(device, "15% off walking boots");
            // The favourite is stored on User, and Trail Gear's id there is 503.
            Assert.Equal(503, User.getFavouriteCoupons().Single().id);
        }

        [Fact]
        public void OffersAreListedFromEveryPageAndAnOpenedOfferIsKeptAsAFavourite()
        {
            var device = Start(false);
            device.Tap("Discounts");
            device.Tap("Offers");
            Shows(device, "Guided walk for two at one price");
            device.Tap("Harbour Cafe");
            Shows(device, "8 Quay Street, Auckland");
            device.Tap("Add to favourites");
            device.Tap("Favourite offers");
            // Waits until Trail Gear is gone from the screen, so the next check reads the
            // favourites list and not the list shown before.
            Assert.True(device.PumpUntil(() => !device.Screen().Contains("Trail Gear")), device.Screen());
            Shows(device, "Second coffee half price");
        }

        [Fact]
        public void TheEntertainmentBookRefusesUntilTheMembershipAndAnAccessCodeAreValid()
        {
            var device = Start(false);
            Shows(device, "Subscription Coupons");
            device.Tap("Subscription Coupons");
            Shows(device, "Please login to use this feature.");

            device = Start(true);
            device.Tap("Subscription Coupons");
            Shows(device, "Your membership number is not valid.");
            // The field is addressed by the full message shown with it.
            device.Type("Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation.", "GH-2001");
            device.Tap("Update");
            // Polls the API until 9001 is refused with 406. A success maps to 0 and any other
            // ApiException keeps its own status code, so only a 406 ends the wait.
            Assert.True(device.PumpUntil(() => MembershipApi.CheckMembershipNumber("20", "9001").Select(u => 0).Catch((ApiException e) => Observable.Return((int)e.getStatusCode())).Wait() == 406));
            device.Back();
            device.Tap("Subscription Coupons");
            Shows(device, "Your membership is currently on hold.");
            device.Tap("Close");

            // With the number changed, access is still refused until ServerApp grants 9001 an
            // access code pointing at the server's /book page.
            MembershipApi.UpdateMembershipNumber("20", "9001", "GH-1001").Wait();
            device.Tap("Subscription Coupons");
            Shows(device, "Sorry, we aren't able to authorise access at the moment.");
            device.Tap("Close");

            ServerApp.GrantAccessCode("9001", ServerFixture.App.Urls.First() + "/book");
            device.Tap("Subscription Coupons");
            Assert.True(device.PumpUntil(() => device.Screen().Contains("/book")), device.Screen());

            // A login that fails for a moment is shown, and the user stays logged in.
            device.Back();
            // finally resets Unavailable even if the wait fails, so the shared server answers
            // again for later tests.
            ServerApp.Unavailable = true;
            try { device.Tap("Subscription Coupons"); Shows(device, "Please check your internet connection"); }
            finally { ServerApp.Unavailable = false; }
            // The failed call doesn't log the user out.
            Assert.True(User.isLoggedIn);
        }
    }
}
