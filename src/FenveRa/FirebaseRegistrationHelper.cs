using System;
using Android.Content;
using Android.Preferences;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Stands in for the push service's registration: the device's token is made once, kept in the preferences and registered with the server.
    /// </summary>
    public static class FirebaseRegistrationHelper
    {
        const string REGISTRATION_TOKEN = "firebase_registration_token";

        public static string getRegistrationToken(Context context)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
            var token = prefs.GetString(REGISTRATION_TOKEN, null);
            if (token == null)
            {
                token = Guid.NewGuid().ToString("N");
                var editor = prefs.Edit();
                editor.PutString(REGISTRATION_TOKEN, token);
                editor.Apply();
                PushNotificationRepository.Instance.sendRegistrationTokenToServer(token, BuildConfigUtil.getChannelPartnerId(), BuildConfig.productType).applySchedulers().Subscribe();
            }
            return token;
        }
    }
}
