/*
 * Starts playback of titles. Video goes to the cast device when one is connected and the asset has
 * a cast copy; otherwise it goes to a player screen through an intent. Mini-media video first
 * fetches its asset and then takes the same video path. Audio plays in one app-wide ExoPlayer held
 * in a static field, and its state reaches the controller bar only through broadcasts: each play
 * or toggle sends the play state and starts a once-a-second progress loop. A run counter stops
 * older loops, so only one keeps posting; toggleAudio and stopAudio expect playAudio to have run
 * first.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Com.Google.Android.Exoplayer2;
using Newtonsoft.Json;
using Utilities;

namespace FenveRa
{
    public static class AVPlayerUtil
    {
        public static void playVideo(Activity activity, VideoAsset asset, string name, string episodeId = null, DonationInfo donationInfo = null)
        {
            // Casting needs both a cast copy and a live connection; a cast-capable asset with no
            // connected device still plays locally.
            if (asset.chromecast != null && CastContext.getInstance().IsChromecastConnected())
            {
                // When casting, the activity must be a NavigationActivity, or this cast throws.
                castVideo((NavigationActivity)activity, asset, name);
                return;
            }
            var intent = new Intent(activity, typeof(ExoPlayerActivity));
            // The asset travels as JSON text in the extras, so the player screen has to read back
            // the same VideoAsset shape.
            intent.PutExtra(ExoPlayerActivity.EXTRA_ASSET, JsonConvert.SerializeObject(asset));
            intent.PutExtra(ExoPlayerActivity.EXTRA_NAME, name);
            intent.PutExtra(ExoPlayerActivity.EXTRA_EPISODE_ID, episodeId);
            // Donation extras are added only when donation info is given, so the player sees them
            // as absent otherwise.
            if (donationInfo != null)
            {
                intent.PutExtra(ConstAndroid.PLAYER_DONATE_MESSAGE, donationInfo.message);
                intent.PutExtra(ConstAndroid.PLAYER_DONATE_BUTTON_TEXT, donationInfo.buttonName);
                intent.PutExtra(ConstAndroid.PLAYER_DONATE_APPEAL_ID, donationInfo.appealId);
            }
            activity.StartActivity(intent);
        }

        // Casts the title's cast copy to the selected cast device: the receiver app is launched once the API client connects.
        static void castVideo(NavigationActivity activity, VideoAsset asset, string name)
        {
            // Merchant stays null for an asset without DRM, which is what the cast dialog checks
            // before it shows its DRM notice.
            var model = new CastMediaModel { title = name, contentUrl = asset.chromecast.assetUrl, sessionId = asset.chromecast.sessionId, merchant = asset.drm?.merchant, userId = User.getUserId() };
            // The media is saved before connecting, so a later reconnection can find what was
            // being cast.
            new CastReconnectionManager(activity).saveCastMediaInfo(model);
            var dialog = CastDialogFragment.newInstance(model);
            // Encrypted assets get the DRM helper; the same listener object serves as both
            // connection callbacks.
            var listener = new GoogleApiConnectionListener(asset.encrypted ? new VideoDrmCastInfoHelper(model) : new VideoCastInfoHelper(model));
            CastContext.getInstance().connectToGoogleApiClient(listener, listener, new CastListener(dialog));
            UtilAndroid.showDialog(activity, dialog, true);
        }

        public static void playMiniMediaVideo(NavigationActivity navActivity, string channelId, string episodeId, string name, string thumbUrl, bool voucherOnly, string registrationToken, DonationInfo donationInfo)
        {
            AvAssetRepository.Instance.getVideoAsset(episodeId, channelId, User.getCurrentProfileId(), VideoAssetType.MiniMedia, true, UtilAndroid.getOsVersion(), registrationToken)
                .applySchedulers()
                .Subscribe(asset =>
                {
                    // A null asset and a failed request are handled apart; a failure that is not
                    // an ApiException reaches the handler as null.
                    if (asset == null)
                        UtilAndroid.HandleAssetIsNull(navActivity);
                    else
                        playVideo(navActivity, asset, name, episodeId, donationInfo);
                }, ex => UtilAndroid.HandleUnauthorizeOrForbiddenError(navActivity, voucherOnly, ex as ApiException));
        }

        /// <summary>
        /// The single audio player shared by all calls; it is null until the first playAudio.
        /// </summary>
        static SimpleExoPlayer audioPlayer;

        public static void playAudio(NavigationActivity navActivity, AudioPlayModel model)
        {
            var state = AudioPlayState.getInstance();
            state.title = model.episode.name;
            state.author = model.episode.author;
            state.thumbUrl = model.thumbUrl;
            // Any earlier player is released before the new one replaces it, so only one title
            // sounds at a time.
            audioPlayer?.Release();
            audioPlayer = new SimpleExoPlayer { PlayWhenReady = true };
            // A downloaded episode plays from its local path; any other plays from its URL.
            audioPlayer.SetMediaItem(MediaItem.FromUri(model.filePathType == FilePathType.File ? model.contentFilePath : model.contentUrl));
            audioPlayer.Prepare();
            // The controller bar is shown before the first play state is sent, so the state has a
            // visible bar to update.
            navActivity.SendBroadcast(new Intent("broadcast_show_controller"));
            sendPlayState(navActivity);
        }

        public static void toggleAudio(Context context)
        {
            // Needs a prior playAudio, since audioPlayer is null until then; flipping
            // PlayWhenReady pauses or resumes the same player.
            audioPlayer.PlayWhenReady = !audioPlayer.PlayWhenReady;
            sendPlayState(context);
        }

        public static void stopAudio(Context context)
        {
            audioPlayer.Release();
            context.SendBroadcast(new Intent("broadcast_hide_controller"));
        }

        /// <summary>
        /// Generation number of the progress loop. Each sendPlayState raises it, so a loop still
        /// holding an older number ends at its next tick.
        /// </summary>
        static int progressRun;

        static void sendPlayState(Context context)
        {
            context.SendBroadcast(new Intent("broadcast_toggle_play_pause").PutExtra("args_is_playing", audioPlayer.PlayWhenReady));
            // Pre-increment hands the new loop the current number, which retires every loop
            // started before it.
            sendProgress(context, ++progressRun);
        }

        // While the audio plays, the bar gets its position out of the title's length every second.
        static void sendProgress(Context context, int run)
        {
            if (run != progressRun)
                return;
            // Progress is per mille of the duration: 30000 ms of 120000 ms gives 30000*1000/120000
            // = 250.
            context.SendBroadcast(new Intent("broadcast_update_progress_bar").PutExtra("args_current_progress_out_of_1000", (int)(audioPlayer.CurrentPosition * 1000 / audioPlayer.Duration))
                .PutExtra("args_current_position_ms", audioPlayer.CurrentPosition));
            // The loop goes on only while playing and not ended; a pause stops it, and the next
            // toggle starts a fresh one.
            if (audioPlayer.PlayWhenReady && audioPlayer.PlaybackState != Player.StateEnded)
                new Handler(Looper.MainLooper).PostDelayed(() => sendProgress(context, run), 1000);
        }
    }

    /// <summary>
    /// What playAudio needs: the episode for title and author, the thumbnail, and either a local
    /// path or a URL, chosen by filePathType.
    /// </summary>
    public class AudioPlayModel
    {
        public MiniMediaEpisode episode;
        public FilePathType filePathType;
        public string contentUrl, contentFilePath, thumbUrl;
    }

    /// <summary>
    /// One shared holder of the playing title's text, overwritten by each playAudio.
    /// </summary>
    public class AudioPlayState
    {
        static readonly AudioPlayState instance = new AudioPlayState();
        public string title, author, thumbUrl;

        public static AudioPlayState getInstance() => instance;
    }
}
