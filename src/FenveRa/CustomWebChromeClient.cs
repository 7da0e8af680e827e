/*
 * Runs the WebView's browser-chrome callbacks: it asks the user in a non-cancelable dialog before
 * granting a page's location request, sends new-window requests to an external browser, and drives
 * a progress bar from load progress. The constructor stores the activity, web view and progress
 * bar that these callbacks later use.
 */
using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using FenveRa;
using System;

namespace FenveRa
{
    class CustomWebChromeClient : WebChromeClient
    {
        Android.App.Activity activity;
        WebView webView;
        ProgressBar pbProgress;

        public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
            var builder = new AlertDialog.Builder(activity);
            builder.SetTitle("Location");
            builder.SetMessage(origin + " wants to use your location.");
            builder.SetCancelable(false);
            // The third argument (retain) is false, so the choice is not remembered and the same
            // origin prompts again on its next request.
            builder.SetPositiveButton("Allow", (sender, args) => callback.Invoke(origin, true, false));
            builder.SetNegativeButton("Deny", (sender, args) => callback.Invoke(origin, false, false));
            builder.Show();
        }

        public CustomWebChromeClient(Activity activity, WebView webView, ProgressBar pbProgress)
        {
            this.activity = activity;
            this.webView = webView;
            this.pbProgress = pbProgress;
        }

        public override bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
        { 
            // The hit-test result holds the link under the user's last touch, so the URL comes
            // from that tap, not from resultMsg.
            String url = view.GetHitTestResult().Extra;

            Console.WriteLine();
            UtilAndroid.OpenUrlInBrowser(activity, url);
            // Returning false tells the WebView no new window was created; the link opens only in
            // the external browser.
            return false;
        }

        public override void OnProgressChanged(WebView view, int newProgress)
        {
            base.OnProgressChanged(view, newProgress);
            pbProgress.SetProgress(newProgress, true);

            // The bar is shown again only when a new load starts while it is hidden. For example,
            // 30 with the bar gone shows both views, and 100 hides the bar.
            if (newProgress < 100 && pbProgress.Visibility == Android.Views.ViewStates.Gone)
            {
                pbProgress.Visibility = Android.Views.ViewStates.Visible;
                webView.Visibility = Android.Views.ViewStates.Visible;
            }
            if (newProgress == 100)
            {
                pbProgress.Visibility = Android.Views.ViewStates.Gone;
            }
        }
    }
}
