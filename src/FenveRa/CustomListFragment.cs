/*
 * A base list screen built in code: a progress bar, an empty-state block with a prompt and an
 * action button, and either a RecyclerView or a ListView below them. Subclasses pick the list kind
 * and the empty button's handler by overriding two hooks, which OnCreateView reads once while
 * building. Only the chosen list field is set, and the other stays null. The empty block and the
 * progress bar start hidden and are shown through the public methods.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace FenveRa
{
    public enum ListFragmentType
    {
        RecyclerView,
        ListView
    }

    /// <summary>
    /// A list page: a recycler view (or a list view) under a progress bar, and in its place a
    /// prompt with an action button while the list is empty.
    /// </summary>
    public class CustomListFragment : BaseFragment
    {
        public const string TAG = "CustomList";

        protected NavigationActivity navigationActivity;
        protected LinearLayout mainLayout;
        protected ProgressBar progressBar;
        protected LinearLayout emptyLayout;
        protected TextView tvEmptyPrompt;
        protected Button btnEmptyAction;
        protected RecyclerView recyclerView;
        protected ListView listView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Null when the host is another activity type; subclasses that use it depend on a
            // NavigationActivity host.
            navigationActivity = Activity as NavigationActivity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mainLayout = new LinearLayout(Context);
            progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone };
            mainLayout.AddView(progressBar);
            emptyLayout = new LinearLayout(Context) { Visibility = ViewStates.Gone };
            tvEmptyPrompt = new TextView(Context);
            btnEmptyAction = new Button(Context);
            // The handler hook is read once here, so a handler returned later never reaches the
            // button.
            btnEmptyAction.Click += EmptyButtonClickHandler();
            emptyLayout.AddView(tvEmptyPrompt);
            emptyLayout.AddView(btnEmptyAction);
            mainLayout.AddView(emptyLayout);
            if (GetListFragmentType() == ListFragmentType.ListView)
            {
                mainLayout.AddView(listView = new ListView(Context));
            }
            else
            {
                mainLayout.AddView(recyclerView = new RecyclerView(Context));
            }
            return mainLayout;
        }

        /// <summary>
        /// Override to get a ListView; the value is read only once, during OnCreateView.
        /// </summary>
        protected virtual ListFragmentType GetListFragmentType()
        {
            return ListFragmentType.RecyclerView;
        }

        protected virtual EventHandler EmptyButtonClickHandler()
        {
            return null;
        }

        /// <summary>
        /// Shows the button again even if it was hidden; the list is left visible beneath the
        /// block.
        /// </summary>
        public virtual void SetupEmptyTable(string emptyPrompt, string buttonText)
        {
            tvEmptyPrompt.Text = emptyPrompt;
            btnEmptyAction.Text = buttonText;
            btnEmptyAction.Visibility = ViewStates.Visible;
            emptyLayout.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Hides only the block; the prompt, the button text and the button's visibility stay as
        /// last set.
        /// </summary>
        public void HideEmptyTable()
        {
            emptyLayout.Visibility = ViewStates.Gone;
        }

        public virtual void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public virtual void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
