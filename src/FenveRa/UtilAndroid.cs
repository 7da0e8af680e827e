/*
 * Collects Android helpers shared by the screens: dialogs posted to the UI thread, switches
 * between online and offline mode, checks for internet access and storage space, screen and colour
 * conversions, and extension methods that style views with the current channel's colours. Offline
 * mode is stored in OfflineHelper, and the app then restarts from NavigationActivity with a fresh
 * task. This lets the new screens read the mode again from the start. Colours come from the
 * channel kept in User, so they follow whichever channel is current when the method runs.
 */
using System;
using System.IO;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Com.Google.Android.Exoplayer2.Upstream;
using Newtonsoft.Json;
using Utilities;
using Uri = Android.Net.Uri;

namespace FenveRa
{
    /// <summary>
    /// A static class, so its extension methods are available wherever the FenveRa namespace is
    /// imported.
    /// </summary>
    public static class UtilAndroid
    {
        /// <summary>
        /// A null activity makes this do nothing, because of the ?. before RunOnUiThread. This lets
        /// callers pass the result of an "as Activity" cast.
        /// </summary>
        public static void showDefaultDialog(Activity activity, string title, string message)
        {
            // The dialog is built and shown on the UI thread, so the method can be called from
            // background work such as network callbacks.
            activity?.RunOnUiThread(() => new AlertDialog.Builder(activity).SetTitle(title).SetMessage(message).SetPositiveButton("OK", null).Show());
        }

        /// <summary>
        /// Passes straight through to ShowSupportDialog.
        /// </summary>
        public static void showDialog(FragmentActivity activity, DialogFragment dialog, bool cancelable)
        {
            ShowSupportDialog(activity, dialog, cancelable);
        }

        public static void ShowSupportDialog(FragmentActivity activity, DialogFragment dialog, bool cancelable)
        {
            // Cancelable is set right away, but Show runs later on the UI thread. The value is
            // therefore already in place when the dialog appears.
            dialog.Cancelable = cancelable;
            activity?.RunOnUiThread(() => dialog.Show(activity.SupportFragmentManager, ConstAndroid.DIALOG_FRAGMENT));
        }

        /// <summary>
        /// Going offline restarts the main screen in offline mode.
        /// </summary>
        public static void ShowGoOfflineDialog(Activity activity, string title, string message)
        {
            // Unlike showDefaultDialog, this needs a non-null activity, because RunOnUiThread is
            // called on it directly.
            activity.RunOnUiThread(() => new AlertDialog.Builder(activity).SetTitle(title).SetMessage(message)
                .SetPositiveButton("Go Offline", (s, e) => SwitchMode(activity, true))
                .SetNegativeButton("Close", null).Show());
        }

        public static void ShowGoOnlineDialog(Activity activity, string title, string message)
        {
            activity.RunOnUiThread(() => new AlertDialog.Builder(activity).SetTitle(title).SetMessage(message)
                .SetPositiveButton("Go Online", (s, e) =>
                {
                    // The connection is checked when the button is tapped, not when the dialog
                    // opens. With no internet, the mode stays as it is and an explanation dialog
                    // is shown.
                    if (InternetCheck.hasInternet())
                        SwitchMode(activity, false);
                    else
                        showDefaultDialog(activity, Constants.SWITCH_TO_ONLINE_MODE_TITLE, Constants.SWITCH_TO_ONLINE_MODE_MESSAGE_NO_INTERNET);
                })
                .SetNegativeButton("Close", null).Show());
        }

        /// <summary>
        /// The flag is set before the restart, so the new NavigationActivity starts in the chosen
        /// mode.
        /// </summary>
        static void SwitchMode(Activity activity, bool offline)
        {
            OfflineHelper.IsOfflineMode = offline;
            StartNavigationActivity(activity);
        }

