using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Android;
using Android.App;
using Stubs.Server;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // Account jobs 6-10 and 13 on the device, from the account menu, against the server's users.
    [Collection(ServerFixture.Name)]
    public class AccountTests
    {

        [Fact]
        public void LogInRefusesAWrongPasswordKeepsTheRightOneAndLogsOut()
        {
            var device = Start();
            LogIn(device, "ana@example.com", "wrong", false);
            Shows(device, "Your email or password is incorrect.");
            Assert.False(User.isLoggedIn);
            device.Type("Password", "harbour1");
            device.Tap("Log in");
            Assert.True(device.PumpUntil(() => User.isLoggedIn));
            device.Pump();
            Assert.Equal(("9001", "Ana"), (User.getUserId(), User.getCurrentProfile().firstName));
            Assert.Equal(("ana@example.com", "harbour1"), new AndroidLoginKeystore(UtilAndroid.GetEncryptionRoutine(Application.Context)).getLoginDetails());
            device.Tap("Account");
            Assert.DoesNotContain("Login", device.Screen());
            device.Tap("Logout");
            Assert.False(User.isLoggedIn);
            Assert.Null(User.getAccount());
            device.Tap("Account");
            Shows(device, "Login");
        }

        [Fact]
        public void TheProductBuildsLoginKeepsTheAccountWithNoProfileToPick()
        {
            var device = Start();
            new ProductLoginHelper((NavigationActivity)device.Top).showLoginDialog();
            device.Pump();
            device.Type("Email", "ben@example.com");
            device.Type("Password", "harbour2");
            device.Tap("Log in");
            Assert.True(device.PumpUntil(() => User.isLoggedIn));
            Assert.Equal("9002", User.getUserId());
            Assert.Null(User.getCurrentProfile());
        }


        [Fact]
        public void PasswordResetNeedsARegisteredEmailAndAFreshCode()
        {
            const string email = "eve+reset@example.com";
            DynamicRegisterApi.getRegisterObservable(new DynamicRegisterModel { firstName = "Eve", lastName = "Hale", email = email, password = "pw1", passwordConfirmation = "pw1" }, "20").Wait();
            var device = Start();
            LogIn(device, email, "", false);
            device.Tap("Forgot password?");
            device.Type("Email", email);
            device.Online = false;
            device.Tap("Send Security Code");
            Shows(device, "Please check your internet connection");
            device.Back();
            device.Online = true;
            device.Type("Email", "nobody@example.com");
            device.Tap("Send Security Code");
            Shows(device, "Sorry, this email isn't registered.");
            device.Tap("OK");
            device.Type("Email", email);
            device.Tap("Send Security Code");
            Shows(device, "Enter Security Code");
            var code = ServerApp.ResetCodes[email].code;
            device.Type("Security code", "x" + code);
            device.Type("New password", "newharbour");
            device.Tap("Reset Password");
            Shows(device, "Security code is expired");
            device.Tap("OK");
            ServerApp.ResetCodes[email] = (code, DateTime.UtcNow.AddSeconds(-1));
            device.Type("Security code", code);
            device.Tap("Reset Password");
            Shows(device, "Security code is expired");
            device.Tap("OK");
            ServerApp.ResetCodes[email] = (code, DateTime.UtcNow.AddMinutes(1));
            device.Tap("Reset Password");
            Shows(device, "Your password has been successfully reset.");
            device.Tap("OK");
            LogIn(device, email, "newharbour");
        }

        [Fact]
        public void RegisterRefusesATakenEmailAndLogsTheNewUserIn()
        {
            var device = Start();
            device.Tap("Account");
            device.Tap("Register Account");
            foreach (var (field, text) in new[] { ("First Name", "Dan"), ("Last Name", "Hale"), ("Email", "ana@example.com"), ("Password", "pw1"), ("Confirm Password", "pw1") })
                device.Type(field, text);
            device.Pick("Country", "Australia");
            device.Tap("I accept the terms and conditions");
            device.Tap("Register");
            Shows(device, "The email has already been taken.");
            device.Tap("OK");
            device.Type("Email", "dan@example.com");
            device.Tap("Register");
            Shows(device, "Your account has been created and we've logged you in.");
            device.Tap("OK");
            Assert.True(device.PumpUntil(() => User.isLoggedIn));
            Assert.Equal("Dan", User.getCurrentProfile().firstName);
            Assert.Equal("36", AccountApi.getAccountInfo(User.getUserId()).Wait().attributes.Single(a => a.id == 9).value);
        }

        [Fact]
        public void MyDetailsKeepsAChangedNameAndTheMembershipNumberPassesTheCheck()
        {
            var device = Start();
            LogIn(device, "ana@example.com", "harbour1");
            device.Tap("Account");
            device.Tap("My Details");
            Shows(device, "021 555 0101");
            device.Type("First Name", "Anna");
            device.Tap("Save");
            Shows(device, "Your account details have been updated");
            device.Tap("OK");
            Assert.Throws<ApiException>(() => MembershipApi.CheckMembershipNumber("22", "9001").Wait());
            device.Tap("Update Membership Number");
            device.Type("Enter your membership number.", "HC-1002");
            device.Tap("Update");
            Assert.True(device.PumpUntil(() => MembershipApi.CheckMembershipNumber("22", "9001").Catch(Observable.Return(Unit.Default).Skip(1)).Any().Wait()));

            device = new Device(ServerFixture.DataDir);
            ServerFixture.StartMainScreen(device);
            device.Tap("Account");
            device.Tap("My Details");
            Shows(device, "\"Anna\"");
        }

        [Fact]
        public void MyDetailsWithNoConnectionSaysSoAndHidesItsProgress()
        {
            var device = Start();
            LogIn(device, "ana@example.com", "harbour1");
            device.Online = false;
            device.Tap("Account");
            device.Tap("My Details");
            Shows(device, "Unable to connect to server, please try again later.");
            Assert.DoesNotContain("loading...", device.Screen());
        }

        [Fact]
        public void TheGroceryBuildsRegisterAndMyDetailsKeepPhoneAccountNumberAndCompany()
        {
            var device = Start();
            var nav = (NavigationActivity)device.Top;
            nav.replaceFragment(new GbRegisterFragment(), "register_fragment");
            device.Pump();
            foreach (var (field, text) in new[] { ("First Name", "Eve"), ("Last Name", "Tan"), ("Email", "ana@example.com"), ("Phone", "04 555 0199"),
                ("Account Number", "A-77"), ("Company", "Tan Foods"), ("Password", "pw2"), ("Confirm Password", "pw2") })
                device.Type(field, text);
            device.Tap("I accept the terms and conditions");
            device.Tap("Register");
            Shows(device, "The email has already been taken.");
            device.Tap("OK");
            device.Type("Email", "eve@example.com");
            device.Tap("Register");
            Shows(device, "Your account has been created");
            device.Tap("OK");
            Assert.True(device.PumpUntil(() => User.isLoggedIn));
            device.Pump(1000);
            nav = (NavigationActivity)device.Top;
            nav.replaceFragment(new AccountInfoFragment(), "accountinfo_fragment");
            Shows(device, "Tan Foods");
            device.Type("Company", "Tan Fresh Foods");
            device.Tap("Save");
            Shows(device, "Your account details have been updated");
            Assert.Equal(("Eve", "eve@example.com", "Tan Fresh Foods"), AccountApi.getAccountInfo(User.getUserId()).Select(a => (a.firstName, a.email, a.attributes.Single(x => x.id == 8).value)).Wait());

            // A later run on channel 25, whose screens load no events: a new process holds no token until its start sends the stored login's.
            var loaded = false;
            new ChannelInitializer("25", PreferencesHelperAndroid.getInstance()).OnChannelSelected("token", () => loaded = true);
            Assert.True(device.PumpUntil(() => loaded));
            device.Quit();
            RestClient.setAuthenticationTokenHeader(null);
            device.Launch(typeof(SplashActivity).Assembly);
            Assert.True(device.PumpUntil(() => device.Top is NavigationActivity));
            ((NavigationActivity)device.Top).replaceFragment(new AccountInfoFragment(), "accountinfo_fragment");
            Shows(device, "Tan Fresh Foods");
        }
    }
}
