// Stand-in for Google Play services (API client, Cast, Maps LatLng): a cast receiver that records what it is asked and answers as a reachable one does.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object { }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object { }

    public class Status(int statusCode) : Java.Lang.Object
    {
        public int StatusCode => statusCode;
        /// <summary>
        /// Only code 0 counts as success, where Play services also treats negative codes as
        /// success.
        /// </summary>
        public bool IsSuccess => statusCode == 0;
        public override string ToString() => "Status{statusCode=" + statusCode + "}";
    }

    public interface IResult
    {
        Status Status { get; }
    }

    // The result reaches its callback as a message of the UI loop.
    public class PendingResult<T> : Java.Lang.Object where T : IResult
    {
        readonly T result;
        internal PendingResult(T result) => this.result = result;
        public void SetResultCallback(Action<T> callback) => new Handler().Post(() => callback(result));
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        readonly List<IConnectionCallbacks> callbacks = new();
        public Java.Lang.Object Options { get; private set; }
        public bool IsConnected { get; private set; }

        public void Connect() => new Handler().Post(() =>
        {
            IsConnected = true;
            foreach (var c in callbacks) c.OnConnected(null);
        });

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder(Context context) : Java.Lang.Object
        {
            readonly GoogleApiClient client = new();
            public Builder AddApi(Api api, Java.Lang.Object options) { client.Options = options; return this; }
            public Builder AddConnectionCallbacks(IConnectionCallbacks listener) { client.callbacks.Add(listener); return this; }
            /// <summary>
            /// The failure listener is dropped: Connect here always succeeds, while a Play services
            /// client can report a failed connection to it.
            /// </summary>
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;
            public GoogleApiClient Build() => client;
        }
    }
}

namespace Android.Gms.Cast
{
    public class CastDevice : Java.Lang.Object
    {
        public string DeviceId { get; private init; }
        public string FriendlyName { get; private init; }

        /// <summary>
        /// The device is built from two string extras, where Cast reads a parcelled CastDevice from
        /// the bundle.
        /// </summary>
        public static CastDevice GetFromBundle(Bundle extras) =>
            extras?.GetString("cast_device_id") is string id ? new CastDevice { DeviceId = id, FriendlyName = extras.GetString("cast_device_name") } : null;
    }

    public class ApplicationMetadata : Java.Lang.Object { }

    public class LaunchOptions : Java.Lang.Object
    {
        public bool RelaunchIfRunning { get; private init; }

        public class Builder : Java.Lang.Object
        {
            bool relaunch;
            public Builder SetRelaunchIfRunning(bool relaunchIfRunning) { relaunch = relaunchIfRunning; return this; }
            public LaunchOptions Build() => new() { RelaunchIfRunning = relaunch };
        }
    }

    public class MediaMetadata(int mediaType) : Java.Lang.Object
    {
        public const int MediaTypeMovie = 1;
        public const string KeyTitle = "com.google.android.gms.cast.metadata.TITLE";
        readonly Dictionary<string, string> values = new();
        public int MediaType => mediaType;
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.GetValueOrDefault(key);
    }

    public class MediaInfo : Java.Lang.Object
    {
        public const int StreamTypeNone = 0;
        public string ContentId { get; private init; }
        public string ContentType { get; private set; }
        public MediaMetadata Metadata { get; private set; }
        public int StreamType { get; private set; }
        public object CustomData { get; private set; }

        public class Builder(string contentId) : Java.Lang.Object
        {
            readonly MediaInfo info = new() { ContentId = contentId };
            public Builder SetContentType(string contentType) { info.ContentType = contentType; return this; }
            public Builder SetMetadata(MediaMetadata metadata) { info.Metadata = metadata; return this; }
            public Builder SetStreamType(int streamType) { info.StreamType = streamType; return this; }
            public Builder SetCustomData(object customData) { info.CustomData = customData; return this; }
            public MediaInfo Build() => info;
        }
    }

    class Result(int code, string sessionId = null) : Java.Lang.Object, CastClass.IApplicationConnectionResult, RemoteMediaPlayer.IMediaChannelResult
    {
        public Status Status { get; } = new(code);
        public string SessionId => sessionId;
    }

