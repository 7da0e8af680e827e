/*
 * Shared Android constants and small contracts: integer view-type ids for RecyclerView rows, enums
 * for web page kind, current page, transition animation, connectivity-check dialog and carousel
 * parent, interfaces for a download indicator and a floating audio controller, and string keys for
 * intents. The four BROADCAST_ strings line up with IAudioController's four methods, and the ARGS_
 * keys name those methods' arguments.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Java.Lang;

namespace FenveRa
{
    /// <summary>
    /// RecyclerView chooses view holders by this int, so each id must differ from every other id
    /// used in the same adapter.
    /// </summary>
    public static class ViewTypeConst
    {
        public const int CAROUSEL_ROW_ID = 1;

        public const int MARKETING_ROW_ID = 2;

        public const int NOTIFICATION_BTN_ROW_ID = 3;

        public const int BANNER_ROW_ID = 4;

        public const int EVENT_ROW_ID = 5;

        public const int MEDIA_CAROUSEL_ROW_ID = 6;

        public const int MEDIA_ROW_ID = 7;

        public const int EVENT_AND_MEDIA_ROW_DELEGATE = 8;

        public const int SERIES_PAGE_DETAIL = 9;

        public const int SERIES_PAGE_FOOTER = 10;

        public const int COMMUNITY_EMPTY_MESSAGE_ID = 11;

        /// <summary>
        /// int.MaxValue keeps the progress row well clear of the small ascending ids above.
        /// </summary>
        public const int PROGRESS_ROW_ID = int.MaxValue;

        /// <summary>
        /// -1 lies outside the positive range of every row id here, so it matches no row.
        /// </summary>
        public const int UNKNOWN_VIEW_TYPE_ID = -1;
    }

    /// <summary>
    /// Numbering starts at 1, so default(WebFragmentType), which is 0, names no member.
    /// </summary>
    public enum WebFragmentType
    {
        Pdf = 1,
        Blog = 2,
        Social = 3,
        Bible = 4,
        Default = 5,
        Register = 6,
        ForgotPw = 7,
        NorsaniaTools = 8,
        LiveStream = 9
    }
    
    public enum CurrentPageType
    {
        COMMUNITY_HOME,
        MEDIA,
        SERIES
    }

    public enum SwitchPageAnimationType
    {
        LeftToRight,
        RightToLeft,
        FromBottom
    }

    /// <summary>
    /// NO_DIALOG is declared first, so the default value of 0 means no dialog.
    /// </summary>
    public enum InternetCheckConfig
    {
        NO_DIALOG,
        SHOW_DIALOG,
        SHOW_DIALOG_WITH_GO_ONLINE,
        SHOW_DIALOG_WITH_GO_OFFLINE
    }
    public enum CarouselParentType
    {
        COMMUNITY_HOME,
        MEDIA,
        RESOURCES,
    }
    public interface IDownloadIndicator
    {
        void ShowDownloading();
        void HideDownloading();
    }

    public interface IAudioController
    {
        void showController(string title, string author, string imageUrl);

        void hideController();

        void togglePlayPause(bool isPlaying);

        /// <summary>
        /// Progress uses a 0 to 1000 scale, so 250 means a quarter of the way through; the position
        /// is passed separately in milliseconds.
        /// </summary>
        void updateProgressBar(int progressOutOf1000, long currentPositionMs);
    }

    /// <summary>
    /// An intent's sender and receiver match only when both use the same constant, so these strings
    /// must not be changed on one side alone.
    /// </summary>
    public static class ConstIntent
    {
        public const string ACTION_SHOW_DOWNLOAD_BAR = "ShowDownloadBar";
        public const string ACTION_HIDE_DOWNLOAD_BAR = "HideDownloadBar";

        // For updating audio shows floating audio controller
        public const string BROADCAST_SHOW_CONTROLLER = "broadcast_show_controller";
        public const string BROADCAST_HIDE_CONTROLLER = "broadcast_hide_controller";
        public const string BROADCAST_TOGGLE_PLAY_PAUSE = "broadcast_toggle_play_pause";
        public const string BROADCAST_UPDATE_PROGRESS_BAR = "broadcast_update_progress_bar";
        public const string ARGS_IS_PLAYING = "args_is_playing";
        /// <summary>
        /// Carries updateProgressBar's first argument on the same 0 to 1000 scale, so 500 means
        /// halfway.
        /// </summary>
        public const string ARGS_CURRENT_PROGRESS_OUT_OF_1000 = "args_current_progress_out_of_1000";
        /// <summary>
        /// Milliseconds, as IAudioController.updateProgressBar takes the position.
        /// </summary>
        public const string ARGS_CURRENT_POSITION_MS = "args_current_position_ms";

        // For executing actions for audio service
        public const string ACTION_START = "action_play_audio";
        public const string ACTION_START_LIVE = "action_play_audio_live";
        public const string ACTION_RELEASE_PLAYER = "action_release_player";
        public const string ACTION_TOGGLE_PLAY_PAUSE = "action_play_pause";
        public const string ACTION_FORWARD_30 = "action_forward_30";
        public const string ACTION_BACKWARD_30 = "action_backward_30";
        public const string ACTION_SEEK = "action_seek";
        public const string ARGS_SEEK_MILLISECONDS = "args_seek_milliseconds";
    }
}
