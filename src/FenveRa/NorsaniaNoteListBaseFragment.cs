/*
 * Hosts one person's note list. The header shows the first and last name. The child list gets the
 * person id and the house id from the person's address, which is null when there is no address.
 * The bottom button runs the list's create handler and appears only when creating notes is
 * permitted.
 */
using System.Reactive.Concurrency;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;


using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DecoupledUtilities;
using Utilities;


namespace FenveRa
{
    public class NorsaniaNoteListBaseFragment : NorsaniaBaseFragment
    {
        public const string TAG = "NorsaniaNoteListHome";

        private NorsaniaPersonItem personItem;

        public static NorsaniaNoteListBaseFragment NewInstance(NorsaniaPersonItem personItem)
        {
            return new NorsaniaNoteListBaseFragment { personItem = personItem };
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaNoteList;
        }

        protected override Fragment GetChildFragment()
        {
            NorsaniaNoteListFragment frag = NorsaniaNoteListFragment.NewInstance(personItem.id, personItem.address?.houseId);
            // Each call adds another click handler to the bottom button, which starts a new note
            // through the list fragment.
            bottomButton.Click += frag.CreateNoteHandler();
            return frag;
        }

        protected override void InitResources()
        {
            base.InitResources();
            // A null first or last name concatenates as empty, leaving a lone space beside the
            // other name.
            headerTitle.Text = personItem.firstname + " " + personItem.lastname;
            headerSubTitle.Visibility = ViewStates.Gone;
            headerImage.SetImageResource(Resource.Drawable.norsania_xmedium_notes);
            // Missing notes, a missing create value, or a false result all compare unequal to
            // true, so each of these hides the button.
            if (personItem.notes?.create?.ToBool() == true)
            {
                bottomButton.Visibility = ViewStates.Visible;
                bottomButton.Text = "New Note";
            }
            else
            {
                bottomButton.Visibility = ViewStates.Gone;
            }
        }
    }
}
