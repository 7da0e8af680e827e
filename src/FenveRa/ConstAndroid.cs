/*
 * Shared constants for the Android app: carousel row kinds, fragment tags, fonts, colours,
 * notification channel settings, extra keys for the player and downloads, navigation item keys and
 * map defaults. The static font and colour fields read from the application context when the class
 * is first used. Any access before that context exists would therefore fail.
 */
using System;
using AndroidX.AppCompat.App;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Gms.Maps.Model;

namespace FenveRa
{
    public static class ConstAndroid
    {
		/// <summary>
		/// Maximum value for progress bars; with it, a progress of 50 shows a half-full bar.
		/// </summary>
		public const int PROGRESS_BAR_MAX_VALUE = 100;
        public const string APP_CENTER_APP_SECRET_ANDROID = "<APP_CENTER_APP_SECRET>";
        /// <summary>
        /// These three values tell carousel row kinds apart, so each must stay distinct.
        /// </summary>
        public const int STANDARD_CAROUSEL = 0;
        public const int MARKETING_CAROUSEL = 1;
        public const int LOADING_ROW_CAROUSEL = 2;

        /// <summary>
        /// Tag strings used when adding or finding fragments; a rename must reach both the code
        /// that adds a fragment and the code that looks it up.
        /// </summary>
        public const string DIALOG_FRAGMENT = "dialog_fragment";
        public const string RESOURCES_FRAGMENT = "resources_fragment";
        public const string RESOURCES2_FRAGMENT = "resources2_fragment";
        public const string RESOURCES3_FRAGMENT = "resources3_fragment";
        public const string RESONATE_FRAGMENT = "more_resources_fragment";
        public const string MIRILIX_FRAGMENT = "mirilix_fragment";

        /// <summary>
        /// Thin and Light load the same Light font file, so they render the same.
        /// </summary>
        public static Typeface Thin = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/OpenSans-Light.ttf");
        public static Typeface Light = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/OpenSans-Light.ttf");
        public static Typeface Normal = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/OpenSans-Medium.ttf");
        public static Typeface Bold = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/OpenSans-Bold.ttf");
        public static Typeface Barcode = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/fre3of9x.ttf");

        /// <summary>
        /// The resource colours are read once, at class initialization.
        /// </summary>
        public static Color TransparentBlack = UtilAndroid.GetResourceColor(Resource.Color.black_60);
        public static Color TransparentWhite = UtilAndroid.GetResourceColor(Resource.Color.white_60);
        /// <summary>
        /// GradientDrawable corner radii come as x,y pairs in the order top-left, top-right,
        /// bottom-right, bottom-left. This array rounds the two top corners by 5 px and leaves the
        /// bottom corners square.
        /// </summary>
        public static float[] RADII_TOP = new float[] { 5, 5, 5, 5, 0, 0, 0, 0 };
        /// <summary>
        /// Nine entries; the last is Select rather than a planet name.
        /// </summary>
        public static string[] PLANETS = new string[] { "Mercury", "Venus", "Earth", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Select" };
        public static string[] UNAVAILABLE_STATES = new string[] { "Not Required", "Not Required" };

        /// <summary>
        /// Android 8 and later keeps user settings per channel id, so changing these ids creates
        /// new channels and leaves the old ones behind.
        /// </summary>
        public const string NOTIFICATION_CHANNEL_ID = "BeldelorNotification";
        public const string NOTIFICATION_PLAYER_CHANNEL_ID = "BeldelorPlayer";
        public const string NOTIFICATION_CHANNEL_NAME = "Beldelor";
        /// <summary>
        /// Posting again with this id replaces the existing player notification rather than adding
        /// a second one.
        /// </summary>
        public const int NOTIFICATION_PLAYER_NOTIFI_ID = 1024;

        /// <summary>
        /// Extra keys shared between the code that starts the player and the player itself; both
        /// sides must use the same strings.
        /// </summary>
        public const string PLAYER_CONTENT_URI = "content_uri";
        public const string PLAYER_CONTENT_TYPE = "content_type";
        public const string PLAYER_MERCHANT = "merchant";
        public const string PLAYER_ASSET_ID = "asset_id";
        public const string PLAYER_SESSION_ID = "session_id";
        public const string PLAYER_ENCRYPTED = "player_encrypted";
        public const string PLAYER_URL = "player_url";
        public const string PLAYER_LAST_POSITION = "player_last_position";
        public const string PLAYER_ENTITLEMENT_ID = "player_entitlement_id";
        public const string PLAYER_EPISODE_ID = "player_episode_id";
        public const string PLAYER_DONATE_MESSAGE = "player_donate_message";
        public const string PLAYER_DONATE_BUTTON_TEXT = "player_donate_button_text";
        public const string PLAYER_DONATE_APPEAL_ID = "player_appeal_id";
        public const string EXTRA_APPEAL_ID = "appeal_id";

        /// <summary>
        /// Keys that identify navigation menu actions.
        /// </summary>
        public const string NAV_LOG_OUT = "nav_log_out";
        public const string NAV_SETTINGS = "nav_settings";
        public const string NAV_SWITCH_PROFILE = "nav_switch_profile";
        public const string NAV_CHANGE_CHANNEL = "nav_change_channel";
        public const string NAV_PROFILE_SETTINGS = "nav_profile_settings";
        public const string NAV_LOG_IN = "nav_log_in";
        public const string NAV_REGISTER = "nav_register";
        public const string NAV_NOTIFICATIONS = "nav_notifications";

        /// <summary>
        /// Given in dp, so it must be scaled by screen density before use as pixels; at density 3
        /// it becomes 18 px.
        /// </summary>
        public const float CORNER_RADIUS_IN_DP = 6.0f;

        /// <summary>
        /// These exact strings are stored as extra names, so changing them breaks any code still
        /// reading the old key.
        /// </summary>
        public const String EXTRA_DOWNLOAD_ITEM_TYPE = "DownloadItemType";
        public const String EXTRA_DOWNLOAD_ITEM_TRANSLATION_ID = "DownloadItemTranlsationId";
        public const String EXTRA_DOWNLOAD_ITEM_IN_QUEUE = "InQueue";

        /// <summary>
        /// Default map camera target; LatLng takes latitude first, so -41.28664 is the latitude.
        /// </summary>
        public static LatLng WellingTonLatLng = new LatLng(-41.28664, 174.77557);
        /// <summary>
        /// A low zoom level, which shows a wide area of the map.
        /// </summary>
        public const float MAP_CAMERA_DEFAULT_ZOOM_LEVEL = 4;
    }
}
