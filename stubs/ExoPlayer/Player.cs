// Stand-in for ExoPlayer 2's player and DRM session manager: renders nothing; keeps the media and the position, and asks the DRM callback for the licence.
using System.Text;
using System.Threading.Tasks;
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

    // Prepare asks the DRM callback for the licence on a worker thread, as the player's DRM thread does.
    public class SimpleExoPlayer : Java.Lang.Object
    {
        public MediaItem MediaItem { get; private set; }
        public long CurrentPosition { get; private set; }
        public bool PlayWhenReady { get; set; }
        DefaultDrmSessionManager drm;

        public void SetMediaItem(MediaItem item) => MediaItem = item;
        public void SetDrmSessionManager(DefaultDrmSessionManager manager) => drm = manager;
        public void SeekTo(long positionMs) => CurrentPosition = positionMs;
        public void Release() => PlayWhenReady = false;

        public void Prepare()
        {
            if (drm != null)
                Task.Run(() => drm.Callback.ExecuteKeyRequest(drm.Uuid, new KeyRequest(Encoding.ASCII.GetBytes(MediaItem.Uri)), null));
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
