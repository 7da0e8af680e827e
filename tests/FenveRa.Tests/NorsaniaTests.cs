/*
 * Exercises the Norsania directory, notes and roster screens opened from the More page. Start logs
 * any Norsania user out first, so each test begins signed out, and then optionally signs in with
 * the working credentials. SignIn waits for the search field after the correct password and for a
 * dialog after any other, so callers can read the error text from the returned screen. Wait pumps
 * until the text appears and returns the screen, failing with the screen dump otherwise. The token
 * test edits the stored account directly to drive the refresh and re-login paths.
 */
using System;
using Android;
using Android.Webkit;
using Utilities;

namespace FenveRa.Tests
{
    // Norsania from the More page of channel 20 against the server's directory (jobs 59-66).
    [Collection(ServerFixture.Name)]
    public class NorsaniaTests
    {
        /// <summary>
        /// Notes created during the run are dated today, in the same day-month-year format the
        /// notes list shows.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("dd MMMM yyyy");

        static Device Start(string button, bool signIn = true)
        {
            var device = new Device(ServerFixture.DataDir);
            ServerFixture.StartMainScreen(device);
            // Logging out before the button is tapped makes the sign-in form appear whatever
            // earlier tests left behind.
            NorsaniaUser.LogOut();
            device.Tap("More");
            device.Tap(button);
            if (signIn)
                SignIn(device, "pastor", "shepherd");
            return device;
        }

        static string Wait(Device device, string text)
        {
            Assert.True(device.PumpUntil(() => device.Screen().Contains(text)), device.Screen());
            return device.Screen();
        }

        static string SignIn(Device device, string user, string password)
        {
            device.Type("Username", user);
            device.Type("Password", password);
            device.Tap("Sign in");
            // Only the correct password leads on to the search screen; every other password is
            // expected to end in a dialog.
            return Wait(device, password == "shepherd" ? "Search by name" : "-- dialog");
        }

        static string Search(Device device, string name, string expect)
        {
            device.Type("Search by name", name);
            device.Tap("Search");
            return Wait(device, expect);
        }

        [Fact]
        public void SignInRefusesWrongPasswordsThenLocksThenSearchFindsPeople()
        {
            var device = Start("Directory", false);
            Assert.Contains("Your username or password is incorrect", SignIn(device, "pastor", "wrong"));
            // Six more failed attempts for another username, each dismissed with Back, bring the
            // lockout message, yet the correct account still signs in afterwards.
            for (int i = 0; i < 6; i++)
            {
                device.Back();
                SignIn(device, "elder", "guess");
            }
            Assert.Contains("You have tried too many times", device.Screen());
            device.Back();
            SignIn(device, "pastor", "shepherd");
            // The leading space is ignored, and the surname match returns both members of that
            // family and no one else.
            var screen = Search(device, " baker", "Ann Baker");
            Assert.Contains("Tom Baker", screen);
            Assert.DoesNotContain("Sam Green", screen);
            Assert.DoesNotContain("Tom Baker", Search(device, "green", "Sam Green"));
            Assert.DoesNotContain("Sam Green", Search(device, "zzz", "No one matches"));
        }

        [Fact]
        public void AfterSigningInTheMenuLeadsToTheRosterPageAndBackToTheSearch()
        {
            var device = Start("Directory");
            device.Tap("More");
            device.Tap("Rosters");
            // The roster opens as a web page. Find<WebView> can be null until the page exists,
            // hence the null-conditional check inside the wait.
            Assert.True(device.PumpUntil(() => device.Find<WebView>()?.PageTitle == "Rosters of Tom Baker: 3 dates"), device.Screen());
            device.Tap("More");
            device.Tap("Directory");
            Search(device, "green", "Sam Green");
        }

        [Fact]
        public void PersonDetailHouseholdWorkQueueAndNoteRights()
        {
            var device = Start("Directory");
            Search(device, "green", "Sam Green");
            device.Tap("Sam Green");
            // A person this account may not annotate shows no Notes entry, but can still be added
            // to a workflow.
            Assert.DoesNotContain("Notes", Wait(device, "Add to Workflow"));
            device.Back();
            Search(device, "tom", "Tom Baker");
            device.Tap("Tom Baker");
            Assert.Matches("(?s)Mr Tom Baker.*Hill Church.*Home: 0200 111.*Mobile: 0700 111.*tom@baker.test.*1 Hill Road, Town.*Baker Family.*Notes.*Add to Workflow", Wait(device, "Hill Church"));
            device.Tap("Add to Workflow");
            Wait(device, "New visitors");
            device.Tap("Follow up");
            Wait(device, "Tom was added to Follow up");
            device.Back();
            device.Back();
            device.Tap("Baker Family");
            Wait(device, "Ann Baker");
            // While offline, tapping a person shows a notice dialog instead of the detail. After
            // Close and going back online, the detail loads.
            device.Online = false;
            device.Tap("Ann Baker");
            Wait(device, "powered by a third party");
            device.Tap("Close");
            device.Online = true;
            device.Tap("Ann Baker");
            Wait(device, "1 Hill Road");
            device.Tap("Notes");
            // This person's notes list is empty and offers no New Note, so the right to create
            // notes depends on the person.
            Assert.DoesNotContain("New Note", Wait(device, "This person does not have any notes"));
        }

