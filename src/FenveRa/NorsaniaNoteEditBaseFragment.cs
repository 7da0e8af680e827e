/*
 * Hosts the note editor, both for a new note (no note given) and for an existing one. The header
 * reads "New Note" or "Edit Note", and the subtitle shows the creator only when editing. The
 * bottom Save button is wired to the child editor's save handler, so the save is done by the child
 * fragment.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DecoupledUtilities;
using Utilities;

namespace FenveRa
{
    public class NorsaniaNoteEditBaseFragment : NorsaniaBaseFragment
    {
        public const string TAG = "NorsaniaNoteEditBase";

        private bool isNewNote;
        private string personId, houseId;
        private NorsaniaNoteItem note;

        public static NorsaniaNoteEditBaseFragment NewInstance(string personId, string houseId, NorsaniaNoteItem note = null)
        {
            return new NorsaniaNoteEditBaseFragment { personId = personId, houseId = houseId, note = note };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing note means creating. InitResources relies on this flag, so it needs
            // OnCreate to have run first.
            isNewNote = note == null;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaNoteEdit;
        }

        protected override Fragment GetChildFragment()
        {
            NorsaniaNoteEditFragment frag = NorsaniaNoteEditFragment.NewInstance(personId, houseId, note);
            // Subscribes the editor's save handler on the bottom button. bottomButton must already
            // exist when GetChildFragment is called.
            bottomButton.Click += frag.SaveNoteHandler();
            return frag;
        }

        protected override void InitResources()
        {
            base.InitResources();
            if (isNewNote)
            {
                headerTitle.Text = "New Note";
                headerSubTitle.Visibility = ViewStates.Gone;
            }
            else
            {
                headerTitle.Text = "Edit Note";
                headerSubTitle.Visibility = ViewStates.Visible;
                headerSubTitle.Text = note.createdBy.name;
            }
            headerImage.SetImageResource(Resource.Drawable.norsania_xmedium_notes);
            bottomButton.Text = "Save";
            // Save is hidden only for an existing note whose edit permission is exactly "N". New
            // notes, and any other value such as "Y", keep it visible.
            bottomButton.Visibility = note != null && note.permissions.edit == "N" ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
