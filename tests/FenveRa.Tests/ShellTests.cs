/*
 * Checks the main screen's fragment back stack, the list page's progress and empty-state views,
 * and the shared dialog classes. Each test drives these directly on a NavigationActivity that
 * Start opens on a new Device.
 */
using System;
using Android;
using Android.App;
using FenveRa;
using Utilities;

namespace FenveRa.Tests
{
    // The app's shell on the device: the main screen's page stack, list pages and dialogs.
    [Collection(ServerFixture.Name)]
    public class ShellTests
    {
        static (Device, NavigationActivity) Start()
        {
            var device = new Device(ServerFixture.DataDir);
            return (device, ServerFixture.StartMainScreen(device));
        }

        [Fact]
        public void PagesStackAndBackPopsThem()
        {
            var (device, nav) = Start();
            nav.replaceFragment(NoteListFragment.NewInstance(NoteType.Published), "first");
            device.Pump();
            // Both replace methods push an entry; the start page tiletwobythree_fragment sits
            // under them as the root, so the stack holds only two.
            nav.ReplaceFragment(NoteListFragment.NewInstance(NoteType.Published), "second", SwitchPageAnimationType.FromBottom);
            device.Pump();
            Assert.Equal("second", nav.currentFragmentTag);
            Assert.Equal(2, nav.SupportFragmentManager.BackStackEntryCount);
            device.Back();
            Assert.Equal("first", nav.currentFragmentTag);
            device.Back();
            Assert.Equal("tiletwobythree_fragment", nav.currentFragmentTag);
            // Back on the root page finishes the activity, leaving no top activity.
            device.Back();
            Assert.Null(device.Top);
        }

        [Fact]
        public void ListPageShowsProgressAndEmptyState()
        {
            // Settings are reset first so the list does not open with a login left by another
            // test.
            UtilAndroid.resetUserSettings(true);
            var (device, nav) = Start();
            var rows = NoteListFragment.NewInstance(NoteType.MyNote);
            nav.replaceFragment(rows, "rows");
            device.Pump();
            // A Close tap dismisses what the page shows on opening, so the following progress
            // checks start from a clear screen.
            device.Tap("Close");
            Assert.DoesNotContain("loading", device.Screen());
            rows.showProgress();
            Assert.Contains("loading...", device.Screen());
            rows.hideProgress();
            // After hideProgress, setting up an empty state must not bring the loading text back.
            rows.SetupEmptyTable("No notes yet", "Add a note");
            Assert.DoesNotContain("loading", device.Screen());
            rows.HideEmptyTable();
            Assert.DoesNotContain("No notes yet", device.Screen());
            rows.SetupEmptyTable("No notes yet", "Add a note");
            // The empty state's button opens the note editor.
            device.Tap("Add a note");
            Assert.Equal("note_edit_fragment", nav.currentFragmentTag);
        }

        [Fact]
        public void DialogButtonsCloseThemAndAnswer()
        {
            var (device, nav) = Start();
            string answer = null;
            UtilAndroid.ShowSupportDialog(nav, new BaseCustomDialogFragment { Title = "Default Location", FirstBtnText = "No", SecondBtnText = "Yes", SecondBtnListener = () => answer = "yes" }, false);
            device.Pump();
            Assert.Contains("Default Location", device.Screen());
            // Tapping Yes must run SecondBtnListener and dismiss the dialog.
            device.Tap("Yes");
            Assert.Equal("yes", answer);
            Assert.DoesNotContain("Default Location", device.Screen());

            var input = new TextInputDialog("Access your Roster", "Please enter your PIN.", "Cancel") { SecondBtnText = "OK" };
            // The click action receives the input field, so answer holds the text typed into it.
            input.setClickAction(field => answer = field.Text);
            input.Show(nav.SupportFragmentManager, "input");
            device.Pump();
            device.Type("Access your Roster", "12345");
            device.Tap("OK");
            Assert.Equal("12345", answer);

            DateTime picked = default;
            // The picker shows its initial date as the field's label, so typing into the field
            // labelled with that date replaces it.
            new DatePickerFragment(d => picked = d, new DateTime(1990, 5, 1)).Show(nav.SupportFragmentManager, "date");
            device.Pump();
            device.Type("1990/05/01", "2001/02/03");
            device.Tap("OK");
            Assert.Equal(new DateTime(2001, 2, 3), picked);
            // The picker is gone after OK.
            Assert.DoesNotContain("2001", device.Screen());
        }
    }
}
