/*
 * Stores every setting as a string in one shared preferences file; other types are turned into
 * strings on the way in. Booleans are saved with ToString as "True" or "False" and read back by
 * comparing with bool.TrueString, so a missing or other value reads as false. Objects go through
 * Newtonsoft JSON. Because putString with null deletes the key, saving a null object clears it.
 * One instance is made on first getInstance and shared after that.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Preferences;
using Newtonsoft.Json;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The app's settings in the device's default shared preferences; objects are kept as JSON.
    /// </summary>
    public class PreferencesHelperAndroid : IPreferenceHelper
    {
        public const string CHANNEL_COUNT = "channel_count";
        private const string CLIENT_ID = "norsania_client_id", CLIENT_SECRET = "norsania_client_secret", AUTH_RESULT = "norsania_auth_result",
            TOKEN_EXPIRATION = "norsania_token_expiration", ROSTER_URL = "norsania_roster_url", MYCALENDAR = "norsania_mycalendar",
            UNIQUE_ID = "norsania_unique_id", SITE_SECRET = "norsania_site_secret", FAVOURITE_STORE = "favourite_store",
            FAVOURITE_REGION = "favourite_region", NOTIFICATION_HELPER = "notification_helper_shown", ACCOUNT = "account", AUTO_LOGIN = "auto_login";

        /// <summary>
        /// Created on the first getInstance call and returned by every later one.
        /// </summary>
        private static PreferencesHelperAndroid instance;
        /// <summary>
        /// Uses the application context, not an activity, so the helper can outlive any single
        /// screen.
        /// </summary>
        private readonly ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);

        public static PreferencesHelperAndroid getInstance()
        {
            return instance ??= new PreferencesHelperAndroid();
        }

        public string getString(string key)
        {
            // Gives null when the key is missing.
            return preferences.GetString(key, null);
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public void putString(string key, string value)
        {
            var editor = preferences.Edit();
            if (value == null)
            {
                editor.Remove(key);
            }
            else
            {
                editor.PutString(key, value);
            }
            // Apply updates the in-memory values at once and writes them to disk in the
            // background.
            editor.Apply();
        }

        private T getObject<T>(string key)
        {
            var json = getString(key);
            // A missing key gives default(T), which is null for class types.
            return json == null ? default : JsonConvert.DeserializeObject<T>(json);
        }

        private void putObject(string key, object value)
        {
            putString(key, value == null ? null : JsonConvert.SerializeObject(value));
        }

        public string getClientId() { return getString(CLIENT_ID); }
        public string getClientSecret() { return getString(CLIENT_SECRET); }
        public void saveClientId(string clientId) { putString(CLIENT_ID, clientId); }
        public void saveClientSecret(string clientSecret) { putString(CLIENT_SECRET, clientSecret); }
        public string getRosterUrl() { return getString(ROSTER_URL); }
        public void saveRosterUrl(string url) { putString(ROSTER_URL, url); }
        public string getMycalendar() { return getString(MYCALENDAR); }
        public void saveMycalendar(string token) { putString(MYCALENDAR, token); }
        public void saveUniqueId(string uniqueId) { putString(UNIQUE_ID, uniqueId); }
        public void saveSiteSecret(string siteSecret) { putString(SITE_SECRET, siteSecret); }
        /// <summary>
        /// Only the exact text "True" that SaveAuthResult writes counts as authenticated.
        /// </summary>
        public bool GetAuthResult() { return getString(AUTH_RESULT) == bool.TrueString; }
        public void SaveAuthResult(bool isAuthenticated) { putString(AUTH_RESULT, isAuthenticated.ToString()); }

        /// <summary>
        /// Never saved means already expired.
        /// </summary>
        public DateTime getAccessTokenExpiration()
        {
            // Parses the round-trip "o" text with the invariant culture and keeps its Kind. A
            // missing or unreadable value gives DateTime.MinValue, which is earlier than any real
            // time.
            return DateTime.TryParse(getString(TOKEN_EXPIRATION), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var expiration) ? expiration : DateTime.MinValue;
        }

        public void saveAccessTokenExpiration(DateTime expiration)
        {
            // The "o" format keeps the fraction of a second and the Z or offset, so
            // getAccessTokenExpiration reads back the same instant.
            putString(TOKEN_EXPIRATION, expiration.ToString("o"));
        }

        public void deleteNorsaniaDetails()
        {
            // Clears only the Norsania keys; favourite store and region, the notification helper
            // flag, channel count, account and auto login are left alone.
            foreach (var key in new[] { CLIENT_ID, CLIENT_SECRET, AUTH_RESULT, TOKEN_EXPIRATION, ROSTER_URL, MYCALENDAR, UNIQUE_ID, SITE_SECRET })
            {
                putString(key, null);
            }
        }

        public (LocatorResult, LocatorRegion) getFavouriteStore()
        {
            // Each part is read on its own, so one can be null while the other is not.
            return (getObject<LocatorResult>(FAVOURITE_STORE), getObject<LocatorRegion>(FAVOURITE_REGION));
        }

        public void setFavouriteStore(LocatorResult store, LocatorRegion region)
        {
            // Each part is written with its own Apply, and a null part removes its key.
            putObject(FAVOURITE_STORE, store);
            putObject(FAVOURITE_REGION, region);
        }

        public bool hasNotificationHelperBeenShown() { return getString(NOTIFICATION_HELPER) == bool.TrueString; }
        public void updateNotificationHelperShown(bool shown) { putString(NOTIFICATION_HELPER, shown.ToString()); }

        public int getChannelCount()
        {
            // A missing or non-numeric value gives 0.
            return int.TryParse(getString(CHANNEL_COUNT), out var count) ? count : 0;
        }

        /// <summary>
        /// Stored as JSON; a null account removes the key.
        /// </summary>
        public void saveAccount(Account account) { putObject(ACCOUNT, account); }
        public void saveAutoLoginEnabled(bool enabled) { putString(AUTO_LOGIN, enabled.ToString()); }
    }
}
