/*
 * Base for content pages. It builds a scroll view holding one vertical column whose first child is
 * a hidden progress bar. It gives subclasses helpers that append text, buttons and Picasso-loaded
 * images to that column or to a nested layout. It also implements the view calls the presenters
 * share: progress, go-online and go-offline dialogs, login prompts and the watchlist success
 * message, each forwarded to an activity helper. Subclasses call base.OnCreateView first, because
 * page and the progress bar are only set there.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// A content page: one scrolling column under a progress bar, with the dialogs the media presenters ask for.
    /// </summary>
    public abstract class MediaPageFragment : BaseFragment
    {
        /// <summary>
        /// Null when the host activity is not a NavigationActivity, because of the as cast.
        /// </summary>
        protected NavigationActivity navigationActivity;
        protected LinearLayout page;
        ProgressBar progressBar;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            navigationActivity = Activity as NavigationActivity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var scroll = new ScrollView(Context);
            scroll.AddView(page = new LinearLayout(Context));
            page.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            return scroll;
        }

        /// <summary>
        /// Returns the view typed as T, so a caller can add a view and keep it in a field in one
        /// expression. A null parent means the page column.
        /// </summary>
        protected T Add<T>(T view, ViewGroup parent = null) where T : View
        {
            (parent ?? page).AddView(view);
            return view;
        }

        protected TextView AddText(ViewGroup parent = null) => Add(new TextView(Context), parent);

        protected Button AddButton(string text, ViewGroup parent = null) => Add(new Button(Context) { Text = text }, parent);

        protected ImageView AddImage(FilePath path = null, ViewGroup parent = null)
        {
            var image = Add(new ImageView(Context), parent);
            // The image view is added to the layout at once, and Picasso fills it when the load
            // finishes.
            Picasso.With(Context).Load(path).Into(image);
            return image;
        }

        protected void ShowImage(ImageView image, FilePath path)
        {
            Picasso.With(Context).Load(path).Into(image);
        }

        protected static void ShowInsights(TextView view, InsightData insights)
        {
            // For example, language 2, violence 1, sexual themes 0 and adult themes 3 give
            // "Language 2 | Violence 1 | Sexual themes 0 | Adult themes 3".
            view.Text = $"Language {insights.language} | Violence {insights.violence} | Sexual themes {insights.sexualThemes} | Adult themes {insights.adultThemes}";
        }

        protected static void Hide(View view)
        {
            view.Visibility = ViewStates.Gone;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }

        public void ShowGoOnlineDialog(string title, string message)
        {
            UtilAndroid.ShowGoOnlineDialog(Activity, title, message);
        }

        public void ShowGoOfflineDialog(string title, string message)
        {
            UtilAndroid.ShowGoOfflineDialog(Activity, title, message);
        }

        public void showLoginDialog()
        {
            showDefaultDialog(Constants.ASK_FOR_LOGIN_TITLE, Constants.ASK_FOR_LOGIN_PLAYER_MSG);
        }

        public void showLoginForDownloadDialog()
        {
            // Downloads use the same login prompt as playback.
            showLoginDialog();
        }

        public void showAddWatchlistSuccessDialog(string name)
        {
            new WatchlistHelper(navigationActivity, name).addToWatchlistSuccess();
        }
    }
}
