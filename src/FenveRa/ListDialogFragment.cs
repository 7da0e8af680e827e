/*
 * A dialog that lays out a title over a list view, built on the activity passed in. Subclasses
 * extend InitializeLayout to add to the layout and to set the list's adapter.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace FenveRa
{
    /// <summary>
    /// A dialog with a title over a list; subclasses give the list its adapter in InitializeLayout.
    /// </summary>
    public class ListDialogFragment : DialogFragment
    {
        public const string TAG = "ListDialog";

        protected readonly NavigationActivity navigationActivity;
        protected LinearLayout layout;
        protected ListView listView;

        public ListDialogFragment(NavigationActivity activity)
        {
            navigationActivity = activity;
        }

        public string Title { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            layout = new LinearLayout(navigationActivity);
            // This runs after the layout exists, so an override that calls the base first finds
            // the title and listView in place. Title is read only here, so it must be set before
            // the dialog's view is built.
            InitializeLayout();
            return layout;
        }

        public virtual void InitializeLayout()
        {
            layout.AddView(new TextView(navigationActivity) { Text = Title });
            layout.AddView(listView = new ListView(navigationActivity));
        }
    }
}
