/*
 * Two broadcast receivers turn named intent actions into calls on a callback interface. One drives
 * an audio controller: show, hide, play/pause toggle and progress. The other shows or hides a
 * download indicator. Each class has a static GetFilter that lists exactly the actions its
 * OnReceive switch handles, so the receiver should be registered with that filter. Any action
 * outside the switch is ignored.
 */
using Android.Content;


namespace FenveRa
{
    public class AudioControllerBroadcastReceiver : BroadcastReceiver
    {
        private IAudioController callback;

        /// <summary>
        /// The four actions here must stay in step with the case labels in OnReceive; an action
        /// added to only one side is either never delivered or silently ignored.
        /// </summary>
        public static IntentFilter GetFilter()
        {
            IntentFilter filter = new IntentFilter();

            filter.AddAction("broadcast_show_controller");
            filter.AddAction("broadcast_hide_controller");
            filter.AddAction("broadcast_toggle_play_pause");
            filter.AddAction("broadcast_update_progress_bar");

            return filter;
        }

        public AudioControllerBroadcastReceiver(IAudioController callback)
        {
            this.callback = callback;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Show takes title, author and thumbnail from the shared play-state singleton rather
            // than from intent extras, so that state must be filled before the show broadcast is
            // sent.
            var playState = AudioPlayState.getInstance();

            switch(intent.Action)
            {
                case "broadcast_show_controller":
                    callback.showController(playState.title, playState.author, playState.thumbUrl);
                    break;
                case "broadcast_hide_controller":
                    callback.hideController();
                    break;
                case "broadcast_toggle_play_pause":
                    // Toggle and progress read their values from intent.Extras, so these two
                    // broadcasts must carry an extras bundle; the values are passed to the
                    // callback unchanged.
                    bool isPlaying = intent.Extras.GetBoolean("args_is_playing");
                    callback.togglePlayPause(isPlaying);
                    break;
                case "broadcast_update_progress_bar":
                    int currentProgressOutOf1000 = intent.Extras.GetInt("args_current_progress_out_of_1000");
                    long currentPositionMs = intent.Extras.GetLong("args_current_position_ms");

                    callback.updateProgressBar(currentProgressOutOf1000, currentPositionMs);
                    break;
            }
        }
    }

    public class DownloadBroadcastReceiver : BroadcastReceiver
    {
        readonly IDownloadIndicator indicateBar;
        
        public static IntentFilter GetFilter()
        {
            IntentFilter filter = new IntentFilter();
            
            filter.AddAction("ShowDownloadBar");
            filter.AddAction("HideDownloadBar");
            
            return filter;
        }

        public DownloadBroadcastReceiver(IDownloadIndicator indicateBar)
        {
            this.indicateBar = indicateBar;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case "ShowDownloadBar":
                    indicateBar.ShowDownloading();
                    break;
                case "HideDownloadBar":
                    indicateBar.HideDownloading();
                    break;
            }
        }
    }
}
