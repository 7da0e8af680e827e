/*
 * Exercises the account menu's profile, switch-profile, settings and voucher flows through taps
 * and typed fields, then checks what the server stored through the API classes. Start, LogIn and
 * Shows come from ServerFixture through the static using. NewUser registers a fresh account over
 * HTTP before logging in, so tests that begin with it own their data. Dispose resets user settings
 * after every test, so a login or chosen profile never carries over into the next one.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Android;
using Android.Widget;
using Stubs.Server;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // Family profiles, switch profile, settings and vouchers (jobs 11, 12, 14, 15) from the account menu against the server.
    [Collection(ServerFixture.Name)]
    public class ProfilesTests : IDisposable
    {
        public void Dispose() => UtilAndroid.resetUserSettings(true);

        static void NewUser(Device device, string email)
        {
            // The body is built by string concatenation, so the email must not contain a quote
            // character or the JSON breaks.
            var body = "{\"firstName\":\"Dee\",\"lastName\":\"Moss\",\"email\":\"" + email + "\",\"password\":\"harbour4\",\"password_confirmation\":\"harbour4\"}";
            // Registers on channel 20's route; the response is not checked, so a failed
            // registration only shows when the following login fails.
            new HttpClient().PostAsync(ServerFixture.App.Urls.First() + "/v4/register/20", new StringContent(body)).Wait();
            LogIn(device, email, "harbour4");
        }

        static void Open(Device device, string button)
        {
            // Entries in the account menu are reached from the Account tab, which must be visible
            // on the current screen.
            device.Tap("Account");
            device.Tap(button);
        }

        [Fact]
        public void AnAdminAddsAProfileWithAPinAndChangesItsRestrictions()
        {
            var device = Start();
            NewUser(device, "dee@example.com");
            Open(device, "My Family Profiles");
            Shows(device, "Add Profile");
            device.Tap("Add Profile");
            device.Type("First name", "Kit");
            device.Type("Last name", "Moss");
            device.Tap("Birthday");
            // Sets a birthday ten years before today; the wait that follows checks that the page
            // moves its SeekBar to 40 once the date is chosen.
            device.Type("yyyy/MM/dd", DateTime.Today.AddYears(-10).ToString("yyyy/MM/dd"));
            device.Tap("OK");
            Assert.True(device.PumpUntil(() => device.Find<SeekBar>().Progress == 40), device.Screen());
            device.Tap("Female");
            device.Type("PIN", "2468");
            // A confirm PIN that differs by one digit must block the save with an error dialog.
            device.Type("Confirm PIN", "2469");
            device.Tap("Save");
            Shows(device, "The PINs don't match");
            device.Tap("OK");
            device.Type("Confirm PIN", "2468");
            device.Tap("Save");
            Shows(device, "Kit has been added");
            device.Tap("OK");
            Shows(device, "Kit");
            // Reads the new profile back from the server, to use its id in the restriction checks
            // below.
            var kit = ProfileApi.getProfilesObservable(User.getUserId()).Wait().Single(p => p.firstName == "Kit");
            device.Tap("Kit");
            Assert.True(device.PumpUntil(() => device.Find<EditText>(e => e.Hint == "First name")?.Text == "Kit"));
            // Raises the Violence restriction to 80 before the update is saved.
            device.Slide("Violence", 80);
            device.Tap("Save");
            Shows(device, "Your profile has been updated");
            device.Tap("OK");
            // On the edit page a confirm PIN of 1357 does not match either and is refused.
            device.Type("Confirm PIN", "1357");
            device.Tap("Save");
            Shows(device, "The PINs don't match");
            device.Tap("OK");
            // With the confirm field cleared, an offline save must fail with the connection
            // message and leave no Saving changes text behind.
            device.Type("Confirm PIN", "");
            device.Online = false;
            device.Tap("Save");
            Shows(device, "Please check your internet connection");
            Assert.DoesNotContain("Saving changes", device.Screen());
            device.Tap("Close");
            device.Online = true;
            // Read back once online again: the offline save changed nothing, so these are the
            // values stored by the first update.
            var restrictions = ProfileApi.getProfileDataObservable(kit.id, User.getUserId()).Wait().restrictions;
            // The stored restriction values are compared in the order the server returns them.
            Assert.Equal(new[] { 2, 4, 1, 1 }, restrictions.Select(r => r.restrictionValue));
            // Refused asks the validator whether content with the given violence level, in
            // language 1, is blocked for Kit.
            bool Refused(int violence) => new VideoContentRestrictionValidator(kit.id, User.getUserId(), new InsightData { language = 1, violence = violence }).getContentRestrictions().Wait();
            // Level 4 is allowed and level 5 refused, so the saved restriction's cut-off lies
            // between them.
            Assert.Equal((false, true), (Refused(4), Refused(5)));
            ((ProfileSettingsActivity)device.Top).onViewingHistoryClicked("9101", "Ana");
            // Opening viewing history for profile 9101 must list that profile's watched title with
            // its kind.
            Shows(device, "The Long Road Home (Movie)");
        }

        [Fact]
        public void SwitchingProfileNeedsTheChosenProfilesPin()
        {
            var device = Start();
            // The login is finished through the profile picker, which must list Mia before a
            // profile is chosen.
            LogIn(device, "ben@example.com", "harbour2", false);
            Shows(device, "Mia");
            device.Tap("Ben");
            device.Type("PIN", "5678");
            device.Tap("OK");
            // A wrong PIN leaves the user logged out; only the correct PIN logs in as profile
            // 9201.
            Shows(device, "Incorrect PIN");
            Assert.False(User.isLoggedIn);
            device.Type("PIN", "4321");
            device.Tap("OK");
            Assert.True(device.PumpUntil(() => User.isLoggedIn && User.getCurrentProfileId() == "9201"));
            // Lets the main screen settle before the account menu is used.
            device.Pump();
            Open(device, "Switch Profiles");
            Shows(device, "Mia");
            device.Tap("Mia");
            device.Type("PIN", "0000");
            device.Tap("OK");
            Shows(device, "Incorrect PIN");
            // A wrong PIN while switching keeps the current profile unchanged.
            Assert.Equal("9201", User.getCurrentProfileId());
            device.Type("PIN", "5678");
            device.Tap("OK");
            Assert.True(device.PumpUntil(() => User.getCurrentProfileId() == "9202"));
            device.Tap("Account");
            // As Mia, the account menu no longer offers My Family Profiles.
            Assert.DoesNotContain("My Family Profiles", device.Screen());
        }

        [Fact]
        public void SettingsKeepTheTopicsLeftAndTheVideoQualityAndDeleteTheAccount()
        {
            var device = Start();
            var token = FirebaseRegistrationHelper.getRegistrationToken(Android.App.Application.Context);
            // The device token must reach the server before the settings page reads the topics
            // left for it.
            Assert.True(device.PumpUntil(() => ServerApp.Devices.ContainsKey(token)));
            NewUser(device, "eve@example.com");
            Open(device, "Settings");
            Shows(device, "Youth");
            // The Youth box's start state is recorded, so the test checks that it flipped rather
            // than a fixed value.
            var was = device.Find<CheckBox>(c => c.Text == "Youth").Checked;
            Assert.True(device.Find<RadioButton>(r => r.Text == "High").Checked);
            device.Tap("Youth");
            device.Tap("Best");
            device.Tap("Save");
            Shows(device, "Your settings preferences have been updated");
            device.Tap("OK");
            Open(device, "Settings");
            // Reopening reads the saved values back; it is polled because the page fills in after
            // loading.
            Assert.True(device.PumpUntil(() => device.Find<CheckBox>(c => c.Text == "Youth")?.Checked == !was && device.Find<RadioButton>(r => r.Text == "Best").Checked), device.Screen());
            device.Tap("Reset Devices");
            Shows(device, "Your devices have been reset.");
            device.Tap("OK");
            // Deleting the account logs out, and the later login with the same credentials must
            // then be refused.
            device.Tap("Delete Account");
            device.Tap("Delete");
            Assert.True(device.PumpUntil(() => !User.isLoggedIn));
            device.Pump();
            LogIn(device, "eve@example.com", "harbour4", false);
            Shows(device, "Your email or password is incorrect.");
        }

        [Fact]
        public void AVoucherTheServerDoesNotHoldIsRefusedAndAHeldOneRedeemsOnce()
        {
            var device = Start();
            device.Tap("Account");
            // Logged out, the account menu offers no Redeem entry.
            Assert.DoesNotContain("Redeem", device.Screen());
            device.Back();
            LogIn(device, "ana@example.com", "harbour1");
            Open(device, "Redeem");
            device.Type("Voucher code", "GIFT-1021");
            device.Tap("Redeem");
            Shows(device, "This voucher code is not valid.");
            device.Tap("OK");
            // The code is added to the server only now, so the same code is refused first and
            // accepted on the next try.
            ServerApp.Vouchers["GIFT-1021"] = new JsonObject { ["voucherType"] = "title", ["titleId"] = "1021", ["message"] = "Harbour Lights is yours to watch." };
            device.Tap("Redeem");
            Shows(device, "Harbour Lights is yours to watch.");
            device.Tap("OK");
            // Redeeming the same code again is refused, so a voucher redeems only once.
            device.Tap("Redeem");
            Shows(device, "This voucher code is not valid.");
        }
    }
}
