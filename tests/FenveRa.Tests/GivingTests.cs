using System;
using Android;
using Utilities;

namespace FenveRa.Tests
{
    // Giving jobs 46-49 on the device, logged in from the account menu, against the server's checkout page and gifts.
    [Collection(ServerFixture.Name)]
    public class GivingTests
    {
        static bool warm;

        static Device Start()
        {
            var device = new Device(ServerFixture.DataDir);
            UtilAndroid.resetUserSettings(true);
            if (!warm)
            {
                new ChannelInitializer("20", PreferencesHelperAndroid.getInstance()).OnChannelSelected("token", () => warm = true);
                Assert.True(device.PumpUntil(() => warm, 60000));
            }
            ServerFixture.StartMainScreen(device);
            device.Tap("Account");
            Assert.DoesNotContain("Transaction History", device.Screen());
            device.Tap("Login");
            device.Type("Email", "cal@example.com");
            device.Type("Password", "harbour3");
            device.Tap("Log in");
            Assert.True(device.PumpUntil(() => User.isLoggedIn));
            device.Pump();
            device.Tap("Give");
            Shows(device, "Giving number: 20-9003");
            device.Pick("Building Fund", "General Offering");
            return device;
        }

        static void Shows(Device device, string text) => Assert.True(device.PumpUntil(() => device.Screen().Contains(text)), device.Screen());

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
            Continue(device, "Please ensure gift is over $1.00 to continue.");
            device.Type("Amount", "25");
            device.Pick("One-off", "Weekly");
            device.Tap("Start date");
            device.Type("yyyy/MM/dd", DateTime.Today.AddDays(-1).ToString("yyyy/MM/dd"));
            device.Tap("OK");
            Continue(device, "Please enter a valid start date");
            device.Pick("Weekly", "One-off");
            device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
            Shows(device, "\"Checkout: General Offering: $25.00\"");

            device.Tap("Account");
            device.Tap("Transaction History");
            Shows(device, "General Offering: $25.00, " + DateTime.Today.ToString("d MMM yyyy") + ", No charge ending in 0000");
        }

        [Fact]
        public void ARecurringGiftIsListedOpensWithItsPaymentsAndLeavesTheListWhenCancelled()
        {
            var device = Start();
            device.Type("Amount", "10");
            device.Pick("One-off", "Monthly");
            device.Tap(GiveHomePresenter.CONTINUE_WITH_CARD);
            Shows(device, "\"Checkout: General Offering: $10.00 every month\"");

            device.Tap("Account");
            device.Tap("Recurring Giving");
            var next = DateTime.Today.AddMonths(1);
            Shows(device, "General Offering: $10.00, next " + next.ToString("dd MMM yyyy") + ", then every month");
            device.Tap("General Offering: $10.00");
            Shows(device, "Your next gift will be made on " + next.ToString("dddd dd MMMM yyyy"));
            Shows(device, "$10.00, " + DateTime.Today.ToString("d MMM yyyy") + ", No charge ending in 0000");
            device.Tap("Cancel recurring gift");
            Shows(device, "Your recurring gift has been cancelled.");
            device.Tap("OK");
            Shows(device, "You haven't made any gifts yet.");
        }
    }
}
