// Stand-in for ExoPlayer 2's player and DRM session manager: renders nothing; every media item is a title of one minute whose position runs
// on the clock while it plays, and the listeners hear of its end on the UI loop; it asks the DRM callback for the licence, and stops with
// an error to its listeners when none comes.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using Com.Google.Android.Exoplayer2.Drm;
using Java.Util;

namespace Com.Google.Android.Exoplayer2
{
    public static class C
    {
        public static readonly UUID WidevineUuid = UUID.FromString("edef8ba9-79d6-4ace-a3c8-27dcd51d21ed");
    }

    public class MediaItem
    {
        public string Uri { get; private set; }
        public static MediaItem FromUri(string uri) => new() { Uri = uri };
    }

    public static class Player
    {
        public const int StateIdle = 1, StateReady = 3, StateEnded = 4;
    }

    public interface IPlayerEventListener
    {
        void OnPlaybackStateChanged(int state);
        void OnPlayerError(ExoPlaybackException error) { }
    }

    public class ExoPlaybackException(string message) : Exception(message);

    // Prepare asks the DRM callback for the licence on a worker thread, as the player's DRM thread does.
    public class SimpleExoPlayer : Java.Lang.Object
    {
        const long Length = 60000;
        readonly List<IPlayerEventListener> listeners = new();
        long position, since;
        bool playWhenReady;

        public MediaItem MediaItem { get; private set; }
        public int PlaybackState { get; private set; } = Player.StateIdle;
        public long Duration => Length;
        public long CurrentPosition => Math.Min(Length, position + (Playing ? Environment.TickCount64 - since : 0));
        public bool PlayWhenReady { get => playWhenReady; set => Run(() => playWhenReady = value); }
        bool Playing => playWhenReady && PlaybackState == Player.StateReady;
        DefaultDrmSessionManager drm;

        public void SetMediaItem(MediaItem item) => MediaItem = item;
        public void SetDrmSessionManager(DefaultDrmSessionManager manager) => drm = manager;
        public void AddListener(IPlayerEventListener listener) => listeners.Add(listener);
        public void SeekTo(long positionMs) => Run(() => position = Math.Min(positionMs, Length));
        public void Release() => Run(() => (playWhenReady, PlaybackState) = (false, Player.StateIdle));

        public void Prepare()
        {
            Run(() => PlaybackState = Player.StateReady);
            if (drm != null)
                Task.Run(() =>
                {
                    byte[] licence = null;
                    try { licence = drm.Callback.ExecuteKeyRequest(drm.Uuid, new KeyRequest(Encoding.ASCII.GetBytes(MediaItem.Uri)), null); }
                    catch (Exception) { }
                    if (licence == null || licence.Length == 0)
                        new Handler(Looper.MainLooper).Post(() => Fail(new ExoPlaybackException("No licence for " + MediaItem.Uri)));
                });
        }

        // Without a licence the player stops where it is, goes idle and tells its listeners of the error.
        void Fail(ExoPlaybackException error)
        {
            Run(() => PlaybackState = Player.StateIdle);
            foreach (var listener in listeners)
            {
                listener.OnPlaybackStateChanged(Player.StateIdle);
                listener.OnPlayerError(error);
            }
        }

        // Changes the state at the current position, then waits for the end of the title.
        void Run(Action change)
        {
            position = CurrentPosition;
            change();
            since = Environment.TickCount64;
            if (Playing)
                new Handler(Looper.MainLooper).PostDelayed(EndIfDone, Length - position);
        }

        void EndIfDone()
        {
            if (!Playing || CurrentPosition < Length)
                return;
            position = Length;
            PlaybackState = Player.StateEnded;
            foreach (var listener in listeners)
                listener.OnPlaybackStateChanged(Player.StateEnded);
        }

        class KeyRequest(byte[] data) : IExoMediaDrmKeyRequest
        {
            public byte[] GetData() => data;
        }
    }
}

namespace Com.Google.Android.Exoplayer2.Drm
{
    public class DefaultDrmSessionManager(UUID uuid, IMediaDrmCallback callback) : Java.Lang.Object
    {
        public UUID Uuid => uuid;
        public IMediaDrmCallback Callback => callback;
    }
}
