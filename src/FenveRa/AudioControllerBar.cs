/*
 * A playback bar built in code. It starts hidden, appears with the title and author when shown,
 * and reflects the play state and position pushed to it. Its buttons call back into the shared
 * audio player's toggle and stop.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// The bar above the tabs while audio plays: its title, play/pause, stop and the position.
    /// </summary>
    public class AudioControllerBar : LinearLayout, IAudioController
    {
        readonly TextView title, position;
        readonly Button playPause;
        readonly ProgressBar progress;

        public AudioControllerBar(Context context) : base(context)
        {
            Orientation = Orientation.Horizontal;
            Visibility = ViewStates.Gone;
            AddView(title = new TextView(context));
            AddView(playPause = new Button(context));
            var stop = new Button(context) { Text = "Stop" };
            AddView(stop);
            // Max of 1000 matches the per-mille progress the player sends.
            AddView(progress = new ProgressBar(context) { Indeterminate = false, Max = 1000 });
            AddView(position = new TextView(context));
            playPause.Click += (s, e) => AVPlayerUtil.toggleAudio(context);
            stop.Click += (s, e) => AVPlayerUtil.stopAudio(context);
        }

        public void showController(string title, string author, string thumbUrl)
        {
            // Title and author are joined with a bar, e.g. "Sermon | Author".
            this.title.Text = title + " | " + author;
            Visibility = ViewStates.Visible;
        }

        public void hideController() => Visibility = ViewStates.Gone;

        public void togglePlayPause(bool isPlaying) => playPause.Text = isPlaying ? "Pause" : "Play";

        public void updateProgressBar(int currentProgressOutOf1000, long currentPositionMs)
        {
            progress.Progress = currentProgressOutOf1000;
            // Shows minutes and seconds, e.g. 75000 ms as 1:15; the m specifier holds only 0 to
            // 59, so 3725000 ms shows 2:05.
            position.Text = TimeSpan.FromMilliseconds(currentPositionMs).ToString(@"m\:ss");
        }
    }
}