        /// <summary>
        /// A context that is not an Activity becomes null through the "as" cast. The dialog is then
        /// skipped, but the connection result is still returned.
        /// </summary>
        public static bool hasInternet(Context context, bool showDialog)
        {
            var connected = InternetCheck.hasInternet();
            if (!connected && showDialog)
                showDefaultDialog(context as Activity, Constants.CONNECT_TO_INTERNET_TITLE, Constants.CONNECT_TO_INTERNET_MESSAGE);
            return connected;
        }

        /// <summary>
        /// 401 asks for a login, 403 tells that the title is not owned (or needs a voucher); anything else is a connection error.
        /// </summary>
        public static void HandleUnauthorizeOrForbiddenError(Activity activity, bool voucherOnly, ApiException ex)
        {
            // A null exception gives a null status, which matches neither case and falls to the
            // connection-error dialog.
            switch ((int?)ex?.getStatusCode())
            {
                case 401:
                    showDefaultDialog(activity, Constants.ASK_FOR_LOGIN_TITLE, Constants.ASK_FOR_LOGIN_PLAYER_MSG);
                    break;
                case 403:
                    // For 403 the message body is read as JSON, and its message field becomes the
                    // dialog text.
                    showDefaultDialog(activity, voucherOnly ? Constants.ENTITLEMENT_NOT_OWNED_VOUCHER_ONLY_TITLE : Constants.ENTITLEMENT_NOT_OWNED_NORMAL_TITLE, JsonConvert.DeserializeObject<ErrorMessage>(ex.Message).message);
                    break;
                default:
                    showDefaultDialog(activity, Constants.TITLE_INTERNET, Constants.MESSAGE_INTERNET);
                    break;
            }
        }

        /// <summary>
        /// Uses the internet-check title and asks the user to make the selection again.
        /// </summary>
        public static void HandleAssetIsNull(Activity activity)
        {
            showDefaultDialog(activity, Constants.CHECK_INTERNET_TITLE, Constants.MAKE_SELECTION_AGAIN_MESSAGE);
        }