        [Fact]
        public void NotesAreListedCreatedEditedAndDeletedAsTheirRightsAllow()
        {
            var device = Start("Directory");
            Search(device, "tom", "Tom Baker");
            device.Tap("Tom Baker");
            Wait(device, "Hill Church");
            device.Tap("Notes");
            Wait(device, "02 November 2026");
            device.Tap("02 November 2026");
            // An existing note the account may not change opens read-only, with neither Save nor
            // Delete.
            var screen = Wait(device, "Visited");
            Assert.DoesNotContain("Save", screen);
            Assert.DoesNotContain("Delete", screen);
            device.Back();
            device.Tap("New Note");
            Wait(device, "Visible to");
            device.Pick("For", "Person");
            device.Pick("Visible to", "anyone");
            device.Type("Note", "Called in");
            device.Tap("Save");
            // The fixed pump gives the save time to finish before the list is searched for today's
            // date.
            device.Pump(1000);
            Wait(device, Today);
            device.Tap(Today);
            Wait(device, "Called in");
            device.Type("Called in", "Called twice");
            device.Tap("Save");
            device.Pump(1000);
            Wait(device, Today);
            device.Tap(Today);
            Wait(device, "Called twice");
            device.Tap("Delete");
            // Deleting removes only the new note; the older note stays listed.
            Assert.True(device.PumpUntil(() => !device.Screen().Contains(Today) && device.Screen().Contains("02 November")), device.Screen());
        }

        [Fact]
        public void ExpiredTokenIsRefreshedAndARefusedRefreshAsksToSignInAgain()
        {
            var device = Start("Directory");
            // The store reads and writes the same account the sign-in saved, which lets the test
            // overwrite its tokens.
            var store = new NorsaniaAccountStoreAndroid(null);
            Search(device, "tom", "Tom Baker");
            // A token the server no longer knows (as after its restart): the failed search says so and stops loading.
            var stale = store.GetAccount();
            stale.Properties["access_token"] = "stale";
            store.saveAccount(stale);
            Assert.DoesNotContain("loading", Search(device, "ann", "currently not available"));
            device.Tap("OK");
            var token = store.GetAccount().Properties["access_token"];
            // Backdating the expiry makes the next search refresh the token, so the stored access
            // token changes.
            PreferencesHelperAndroid.getInstance().saveAccessTokenExpiration(DateTime.Now.AddMinutes(-1));
            Search(device, "ann", "Ann Baker");
            Assert.NotEqual(token, store.GetAccount().Properties["access_token"]);
            var account = store.GetAccount();
            // A refresh token the server rejects ends the session: the expiry dialog leads back to
            // sign-in and the user no longer counts as logged in.
            account.Properties["refresh_token"] = "stale";
            store.saveAccount(account);
            PreferencesHelperAndroid.getInstance().saveAccessTokenExpiration(DateTime.Now.AddMinutes(-1));
            Search(device, "sam", "Login Expired");
            device.Tap("OK");
            Wait(device, "Sign in to Norsania");
            Assert.False(NorsaniaUser.isLoggedIn());
        }

        [Fact]
        public void RosterRefusesAWrongPinAndOpensWithTheRightOne()
        {
            var device = Start("Rosters", false);
            // Tapping No at the first prompt leads to PIN entry instead of sign-in.
            device.Tap("No");
            Wait(device, "5 digit PIN");
            device.Type("5 digit PIN", "11111");
            device.Tap("OK");
            // A wrong PIN shows a dialog and returns to the menu, so Rosters has to be tapped
            // again.
            Wait(device, "The PIN you entered was not found.");
            device.Tap("OK");
            device.Tap("Rosters");
            device.Tap("No");
            Wait(device, "5 digit PIN");
            device.Type("5 digit PIN", "12345");
            device.Tap("OK");
            Assert.True(device.PumpUntil(() => device.Find<WebView>()?.PageTitle == "Calendar of Kate Hill: 2 dates"), device.Screen());
            // The correct PIN loads that user's calendar and stores the roster url in preferences.
            Assert.Contains("/norsania/calendar?u=502&primary=", device.Find<WebView>().Url);
            Assert.EndsWith("/norsania/roster?u=502", PreferencesHelperAndroid.getInstance().getRosterUrl());
        }
    }
}
