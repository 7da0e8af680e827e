/*
 * Puts a search box and a button above the shared list of CustomListFragment and lists the people
 * whose names match. The button sends the typed text to the presenter, which is made in
 * OnActivityCreated. The presenter answers through the show methods: loading progress, a list of
 * names, or the empty message.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Utilities;

namespace FenveRa
{
    public class NorsaniaSearchFragment : CustomListFragment, NorsaniaSearchPresenter.IView
    {
        NorsaniaSearchPresenter presenter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = base.OnCreateView(inflater, container, savedInstanceState);
            var query = new EditText(Context) { Hint = "Search by name" };
            var search = new Button(Context) { Text = "Search" };
            // presenter is read when the button is clicked, so clicks work only after
            // OnActivityCreated has run.
            search.Click += (s, e) => presenter.searchForPerson(query.Text);
            // Indexes 0 and 1 put the query box and the button above the views the base layout
            // already placed in mainLayout.
            mainLayout.AddView(query, 0);
            mainLayout.AddView(search, 1);
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter = new NorsaniaSearchPresenter(this, new NorsaniaAccountStoreAndroid(Activity), PreferencesHelperAndroid.getInstance());
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.NorsaniaDirectorySearch;
        }

        public void showSearchLoading()
        {
            showProgress();
        }

        public void hideSearchLoading()
        {
            hideProgress();
        }

        public void showSearchResults(NorsaniaPersonList results)
        {
            HideEmptyTable();
            // Each person becomes an id and "first last"; a null part joins as empty text, so a
            // null last name gives "Ana ".
            var people = results.people.ConvertAll(p => new NorsaniaNameId { id = p.id, name = p.firstname + " " + p.lastname });
            // A new adapter and layout manager are set on every result, replacing the list shown
            // before.
            recyclerView.SetAdapter(new NorsaniaMemberAdapter(navigationActivity, people));
            recyclerView.SetLayoutManager(new LinearLayoutManager(navigationActivity));
        }

        public void showEmptySearchResults()
        {
            // Clearing the adapter takes earlier results off the screen before the empty message
            // shows.
            recyclerView.SetAdapter(null);
            SetupEmptyTable("No one matches your search.", "");
            btnEmptyAction.Visibility = ViewStates.Gone;
        }

        public void showLoginMessage()
        {
            NorsaniaAuthFragment.ShowLoginMessage(Activity);
        }
    }
}
