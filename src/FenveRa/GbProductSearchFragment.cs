/*
 * Takes a word from a text field and hands it, with the current channel, to
 * GbProductSearchPresenter. The presenter drives the progress bar and answers with showResults or
 * showEmptyResultsMessage. Each result row's click listener passes its product back to the
 * presenter, which opens the product's options through goToProductSelectScreen.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// Finds products by a word; a result opens the product's options.
    /// </summary>
    public class GbProductSearchFragment : BaseFragment, GbProductSearchPresenter.IView
    {
        GbProductSearchPresenter presenter;
        EditText etQuery;
        ProgressBar progressBar;
        TextView tvMessage;
        LinearLayout results;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new GbProductSearchPresenter(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(etQuery = new EditText(Context) { Hint = "Search products" });
            var btnSearch = new Button(Context) { Text = "Search" };
            // The query text is read when the button is pressed.
            btnSearch.Click += (s, e) => presenter.search(etQuery.Text, User.GetCurrentChannelId());
            layout.AddView(btnSearch);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(tvMessage = new TextView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(results = new LinearLayout(Context));
            return layout;
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.ProductSearch;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }

        public void showResults(GbProductSearchResult result)
        {
            tvMessage.Visibility = ViewStates.Gone;
            // Old rows are removed first, so only the new results show.
            results.RemoveAllViews();
            foreach (var product in result.products)
            {
                // A row reads as name and category, for example "Milk (Dairy)".
                var row = new TextView(Context) { Text = product.productName + " (" + product.categoryName + ")" };
                row.SetOnClickListener(new GbProductSearchClickListener(presenter, product));
                results.AddView(row);
            }
        }

        public void showEmptyResultsMessage(string message)
        {
            // The message stands alone, with no rows left from an earlier search.
            results.RemoveAllViews();
            tvMessage.Text = message;
            tvMessage.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Opens the select page in keyword-search mode with the product id as a string; that id
        /// makes the select page start from this product.
        /// </summary>
        public void goToProductSelectScreen(GbProduct product)
        {
            ((NavigationActivity)Activity).replaceFragment(GbProductSelectFragment.NewInstance(GbProductSelectPresenter.SelectMode.FromKeywordSearch, product.productId.ToString()), "gb_product_select");
        }
    }
}
