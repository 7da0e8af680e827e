/*
 * Tests notes from the More page using ServerFixture's Start, LogIn and Shows helpers, which are
 * imported statically. Open taps through More and Notes to a menu item, and Write fills in the
 * title and body, then saves. A guest can read published notes, but editing, My Notes and New Note
 * each end in a message asking for a login. A logged-in user's notes are still listed after a
 * second Start that resumes the login.
 */
using Android;
using DecoupledUtilities;
using Utilities;

using static FenveRa.Tests.ServerFixture;

namespace FenveRa.Tests
{
    // Notes jobs 67-68 from the More page's Notes menu: published notes, my notes written, edited and deleted.
    [Collection(ServerFixture.Name)]
    public class NotesTests
    {
        static void Open(Device device, string item)
        {
            device.Tap("More");
            device.Tap("Notes");
            device.Tap(item);
        }

        static void Write(Device device, string title, string text)
        {
            device.Type("Title", title);
            device.Type("Note", text);
            device.Tap("Save");
        }

        [Fact]
        public void PublishedNotesShowWithoutLoginAndWritingOrMyNotesAskForIt()
        {
            var device = Start();
            Open(device, "Published Notes");
            Shows(device, "Advent reading plan");
            Assert.Matches("(?s)Sermon: Harbour of Hope.*Three points from Psalm 107: the storm.*Advent reading plan", device.Screen());
            Assert.DoesNotContain("Youth camp", device.Screen());
            // The published list offers no Delete.
            Assert.DoesNotContain("Delete", device.Screen());
            device.Tap("Advent reading plan");
            // Saving a published note shows a message about where the edited copy appears, then
            // Close dismisses it.
            device.Tap("Save");
            Shows(device, "your edited note will appear under 'My Notes'");
            device.Tap("Close");
            Open(device, "My Notes");
            // For a guest, My Notes shows the login message and not the Get Started button.
            Shows(device, TextConstants.MESSAGE_ASK_FOR_LOGIN_MY_NOTE);
            Assert.DoesNotContain("Get Started", device.Screen());
            device.Tap("Close");
            // The new-note item is found by its shared text constant.
            Open(device, TextConstants.NEW_NOTE);
            Write(device, "Lost", "not saved");
            Shows(device, TextConstants.MESSAGE_ASK_FOR_LOGIN_CREATE_NOTE);
        }

        [Fact]
        public void MyNotesAreWrittenEditedDeletedAndStayAfterARestart()
        {
            var device = Start();
            LogIn(device, "cal@example.com", "harbour3");
            Open(device, "My Notes");
            Shows(device, "You don't have any notes yet.");
            device.Tap("Get Started");
            Write(device, "Zeal", "First note");
            Shows(device, "Zeal");
            Open(device, "Published Notes");
            Shows(device, "Advent reading plan");
            device.Tap("Advent reading plan");
            // Saving an edited published note keeps it as the user's own and returns to the
            // published list.
            Write(device, "Advent plan, mine", "Luke daily");
            Shows(device, "Sermon: Harbour of Hope");
            Open(device, "My Notes");
            Shows(device, "Advent plan, mine");
            device.Tap("Zeal");
            Assert.Contains(TextConstants.EDIT_NOTE, device.Screen());
            Write(device, "Zeal, edited", "Second thoughts");
            Shows(device, "Zeal, edited");
            // Two Delete taps are needed before the note leaves the list, and it stays gone after
            // the restart below.
            device.Tap("Delete");
            device.Tap("Delete");
            Assert.True(device.PumpUntil(() => !device.Screen().Contains("Advent plan, mine")), device.Screen());

            // Starting with loggedIn resumes the saved login, and the edited note written above
            // must still be listed.
            device = Start(loggedIn: true);
            Assert.True(User.isLoggedIn);
            Open(device, "My Notes");
            Shows(device, "Second thoughts");
            Assert.DoesNotContain("Advent plan, mine", device.Screen());
            Open(device, "Published Notes");
            Shows(device, "Advent reading plan");
        }
    }
}
