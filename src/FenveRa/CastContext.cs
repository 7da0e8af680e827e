/*
 * Keeps one shared cast controller: a lazily created instance holds the remote media player, the
 * Google API client and the selected cast device. init registers route callbacks and polls for a
 * saved route to reselect; when a selected route matches the saved route id, the callback
 * reconnects through connectToGoogleApiClient. launchApplication and joinApplication both use
 * googleApiClient, so connectToGoogleApiClient must have built it first, and both unselect the
 * route and clear saved data when their result fails. finish removes the callbacks registered by
 * init and may clear the saved session.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Android.App;
using Android.Gms.Cast;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Runtime;
using AndroidX.MediaRouter.App;
using AndroidX.MediaRouter.Media;
using Java.Lang;
using Utilities;
using MediaRouter = AndroidX.MediaRouter.Media.MediaRouter;

namespace FenveRa
{
    public class CastContext : Java.Lang.Object
    {
        /// <summary>
        /// Created on the first getInstance call; the constructor is private, so getInstance is the
        /// only way to obtain one.
        /// </summary>
        private static CastContext instance;
        /// <summary>
        /// Set by the route-selected callback and cleared by the unselected one; together with
        /// whether the router's selected route is the default, it tells a cast session from
        /// mirroring.
        /// </summary>
        private bool routeSelected;

        private RemoteMediaPlayer mediaPlayer;
        private GoogleApiClient googleApiClient;
        private CastDevice castDevice;
        private MediaRouter.Callback mediaRouterCallback;
        private MediaRouter.Callback debugRouterCallback;
        private CastReconnectionManager reconnectManager;
        /// <summary>
        /// Subscription for the saved-route lookup in init; it is disposed when a saved route is
        /// found, when tick 5 arrives, or when init runs again.
        /// </summary>
        private IDisposable token = null;

        private CastContext()
        {
        }

        public static CastContext getInstance()
        {
            // The instance and its RemoteMediaPlayer are created together here, so getMediaPlayer
            // returns the player on every later call.
            if (instance == null)
            {
                instance = new CastContext();
                instance.mediaPlayer = new RemoteMediaPlayer();
            }

            return instance;
        }

        /// <summary>
        /// Must run before finish, which uses reconnectManager and the callbacks assigned here. The
        /// timer emits -1 at once through StartWith, then 0, 1, 2 and so on every
        /// Constants.ONE_SECOND, so the first lookup runs immediately.
        /// </summary>
        public void init(MediaRouteButton routeButton)
        {
            var mediaRouter = MediaRouter.GetInstance(Application.Context);
            reconnectManager = new CastReconnectionManager(Application.Context);
            IObservable<long> timer =
                Observable.Interval(Constants.ONE_SECOND).StartWith(-1).ObserveOn(new AndroidScheduler(new Handler()));
            // token is assigned before any tick can run, because ticks are posted to the handler
            // and not run inline, so the callbacks can dispose it. A lookup left from an earlier init stops first.
            token?.Dispose();
            token = timer.Subscribe(x =>
            {
                var savedRoute = reconnectManager.getSavedRoute(mediaRouter);
                if (savedRoute != null)
                {
                    mediaRouter.SelectRoute(savedRoute);
                    // Selecting the route fires OnRouteSelectedHandler below, which handles the
                    // reconnect, so no further lookup is needed.
                    token.Dispose();
                }
                else if (x == 5) // try for 5 seconds only
                {
                    // Ticks -1 through 5 give seven lookups, the last after six intervals; with no
                    // saved route by then, polling stops for good.
                    token.Dispose();
                }
            });
            mediaRouterCallback = new MediaRouterCallback
            {
                OnRouteSelectedHandler = (router, route) =>
                {
                    routeSelected = true;
                    // castDevice is read from the route extras here because
                    // connectToGoogleApiClient builds its CastOptions from this field.
                    castDevice = CastDevice.GetFromBundle(route.Extras);
                    // Only a route whose id equals the one saved at an earlier selection leads to
                    // a reconnect; any other route just has its id saved below.
                    if (reconnectManager.getRouteId() == route.Id)
                    {
                        var savedRoute = reconnectManager.getSavedRoute(router);
                        if (savedRoute != null)
                        {
                            var castDialog = CastDialogFragment.newInstance(reconnectManager.getCastMediaInfo());
                            var onConnectionListener = new ReconnectGoogleApiConnectionListener();
                            var castListener = new CastListener(castDialog);
                            // One ReconnectGoogleApiConnectionListener serves as both the
                            // connection listener and the failure listener.
                            this.connectToGoogleApiClient(onConnectionListener, onConnectionListener, castListener);
                        }
                    }

                    // Saved after the comparison above, so that check sees the previous
                    // selection's id rather than this one.
                    reconnectManager.saveRouteId(route.Id);
                },
                OnRouteUnselectedHandler = (router, route) =>
                {
                    routeSelected = false;
                    router.Unselect(MediaRouter.UnselectReasonDisconnected);
                    // Clearing castDevice means a later connect needs a fresh route selection;
                    // LeaveApplication is called only when a client exists and is connected.
                    castDevice = null;
                    if (googleApiClient != null && googleApiClient.IsConnected)
                    {
                        CastClass.CastApi.LeaveApplication(googleApiClient);
                    }
                }
            };

            debugRouterCallback = new DebugRouterCallback();

            var mediaRouteSelector = new MediaRouteSelector.Builder()
                .AddControlCategory(MediaControlIntent.CategoryRemotePlayback).Build();
            // Both callbacks watch routes that match the remote-playback selector, and the route
            // button below offers the same selector.
            mediaRouter.AddCallback(mediaRouteSelector, mediaRouterCallback, 4);
            mediaRouter.AddCallback(mediaRouteSelector, debugRouterCallback, 4);

            routeButton.RouteSelector = mediaRouteSelector;
        }

        public void finish()
        {
            var mediaRouter = MediaRouter.GetInstance(Application.Context);
            mediaRouter.RemoveCallback(mediaRouterCallback);
            mediaRouter.RemoveCallback(debugRouterCallback);

            // Saved data is cleared only when the reconnect manager reports the session should be
            // deleted on finish; otherwise it stays for the saved-route lookup in the next init.
            if (reconnectManager.deleteSessionOnFinish())
            {
                reconnectManager.clearData();
                System.Console.WriteLine(">>>>>>> Clearing data on finish <<<<<<");
            }
        }

        /// <summary>
        /// Builds a new client for the current castDevice and starts connecting; the outcome
        /// arrives through the given listeners, not a return value. The new client replaces
        /// whatever googleApiClient held before.
        /// </summary>
        public void connectToGoogleApiClient
        (
            GoogleApiClient.IConnectionCallbacks apiConnectionListener,
            GoogleApiClient.IOnConnectionFailedListener apiFailedListener,
            CastListener castListener
        )
        {
            var options = new Android.Gms.Cast.CastClass.CastOptions.Builder(castDevice,
                    castListener)
                .SetVerboseLoggingEnabled(true)
                .Build();
            var builder = new GoogleApiClient.Builder(Application.Context);
            builder.AddApi(CastClass.API, options)
                .AddConnectionCallbacks(apiConnectionListener)
                .AddOnConnectionFailedListener(apiFailedListener);

            googleApiClient = builder.Build();
            googleApiClient.Connect();
        }

        public void launchApplication(MediaInfo info, string appId)
        {
            // The app id is saved before launching so joinApplication can reuse it later.
            reconnectManager.saveAppId(appId);

            var launchOptions = new LaunchOptions.Builder().SetRelaunchIfRunning(true).Build();
            CastClass.CastApi.LaunchApplication(googleApiClient, appId, launchOptions)
                .SetResultCallback((Android.Gms.Cast.CastClass.IApplicationConnectionResult result) =>
                {
                    // A launch that failed or was cancelled leaves the route as a failed join does.
                    if (!result.Status.IsSuccess)
                    {
                        MediaRouter.GetInstance(Application.Context).Unselect(MediaRouter.UnselectReasonStopped);
                        reconnectManager.clearData();
                        return;
                    }

                    // The media loads with autoplay on from position 0, and Play is called in the
                    // load callback whatever r.Status holds.
                    mediaPlayer.Load(googleApiClient, info, true, 0)
                        .SetResultCallback((Android.Gms.Cast.RemoteMediaPlayer.IMediaChannelResult r) =>
                        {
                            System.Console.WriteLine("Loaded");
                            System.Console.WriteLine(r.Status);
                            mediaPlayer.Play(googleApiClient);
                        });
                    // Saving the session id lets joinApplication rejoin this session after a
                    // reconnect.
                    reconnectManager.saveSessionId(result.SessionId);
                    System.Console
                        .WriteLine(result
                            .SessionId);

                    // Registers the player as the message receiver for its own namespace on this
                    // client.
                    CastClass.CastApi.SetMessageReceivedCallbacks(googleApiClient, mediaPlayer.Namespace, mediaPlayer);
                });
        }

        public void joinApplication()
        {
            // Rejoins with the app and session ids that launchApplication saved.
            CastClass.CastApi.JoinApplication
                (
                    googleApiClient,
                    reconnectManager.getAppId(),
                    reconnectManager.getSessionId()
                ).SetResultCallback((Android.Gms.Cast.CastClass.IApplicationConnectionResult result) =>
            {
                if (result.Status.IsSuccess)
                {
                    // restore last media data in Cast Dialog
                    CastDialogEventBus.postEvent(reconnectManager.getCastMediaInfo());
                    CastClass.CastApi.SetMessageReceivedCallbacks(googleApiClient, mediaPlayer.Namespace, mediaPlayer);
                    // The status reply is requested, but the empty callback does not inspect it
                    // here.
                    mediaPlayer.RequestStatus(googleApiClient).SetResultCallback((Android.Gms.Cast.RemoteMediaPlayer.IMediaChannelResult r) => { });
                }
                else
                {
                    MediaRouter.GetInstance(Application.Context).Unselect(MediaRouter.UnselectReasonStopped);
                    reconnectManager.clearData();
                }
            });
        }

        public bool IsChromecastConnected()
        {
            var router = MediaRouter.GetInstance(Application.Context);
            // Example: with a non-default route selected, routeSelected true makes this true;
            // routeSelected false makes isMirrorCasted true instead. With the default route
            // selected, both return false.
            return router.SelectedRoute != router.DefaultRoute && routeSelected;
        }

        public bool isMirrorCasted()
        {
            MediaRouter router = MediaRouter.GetInstance(Application.Context);
            return router.SelectedRoute != router.DefaultRoute && !routeSelected;
        }

        public RemoteMediaPlayer getMediaPlayer()
        {
            return mediaPlayer;
        }

        public GoogleApiClient getApiClient()
        {
            return googleApiClient;
        }
    }
}
