/*
 * Base for screens that show a web page whose URL a subclass must look up. The view is built
 * first, then TryFetchUrl runs once the activity exists. The subclass answers with LoadUrl for the
 * in-app web view or LoadExternalUrl for the browser. The progress bar is shown when a load starts
 * and hidden by the page client when the page finishes.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// A web page whose URL is fetched first: TryFetchUrl finds it and calls LoadUrl, or
    /// LoadExternalUrl for a page that opens in the browser.
    /// </summary>
    public abstract class DynamicUrlFragment : BaseFragment
    {
        protected WebView webView;
        protected ProgressBar progressBar;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new FrameLayout(Context);
            webView = new WebView(Context);
            webView.SetWebViewClient(new PageClient(this));
            layout.AddView(webView);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Called here rather than in OnCreateView so that the web view and progress bar
            // already exist; the argument is null if the host is not a NavigationActivity.
            TryFetchUrl(Activity as NavigationActivity);
        }

        public abstract void TryFetchUrl(NavigationActivity activity);

        public virtual void LoadUrl(string url)
        {
            // Shown before loading; PageClient hides it when the page finishes.
            showProgress();
            webView.LoadUrl(url);
        }

        public void LoadExternalUrl(string url)
        {
            UtilAndroid.OpenUrlInBrowser(Activity, url);
        }

        public virtual void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public virtual void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Keeps the fragment so that page-finished events reach its hideProgress, which subclasses
        /// may override.
        /// </summary>
        class PageClient : WebViewClient
        {
            readonly DynamicUrlFragment fragment;

            public PageClient(DynamicUrlFragment fragment)
            {
                this.fragment = fragment;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                fragment.hideProgress();
            }
        }
    }
}
