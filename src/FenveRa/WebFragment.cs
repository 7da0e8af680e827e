/*
 * Shows one web page in a WebView, with a progress bar on top, for links such as PDFs, blogs,
 * social pages, live streams and forms. The link type, URL and whether it came from a notification
 * are stored in the fragment's arguments by newInstance. Those arguments are then read by the view
 * setup and by the analytics screen name. CustomWebViewClient gets the notification flag, and
 * CustomWebChromeClient gets the web view and progress bar.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// A web page inside the app: the PDF, blog, social, live stream or form link it is given.
    /// </summary>
    public class WebFragment : BaseFragment
    {
        /// <summary>
        /// Bundle keys, shared by newInstance, which writes them, and by the methods that read
        /// them.
        /// </summary>
        const string TYPE = "web_type", URL = "web_url", FROM_NOTIFICATION = "linked_from_notification";

        public static WebFragment newInstance(WebFragmentType type, string url, bool linkedFromNotification)
        {
            var args = new Bundle();
            // The enum is stored as an int, and getScreenName casts it back.
            args.PutInt(TYPE, (int)type);
            args.PutString(URL, url);
            args.PutBoolean(FROM_NOTIFICATION, linkedFromNotification);
            // The values go into Arguments rather than fields, so they are still there when the
            // system recreates the fragment.
            return new WebFragment { Arguments = args };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new FrameLayout(Context);
            var webView = new WebView(Context);
            // Starts hidden; CustomWebChromeClient receives it and controls it.
            var progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone };
            webView.SetWebViewClient(new CustomWebViewClient(Activity, Arguments.GetBoolean(FROM_NOTIFICATION)));
            webView.SetWebChromeClient(new CustomWebChromeClient(Activity, webView, progressBar));
            // The progress bar is added after the WebView, so the FrameLayout draws it on top.
            layout.AddView(webView);
            layout.AddView(progressBar);
            // Loading starts only after both clients are set, so the first page already passes
            // through them.
            webView.LoadUrl(Arguments.GetString(URL));
            return layout;
        }

        public override GaConst.ScreenName getScreenName()
        {
            // Each link type has its own analytics screen name. Any type not listed, such as a
            // plain web page, is reported as WebPage.
            switch ((WebFragmentType)Arguments.GetInt(TYPE))
            {
                case WebFragmentType.Pdf: return GaConst.ScreenName.Pdf;
                case WebFragmentType.Blog: return GaConst.ScreenName.Blog;
                case WebFragmentType.Social: return GaConst.ScreenName.Social;
                case WebFragmentType.Bible: return GaConst.ScreenName.Bible;
                case WebFragmentType.Register: return GaConst.ScreenName.CustomRegister;
                case WebFragmentType.ForgotPw: return GaConst.ScreenName.CustomPasswordReset;
                case WebFragmentType.NorsaniaTools: return GaConst.ScreenName.NorsaniaFormEmbed;
                case WebFragmentType.LiveStream: return GaConst.ScreenName.LiveStream;
                default: return GaConst.ScreenName.WebPage;
            }
        }
    }
}
