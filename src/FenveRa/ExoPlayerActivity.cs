/*
 * Plays one asset passed as JSON in the intent, starting from its saved position in seconds. A
 * time bar follows playback once a second and seeks when the user drags it. A DRM asset gets a
 * Widevine session whose licence requests go through CastLabMediaDrmCallback, with a heartbeat
 * sent as true at start and false at stop. On stop the position is saved for the current profile
 * unless playback ended, in which case the end handler has already asked for it to be deleted; the
 * player is then released.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Drm;
using Com.Google.Android.Exoplayer2.Upstream;
using Newtonsoft.Json;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Plays a video or audio asset from where the profile left it; a DRM asset asks the licence server through
    /// CastLabMediaDrmCallback and keeps its stream's heartbeat; the time bar shows and moves the position;
    /// stopping saves the position, and the end of the title deletes it.
    /// </summary>
    [Activity(Label = "Player")]
    public class ExoPlayerActivity : BaseActivity, IPlayerEventListener, SeekBar.IOnSeekBarChangeListener
    {
        public const string EXTRA_ASSET = "player_asset", EXTRA_NAME = "player_name", EXTRA_EPISODE_ID = "player_episode_id";
        public SimpleExoPlayer player { get; private set; }
        VideoAsset asset;
        string episodeId;
        SeekBar timeBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            asset = JsonConvert.DeserializeObject<VideoAsset>(Intent.GetStringExtra(EXTRA_ASSET));
            episodeId = Intent.GetStringExtra(EXTRA_EPISODE_ID);
            // A File path plays the local file; any other type plays the URL.
            var url = asset.assetPath.type == FilePathType.File ? asset.assetPath.filePath : asset.assetPath.url;
            var root = new LinearLayout(this);
            root.AddView(new TextView(this) { Text = Intent.GetStringExtra(EXTRA_NAME) });
            root.AddView(new TextView(this) { Text = url });
            // The donate message and button appear only when the caller passed a donate message.
            var donateMessage = Intent.GetStringExtra(ConstAndroid.PLAYER_DONATE_MESSAGE);
            if (donateMessage != null)
            {
                root.AddView(new TextView(this) { Text = donateMessage });
                var donate = new Button(this) { Text = Intent.GetStringExtra(ConstAndroid.PLAYER_DONATE_BUTTON_TEXT) };
                // Opens the giving screen with the appeal id taken from this intent.
                donate.Click += (s, e) => StartActivity(new Intent(this, typeof(NavigationActivity)).PutExtra("nav_start_fragment", "Giving")
                    .PutExtra(ConstAndroid.EXTRA_APPEAL_ID, Intent.GetStringExtra(ConstAndroid.PLAYER_DONATE_APPEAL_ID)));
                root.AddView(donate);
            }
            root.AddView(timeBar = new SeekBar(this));
            timeBar.SetOnSeekBarChangeListener(this);
            SetContentView(root);
            player = new SimpleExoPlayer { PlayWhenReady = true };
            player.SetMediaItem(MediaItem.FromUri(url));
            player.AddListener(this);
            if (asset.drm != null)
            {
                player.SetDrmSessionManager(new DefaultDrmSessionManager(C.WidevineUuid, new CastLabMediaDrmCallback(this, new DefaultHttpDataSourceFactory("FenveRa"),
                    CastLabMediaDrmCallback.DRMTODAY_PRODUCTION, asset.drm.merchant, asset.drm.drmAssetId, null, User.getUserId(), asset.drm.sessionId)));
                PlayerApi.getHeartbeatObservable(true, asset.drm.sessionId).applySchedulers().Subscribe(_ => { });
            }
            // Saved positions are in seconds and the player works in milliseconds, so 95 becomes
            // 95000.
            player.SeekTo(asset.lastPosition * 1000);
            player.Prepare();
            // The bar's range is in seconds, matching the position shown below.
            timeBar.Max = (int)(player.Duration / 1000);
            ShowPosition();
        }

        void ShowPosition()
        {
            // The position is shown in whole seconds, so 95500 ms shows as 95.
            timeBar.Progress = (int)(player.CurrentPosition / 1000);
            // Reschedules itself every second only while the player is ready; the loop stops the
            // first time it finds any other state.
            if (player.PlaybackState == Player.StateReady)
                new Handler().PostDelayed(ShowPosition, 1000);
        }

        public void OnPlaybackStateChanged(int state)
        {
            // Only assets with an entitlement keep a saved position. Finishing the title deletes
            // it for the current profile and episode, and errors from that call are ignored.
            if (state == Player.StateEnded && asset.entitlementId != null)
                PlayerApi.getDeleteTimerObservable(User.getCurrentProfileId(), asset.entitlementId, episodeId).applySchedulers().Subscribe(_ => { }, ex => { });
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            // Only user drags seek; the once-a-second updates from ShowPosition arrive with
            // fromUser false, so they do not seek back.
            if (fromUser)
                player.SeekTo(progress * 1000L);
        }

        public void OnStartTrackingTouch(SeekBar seekBar) { }

        public void OnStopTrackingTouch(SeekBar seekBar) { }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Player;
        }

        protected override void OnStop()
        {
            // Saves the current position in seconds (95500 ms is saved as 95) unless the title
            // ended, because the position was deleted then.
            if (asset.entitlementId != null && player.PlaybackState != Player.StateEnded)
                PlayerApi.getUpdateTimerObservable(User.getCurrentProfileId(), asset.entitlementId, (int)(player.CurrentPosition / 1000), episodeId).applySchedulers().Subscribe(_ => { }, ex => { });
            if (asset.drm != null)
                PlayerApi.getHeartbeatObservable(false, asset.drm.sessionId).applySchedulers().Subscribe(_ => { });
            // Released only after the position is read, since that position comes from the player.
            player.Release();
            base.OnStop();
        }
    }
}
