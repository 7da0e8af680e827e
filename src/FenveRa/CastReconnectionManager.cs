/*
 * Stores what is needed to rejoin a Cast session in the context's default shared preferences:
 * route id, session id, app id, and media info as JSON. It can then find the saved route again
 * among a MediaRouter's routes. Each save also clears a static flag that callers read through
 * deleteSessionOnFinish. clearData removes the stored keys but leaves that flag as it is.
 */
using System;
using Android.Content;
using Android.Preferences;
using AndroidX.MediaRouter.Media;
using Newtonsoft.Json;

namespace FenveRa
{
    public class CastReconnectionManager
    {
        private const String KEY_ROUTE_ID = "key_route_id";
        private const String KEY_SESSION_ID = "key_session_id";
        private const String KEY_TITLE = "key_title";
        private const String KEY_THUMB_URL = "key_thumb_url";
        private const String KEY_MEDIA_INFO = "key_media_info";
        private const String KEY_APP_ID = "key_app_id";

        /// <summary>
        /// Static, so a save through any instance sets it false for all instances; it starts true
        /// and nothing here sets it back.
        /// </summary>
        static bool clearSessionOnFinish = true;

        Context ctx;

        public CastReconnectionManager(Context ctx)
        {
            this.ctx = ctx;
        }

        /// <summary>
        /// Returns a route only when the route, session and app ids are all non-empty and the media
        /// info deserializes to non-null; the first route whose Id equals the saved route id is
        /// returned. Example: a saved route id with an empty app id gives null without scanning any
        /// routes.
        /// </summary>
        public MediaRouter.RouteInfo getSavedRoute(MediaRouter router)
        {
            bool hasNoRouteId = String.IsNullOrEmpty(getRouteId());
            bool hasNoSessionId = String.IsNullOrEmpty(getSessionId());
            bool hasNoAppId = String.IsNullOrEmpty(getAppId());
            bool hasNoMediaInfo = getCastMediaInfo() == null;

            if (!hasNoRouteId && !hasNoSessionId && !hasNoAppId && !hasNoMediaInfo)
            {
                foreach (MediaRouter.RouteInfo route in router.Routes)
                {
                    // The saved route id is read from preferences again for each route compared.
                    if (getRouteId() == route.Id)
                    {
                        return route;
                    }
                }
            }

            return null;
        }

        public void saveAppId(String appId)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ctx).Edit();
            editor.PutString(KEY_APP_ID, appId);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so a later getAppId sees the new value.
            editor.Apply();
            clearSessionOnFinish = false;
        }

        public String getAppId()
        {
            return PreferenceManager.GetDefaultSharedPreferences(ctx).GetString(KEY_APP_ID, "");
        }

        public void saveCastMediaInfo(CastMediaModel info)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ctx).Edit();
            String mediaInfo = JsonConvert.SerializeObject(info);
            editor.PutString(KEY_MEDIA_INFO, mediaInfo);
            editor.Apply();
            clearSessionOnFinish = false;
        }

        public CastMediaModel getCastMediaInfo()
        {
            String json = PreferenceManager.GetDefaultSharedPreferences(ctx).GetString(KEY_MEDIA_INFO, "");
            // A null result here makes getSavedRoute report that there is no saved route.
            return JsonConvert.DeserializeObject<CastMediaModel>(json);
        }

        public void saveRouteId(String routeId)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ctx).Edit();
            editor.PutString(KEY_ROUTE_ID, routeId);
            editor.Apply();
            clearSessionOnFinish = false;
        }

        public String getRouteId()
        {
            return PreferenceManager.GetDefaultSharedPreferences(ctx).GetString(KEY_ROUTE_ID, "");
        }

        public void saveSessionId(String sessionId)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ctx).Edit();
            editor.PutString(KEY_SESSION_ID, sessionId);
            editor.Apply();
            clearSessionOnFinish = false;
        }

        public String getSessionId()
        {
            return PreferenceManager.GetDefaultSharedPreferences(ctx).GetString(KEY_SESSION_ID, "");
        }

        public void clearData()
        {
            // All six keys are removed in one edit, so getSavedRoute returns null afterwards until
            // every value is saved again.
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(ctx).Edit();
            editor.Remove(KEY_ROUTE_ID);
            editor.Remove(KEY_SESSION_ID);
            editor.Remove(KEY_TITLE);
            editor.Remove(KEY_THUMB_URL);
            editor.Remove(KEY_MEDIA_INFO);
            editor.Remove(KEY_APP_ID);
            editor.Apply();
            System.Console.WriteLine(">>>>>>> CHROMECAST DATA CLEARED <<<<<<<");
        }

        /// <summary>
        /// Stays true until any save method has run on any instance.
        /// </summary>
        public bool deleteSessionOnFinish()
        {
            return clearSessionOnFinish;
        }
    }
}