        /// <summary>
        /// Compares the download's size (its Content-Length) with the free space of the app's storage.
        /// </summary>
        public static bool NotEnoughSpaceForDownload(string url)
        {
            // Sends only a HEAD request, so the body is never downloaded. The call blocks the
            // calling thread until the response arrives.
            using var client = new HttpClient();
            using var response = client.Send(new HttpRequestMessage(HttpMethod.Head, url));
            // With no Content-Length the size counts as 0, so the method returns false and the
            // download goes ahead.
            var size = response.Content.Headers.ContentLength ?? 0;
            // Free space is read from the drive holding the app's personal folder, where downloads
            // are stored.
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(PathUtil.personalFolder))).AvailableFreeSpace < size;
        }

        public static void OpenUrlInBrowser(Activity activity, string url)
        {
            // Hands the URL to whichever app handles ACTION_VIEW; the activity is not left.
            activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse(url)));
        }

        public static void StartNavigationActivity(Context context)
        {
            // NewTask together with ClearTask clears the current back stack, so NavigationActivity
            // becomes the only activity in the task.
            context.StartActivity(new Intent(context, typeof(NavigationActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        public static void StartSplashActivity(Context context)
        {
            // Uses the same flags as StartNavigationActivity, so the app restarts from the splash
            // screen with an empty back stack.
            context.StartActivity(new Intent(context, typeof(SplashActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        /// <summary>
        /// Logs the user out; clearAccount also forgets the saved account.
        /// </summary>
        public static void resetUserSettings(bool clearAccount)
        {
            // Clears the session data held by User first; the saved account is wiped only when
            // clearAccount is true.
            User.clearData();
            if (clearAccount)
                PreferencesHelperAndroid.getInstance().saveAccount(null);
        }

        public static int dpToPx(float dp)
        {
            // The result is truncated toward zero. For example, 10 dp at density 2.625 is 26.25,
            // which gives 26 px.
            return (int)(dp * Application.Context.Resources.DisplayMetrics.Density);
        }

        public static bool isTablet()
        {
            // A device counts as a tablet when its smallest width is 600 dp or more, whatever its
            // orientation.
            return Application.Context.Resources.Configuration.SmallestScreenWidthDp >= 600;
        }

        public static string getOsVersion()
        {
            return Build.VERSION.Release;
        }

        public static string getPdfLink(string url)
        {
            // Returns the URL unchanged.
            return url;
        }

        /// <summary>
        /// A missing or malformed colour gives transparent.
        /// </summary>
        public static Color ParseColor(string color)
        {
            try
            {
                // Color.ParseColor accepts forms such as "#RRGGBB" and "#AARRGGBB", and throws
                // IllegalArgumentException for anything else it cannot read.
                return Color.ParseColor(color);
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                return Color.Transparent;
            }
        }

        public static Color GetResourceColor(int id)
        {
            // Passing a null theme returns the colour as the resource defines it, without theme
            // attributes.
            return Application.Context.Resources.GetColor(id, null);
        }

        /// <summary>
        /// The keystore's AES keys need Android 6; older devices use the RSA-wrapped key.
        /// </summary>
        public static AndroidLoginKeystore.IEncryptionRoutine GetEncryptionRoutine(Context context)
        {
            // BuildVersionCodes.M is API level 23; any device at that level or above gets the AES
            // routine.
            return Build.VERSION.SdkInt >= BuildVersionCodes.M ? new RandomAesEncryptionRoutine() : new RsaEncryptionRoutine(context);
        }

        /// <summary>
        /// Reads the stream to its end but leaves it open; CloseQuietly closes it.
        /// </summary>
        public static byte[] ToByteArray(DataSourceInputStream inputStream)
        {
            var output = new MemoryStream();
            inputStream.CopyTo(output);
            return output.ToArray();
        }

        public static void CloseQuietly(DataSourceInputStream inputStream)
        {
            try
            {
                // Any exception thrown while closing is swallowed, so it is safe to call from
                // cleanup code with a null or broken stream.
                inputStream?.Close();
            }
            catch (Exception)
            {
            }
        }

        public static void SetBgPrimaryColor(this View view)
        {
            // With no current channel the colour string is null and goes through ParseColor.
            view.SetBackgroundColor(ParseColor(User.getCurrentChannel()?.primaryColour));
        }

        public static void SetBgWhite(this View view)
        {
            view.SetBackgroundColor(Color.White);
        }

        public static void RoundedCornerWithTertiary(this View view)
        {
            view.applyRoundedCorners(ParseColor(User.getCurrentChannel()?.tertiaryColour));
        }

        public static void applyRoundedCorners(this View view, Color color)
        {
            var background = new GradientDrawable();
            background.SetColor((int)color);
            // The corner radius is a dp constant converted to pixels, so corners look the same on
            // any screen density.
            float radius = dpToPx(ConstAndroid.CORNER_RADIUS_IN_DP);
            // SetCornerRadii takes an x and a y radius for each of the four corners, eight values
            // in all. Repeating one radius rounds every corner the same way.
            background.SetCornerRadii(new[] { radius, radius, radius, radius, radius, radius, radius, radius });
            view.Background = background;
        }

        public static int GetIconResourceId(this ButtonType type)
        {
            switch (type)
            {
                // Both home tab types share one icon; any type not listed gets the default icon.
                case ButtonType.CommunityHome:
                case ButtonType.AppHome:
                    return Resource.Drawable.ic_tab_home;
                case ButtonType.Events:
                    return Resource.Drawable.ic_tab_events;
                case ButtonType.Media:
                    return Resource.Drawable.ic_tab_media;
                case ButtonType.More:
                    return Resource.Drawable.ic_tab_more;
                default:
                    return Resource.Drawable.ic_tab_default;
            }
        }
    }
}
