// Stand-in for Android.Webkit: a WebView that records the URL it loads, fetches pages of this machine, and calls its clients.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
    public class WebView(Context context) : View(context)
    {
        static readonly HttpClient http = new();
        WebViewClient client = new();
        WebChromeClient chromeClient = new();
        int load;

        public string Url { get; private set; }
        public string PageTitle { get; private set; }
        public int ContentHeight { get; private set; }
        public void SetWebViewClient(WebViewClient c) => client = c;
        public void SetWebChromeClient(WebChromeClient c) => chromeClient = c;
        /// <summary>
        /// Always reports the page's own URL here, wherever the touch was, while Android gives the
        /// data of the element hit.
        /// </summary>
        public HitTestResult GetHitTestResult() => new(Url);

        // Only this machine is reachable; a page elsewhere counts as loaded without its content.
        public void LoadUrl(string url)
        {
            Url = url;
            PageTitle = null;
            ContentHeight = 0;
            var id = ++load;
            var local = System.Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsLoopback && uri.Scheme.StartsWith("http");
            Task.Run(async () =>
            {
                int status = 200;
                string html = "";
                if (local)
                    try
                    {
                        using var response = await http.GetAsync(uri);
                        (status, html) = ((int)response.StatusCode, await response.Content.ReadAsStringAsync());
                    }
                    catch (HttpRequestException) { status = 0; }
                Looper.MainLooper.Post(() =>
                {
                    if (id != load) return;
                    PageTitle = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value.Trim();
                    ContentHeight = status == 0 ? 0 : 1;
                    if (status >= 400) client.OnReceivedHttpError(this, new WebResourceRequest(url), new WebResourceResponse(status));
                    // Progress jumps straight to 100 here, where Android reports steps along the
                    // way.
                    chromeClient.OnProgressChanged(this, 100);
                    client.OnPageFinished(this, url);
                });
            });
        }

        // A person follows a link on the page.
        public void FollowLink(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, url)) LoadUrl(url);
        }

        internal override string Describe() => $"web {Url}" + (string.IsNullOrEmpty(PageTitle) ? "" : $" \"{PageTitle}\"");

        public class HitTestResult(string extra) : Java.Lang.Object
        {
            public string Extra => extra;
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Net.Http.SslError error) => handler.Cancel();
        public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public bool Cancelled { get; private set; }
        public void Cancel() => Cancelled = true;
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    class WebResourceRequest(string url) : Java.Lang.Object, IWebResourceRequest
    {
        public Android.Net.Uri Url => Android.Net.Uri.Parse(url);
    }

    public class WebResourceResponse(int statusCode) : Java.Lang.Object
    {
        public int StatusCode => statusCode;
    }

    public static class GeolocationPermissions
    {
        public interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }
}
