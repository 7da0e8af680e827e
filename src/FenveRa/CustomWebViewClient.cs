/*
 * Decides how a WebView handles links: mail, Facebook profile or group, and tel links go to other
 * apps, and intent links with a fallback URL load that URL in place. All other links load
 * normally. It also cancels every SSL error, reloads a page once if it finishes with no content
 * height, and, for pages opened from a notification, shows one error dialog on the first HTTP
 * error. The reloadedUrl and dialogShown fields keep this state across callbacks for the life of
 * the client.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Webkit;
using FenveRa;
using System;
using System.Linq;
using Exception = System.Exception;
using Uri = Android.Net.Uri;

namespace FenveRa
{
    class CustomWebViewClient : WebViewClient
    {
        Android.App.Activity activity;
        /// <summary>
        /// Only when true are HTTP errors reported to the user.
        /// </summary>
        bool linkedFromNotification;
        /// <summary>
        /// Set after the first dialog and never reset, so a client shows at most one dialog.
        /// </summary>
        bool dialogShown = false;
        /// <summary>
        /// Last URL reloaded for an empty page; a different URL can be reloaded once again.
        /// </summary>
        string reloadedUrl;

        public CustomWebViewClient(Android.App.Activity activity, bool linkedFromNotification)
        {
            this.activity = activity;
            this.linkedFromNotification = linkedFromNotification;
        }

        [Obsolete]
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (url.Contains("mailto:"))
            {
                var intent = new Intent(Intent.ActionView);
                intent.SetData(Uri.Parse(url));
                // Without a mail app the link is consumed and the page stays.
                try
                {
                    activity.StartActivity(intent);
                }
                catch (ActivityNotFoundException)
                {
                }
                return true;
            }
            else if (url.StartsWith("fb://profile") || url.StartsWith("fb://group"))
            {
                try
                {
                    UtilAndroid.OpenUrlInBrowser(activity, url);
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
 
            if (url.StartsWith("tel"))
            {
                try
                {
                    Intent intent = new Intent(Intent.ActionDial);
                    // Substring(3) drops the leading "tel", so "tel:123" passes ":123". Without a
                    // dialer the exception is caught and the method falls through to false.
                    Uri uri = UtilUri.GenerateCallingUri(url.Substring(3));
                    intent.SetData(uri);
                    activity.StartActivity(intent);
                    return true;
                }
                catch (ActivityNotFoundException error)
                {
                } 
            }
            if (url.Contains("intent://"))
            {
                // Only an intent carrying browser_fallback_url is redirected inside the web view;
                // otherwise (a malformed one too) the WebView loads the URL itself.
                Intent intentwithURI = null;
                try
                {
                    intentwithURI = Intent.ParseUri(url, IntentUriType.Scheme);
                }
                catch (Java.Net.URISyntaxException)
                {
                }
                if (intentwithURI != null)
                {
                    string fallback_url = intentwithURI.GetStringExtra("browser_fallback_url");

                    if (fallback_url != null)
                    {
                        view.LoadUrl(fallback_url);
                        return true;
                    }
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        public override void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error)
        {
            // Every SSL error cancels the load, with no prompt to the user.
            handler.Cancel();
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // A finished page with zero content height is loaded again, once per URL, so a page
            // that stays empty does not reload endlessly.
            if (view.ContentHeight == 0 && url != reloadedUrl)
            {
                reloadedUrl = url;
                view.LoadUrl(url);
            }
          }

        public override void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse)
        {
            base.OnReceivedHttpError(view, request, errorResponse);

            // StatusCode > 399 means 400 and above: a 404 shows the dialog and a 302 does not. The
            // request is not checked, so an error on any resource of the page counts.
            if (linkedFromNotification && !dialogShown && errorResponse.StatusCode > 399)
            {
                UtilAndroid.showDefaultDialog(activity, "Something went wrong", "Sorry, this document is no longer available.");
                dialogShown = true;
            }

         }

    }
}