    public static class CastClass
    {
        public static Api API { get; } = new();
        public static ICastApi CastApi { get; } = new Receiver();

        public interface IApplicationConnectionResult : IResult
        {
            string SessionId { get; }
        }

        public interface IMessageReceivedCallback
        {
            void OnMessageReceived(CastDevice castDevice, string @namespace, string message);
        }

        public interface ICastApi
        {
            PendingResult<IApplicationConnectionResult> LaunchApplication(GoogleApiClient client, string applicationId, LaunchOptions launchOptions);
            PendingResult<IApplicationConnectionResult> JoinApplication(GoogleApiClient client, string applicationId, string sessionId);
            void LeaveApplication(GoogleApiClient client);
            void SetMessageReceivedCallbacks(GoogleApiClient client, string @namespace, IMessageReceivedCallback callbacks);
        }

        // The receiver on the cast device: it runs one application session at a time.
        sealed class Receiver : ICastApi
        {
            string applicationId, sessionId;

            /// <summary>
            /// The launch options are ignored and each launch issues a new session id, whereas Cast
            /// joins a running session of the same app when RelaunchIfRunning is false.
            /// </summary>
            public PendingResult<IApplicationConnectionResult> LaunchApplication(GoogleApiClient client, string applicationId, LaunchOptions launchOptions)
            {
                (this.applicationId, sessionId) = (applicationId, Guid.NewGuid().ToString());
                return new(new Result(0, sessionId));
            }

            public PendingResult<IApplicationConnectionResult> JoinApplication(GoogleApiClient client, string applicationId, string sessionId) =>
                new(applicationId == this.applicationId && sessionId == this.sessionId ? new Result(0, sessionId) : new Result(1));

            public void LeaveApplication(GoogleApiClient client) { }
            /// <summary>
            /// Leaving and registering callbacks do nothing here, so no message ever reaches a
            /// registered callback.
            /// </summary>
            public void SetMessageReceivedCallbacks(GoogleApiClient client, string @namespace, IMessageReceivedCallback callbacks) { }
        }

        public abstract class Listener : Java.Lang.Object
        {
            public virtual void OnApplicationDisconnected(int statusCode) { }
            public virtual void OnApplicationStatusChanged() { }
            public virtual void OnApplicationMetadataChanged(ApplicationMetadata applicationMetadata) { }
            public virtual void OnVolumeChanged() { }
        }

        public class CastOptions : Java.Lang.Object
        {
            public CastDevice CastDevice { get; private init; }
            public Listener Listener { get; private init; }

            public class Builder(CastDevice castDevice, Listener castListener) : Java.Lang.Object
            {
                public Builder SetVerboseLoggingEnabled(bool enabled) => this;
                public CastOptions Build() => new() { CastDevice = castDevice, Listener = castListener };
            }
        }
    }

    // Plays what it was given to load.
    public class RemoteMediaPlayer : Java.Lang.Object, CastClass.IMessageReceivedCallback
    {
        public string Namespace => "urn:x-cast:com.google.cast.media";
        public MediaInfo MediaInfo { get; private set; }
        public bool Playing { get; private set; }

        /// <summary>
        /// The play position is ignored, and loading always succeeds without contacting a device.
        /// </summary>
        public PendingResult<IMediaChannelResult> Load(GoogleApiClient client, MediaInfo mediaInfo, bool autoplay, long playPosition)
        {
            (MediaInfo, Playing) = (mediaInfo, autoplay);
            return new(new Result(0));
        }

        public PendingResult<IMediaChannelResult> Play(GoogleApiClient client)
        {
            Playing = MediaInfo != null;
            return new(new Result(Playing ? 0 : 1));
        }

        public PendingResult<IMediaChannelResult> RequestStatus(GoogleApiClient client) => new(new Result(0));
        /// <summary>
        /// Incoming messages are ignored, so the status RequestStatus asks for never updates
        /// MediaInfo or Playing.
        /// </summary>
        public void OnMessageReceived(CastDevice castDevice, string @namespace, string message) { }

        public interface IMediaChannelResult : IResult { }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng(double latitude, double longitude) : Java.Lang.Object
    {
        public double Latitude => latitude;
        public double Longitude => longitude;
    }
}
