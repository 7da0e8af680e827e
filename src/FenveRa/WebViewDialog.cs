using Android.OS;
using Android.Views;
using Android.Webkit;
using AndroidX.Fragment.App;

namespace FenveRa
{
    /// <summary>
    /// A dialog that shows the page at Url, such as a sign-in page.
    /// </summary>
    public class WebViewDialog : DialogFragment
    {
        public string Url { get; set; }
        public WebView webView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            webView = new WebView(Context);
            webView.LoadUrl(Url);
            return webView;
        }
    }
}
