/*
 * Base for pages that have a fixed header and a bottom button around a child page. Subclasses fill
 * the header and button in InitResources, which runs before the child from GetChildFragment is
 * placed in the middle container through the child fragment manager.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace FenveRa
{
    /// <summary>
    /// A Norsania page: a header (image, title, subtitle) over the child page from
    /// GetChildFragment, and a button at the bottom.
    /// </summary>
    public abstract class NorsaniaBaseFragment : BaseFragment
    {
        /// <summary>
        /// Generated per instance, so two such pages on screen get different container ids.
        /// </summary>
        readonly int childContainerId = View.GenerateViewId();
        protected ImageView headerImage;
        protected TextView headerTitle;
        protected TextView headerSubTitle;
        protected Button bottomButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(headerImage = new ImageView(Context));
            layout.AddView(headerTitle = new TextView(Context));
            layout.AddView(headerSubTitle = new TextView(Context));
            // A height of 0 with weight 1 gives the child container the space left by the header
            // and the button.
            layout.AddView(new FrameLayout(Context) { Id = childContainerId }, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1f));
            layout.AddView(bottomButton = new Button(Context));
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            InitResources();
            // Not added to any back stack; each run of OnActivityCreated swaps in a fresh child.
            ChildFragmentManager.BeginTransaction().Replace(childContainerId, GetChildFragment(), null).Commit();
        }

        protected virtual void InitResources()
        {
        }

        protected abstract Fragment GetChildFragment();
    }
}
