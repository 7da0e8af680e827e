/*
 * Two Google API client callback handlers that act once the client connects. Each gets the shared
 * CastContext, and if it has both an API client and a media player, one rejoins the receiver
 * application and the other launches it with media info and an app id taken from an
 * ICastInfoHelper. Suspension and failure are only logged.
 */
using System;
using Android.Gms.Cast;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.OS;

namespace FenveRa
{
    public class ReconnectGoogleApiConnectionListener : Java.Lang.Object, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        public void OnConnected(Bundle connectionHint)
        {
            System.Console.WriteLine("Google API: Connected");
            CastContext castContext = CastContext.getInstance();

            GoogleApiClient apiClient = castContext.getApiClient();
            RemoteMediaPlayer mediaPlayer = castContext.getMediaPlayer();

            // Both must be non-null before joining; if either is missing, the connection is only
            // logged.
            if (apiClient != null && mediaPlayer != null)
            {
                castContext.joinApplication();
            }
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            System.Console.WriteLine("Google API: Connection Failed");
        }

        public void OnConnectionSuspended(int cause)
        {
            System.Console.WriteLine("Google API: Connection Suspended");
        }
    }

    public class GoogleApiConnectionListener : Java.Lang.Object, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        ICastInfoHelper castHelper;

        public GoogleApiConnectionListener(ICastInfoHelper castHelper)
        {
            this.castHelper = castHelper;
        }

        public void OnConnected(Bundle connectionHint)
        {
            System.Console.WriteLine("Google API: Connected");
            CastContext castContext = CastContext.getInstance();
            GoogleApiClient apiClient = castContext.getApiClient();
            RemoteMediaPlayer mediaPlayer = castContext.getMediaPlayer();

            if (apiClient != null && mediaPlayer != null)
            {
                // The helper is queried when the connection completes, not when the listener is
                // built, so the media info and app id it holds at that moment are the ones sent.
                castContext.launchApplication(castHelper.getMediaInfo(), castHelper.getAppId());
            }
        }

        public void OnConnectionSuspended(int cause)
        {
            System.Console.WriteLine("Google API: Connection Suspended");
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
            System.Console.WriteLine("Google API: Connection Failed");
        }
    }
}
