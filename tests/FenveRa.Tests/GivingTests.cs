/*
 * Exercises the giving flow. One-off and recurring gifts are entered on the Give page, refused by
 * its checks, and handed to the server's checkout web page. The test then completes each checkout
 * itself, so the gift appears in the transaction and recurring histories. Start logs in a user
 * with a giving number and leaves General Offering picked. The offline tests set device.Online
 * inside try/finally, so the shared fixture is always left connected. Checkout reads the tk query
 * value from the web view's address, and ServerApp.CompleteCheckout takes that value to record the
 * gift.
 */
using System;
using Android;
using Android.Webkit;
using Stubs.Server;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // Giving jobs 46-49 on the device, logged in from the account menu, against the server's checkout page and gifts.
    [Collection(ServerFixture.Name)]
    public class GivingTests
    {
        /// <summary>
        /// Before login the account menu has no transaction history entry. Afterwards the Give page
        /// must show the user's giving number, which confirms the login reached that page.
        /// </summary>
        static Device Start()
        {
            var device = ServerFixture.Start();
            device.Tap("Account");
            Assert.DoesNotContain("Transaction History", device.Screen());
            device.Back();
            LogIn(device, "cal@example.com", "harbour3");
            device.Tap("Give");
            Shows(device, "Giving number: 20-9003");
            // The fund picker starts on Building Fund and is switched, so every test gives to
            // General Offering.
            device.Pick("Building Fund", "General Offering");
            return device;
        }


        // The test's own call completes the checkout the page shows; the page itself takes no payment.
        static string Checkout(Device device) => System.Web.HttpUtility.ParseQueryString(new Uri(device.Find<WebView>().Url).Query)["tk"];

        /// <summary>
        /// Expects continuing to be refused with the given dialog text, then dismisses the dialog
        /// so the form can be used again.
        /// </summary>
        static void Continue(Device device, string refusal)
        {
            device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
            Shows(device, refusal);
            device.Tap("OK");
        }

        [Fact]
        public void GivingOnceRefusesAnEmptyAmountAndAPastStartDateThenChecksOutAndShowsInTheHistory()
        {
            var device = Start();
            // With no amount typed, continuing is refused by the minimum-gift check.
            Continue(device, "Please ensure gift is over $1.00 to continue.");
            device.Type("Amount", "25");
            device.Pick("One-off", "Weekly");
            device.Tap("Start date");
            // Yesterday's date is typed into the date dialog, giving the weekly gift a start date
            // in the past.
            device.Type("yyyy/MM/dd", DateTime.Today.AddDays(-1).ToString("yyyy/MM/dd"));
            device.Tap("OK");
            Continue(device, "Please enter a valid start date");
            // Back on One-off, the same past date no longer blocks checkout.
            device.Pick("Weekly", "One-off");
            device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
            Shows(device, "\"Checkout: General Offering: $25.00\"");
            // The page takes no payment, so the gift is recorded only once this call completes the
            // checkout with the page's tk value.
            ServerApp.CompleteCheckout(Checkout(device));

            device.Tap("Account");
            device.Tap("Transaction History");
            // The history line shows today's date and the card text the server records for these
            // gifts.
            Shows(device, "General Offering: $25.00, " + DateTime.Today.ToString("d MMM yyyy") + ", No charge ending in 0000");
        }

        // The connection dialog comes after the failure; by then the progress is gone.
        static void FailsWithoutProgress(Device device)
        {
            // Back dismisses the dialog, so the caller's next tap reaches the page underneath.
            Shows(device, "Please check your internet connection");
            Assert.DoesNotContain("loading...", device.Screen());
            device.Back();
        }

        [Fact]
        public void WithNoConnectionTheGiftTheGivePageAndTheHistoryHideTheirProgress()
        {
            var device = Start();
            device.Type("Amount", "25");
            // The amount is typed while still online, so only the checkout request meets the lost
            // connection.
            device.Online = false;
            try
            {
                device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
                FailsWithoutProgress(device);
                // Reopening Give offline checks the page's own load, not just the gift request.
                device.Tap("Home");
                device.Tap("Give");
                FailsWithoutProgress(device);
                device.Tap("Account");
                device.Tap("Transaction History");
                FailsWithoutProgress(device);
            }
            finally
            {
                device.Online = true;
            }
        }

        [Fact]
        public void WithNoConnectionARecurringGiftsPaymentsAndItsCancelHideTheirProgress()
        {
            // Logs in as a user who already has a recurring gift on the server, so the list loads
            // before the connection is cut.
            var device = ServerFixture.Start();
            LogIn(device, "ana@example.com", "harbour1");
            device.Tap("Account");
            device.Tap("Recurring Giving");
            Shows(device, "General Offering: $20.00");
            device.Online = false;
            try
            {
                // Opening the gift loads its payments, which fails offline; the cancel on the same
                // page must fail the same way.
                device.Tap("General Offering: $20.00");
                FailsWithoutProgress(device);
                device.Tap("Cancel recurring gift");
                FailsWithoutProgress(device);
            }
            finally
            {
                device.Online = true;
            }
        }

        [Fact]
        public void LoggedOutARecurringGiftAsksForALoginAndAOneOffGiftMaySkipIt()
        {
            var device = ServerFixture.Start();
            device.Tap("Give");
            Shows(device, "General Offering");
            device.Pick("Building Fund", "General Offering");
            device.Type("Amount", "10");
            device.Pick("One-off", "Monthly");
            device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
            // A recurring gift while logged out is refused with a login message that ends in the
            // church name, and Close returns to the form.
            Shows(device, GiveHomePresenter.SPECIAL_PAY_LOGIN_MESSAGE + "Grace Harbour Church");
            device.Tap("Close");
            device.Pick("Monthly", "One-off");
            device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
            // A one-off gift instead offers a choice to log in or skip, and skipping goes straight
            // to checkout.
            Shows(device, GiveHomePresenter.LOGIN_OR_SKIP_MESSAGE);
            device.Tap("Skip");
            Shows(device, "\"Checkout: General Offering: $10.00\"");
        }

        [Fact]
        public void ARecurringGiftIsListedOpensWithItsPaymentsAndLeavesTheListWhenCancelled()
        {
            var device = Start();
            device.Type("Amount", "10");
            device.Pick("One-off", "Monthly");
            device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
            Shows(device, "\"Checkout: General Offering: $10.00 every month\"");
            // The tk is kept because the recurring list is checked before the checkout is
            // completed.
            var tk = Checkout(device);

            device.Tap("Account");
            device.Tap("Recurring Giving");
            // Until the checkout is completed the server holds no recurring gift, so the list is
            // empty.
            Shows(device, "You haven't made any gifts yet.");
            ServerApp.CompleteCheckout(tk);
            device.Tap("Account");
            device.Tap("Recurring Giving");
            // The next gift falls one month from today; the list line and the detail page show it
            // in two different formats.
            var next = DateTime.Today.AddMonths(1);
            Shows(device, "General Offering: $10.00, next " + next.ToString("dd MMM yyyy") + ", then every month");
            device.Tap("General Offering: $10.00");
            Shows(device, "Your next gift will be made on " + next.ToString("dddd dd MMMM yyyy"));
            // The only payment so far is today's, made by completing the checkout.
            Shows(device, "$10.00, " + DateTime.Today.ToString("d MMM yyyy") + ", No charge ending in 0000");
            device.Tap("Cancel recurring gift");
            Shows(device, "Your recurring gift has been cancelled.");
            device.Tap("OK");
            // Once the cancel is confirmed, the list is empty again.
            Shows(device, "You haven't made any gifts yet.");
        }
    }
}
