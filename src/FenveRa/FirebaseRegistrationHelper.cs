using System;
using Android.Content;
using Android.Preferences;
using Firebase.Iid;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The push service's token for this device, kept in the preferences and registered with the server whenever it is new.
    /// </summary>
    public static class FirebaseRegistrationHelper
    {
        const string REGISTRATION_TOKEN = "firebase_registration_token";

        public static string getRegistrationToken(Context context)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(context);
            var token = FirebaseInstanceId.Instance.Token;
            if (prefs.GetString(REGISTRATION_TOKEN, null) != token)
            {
                var editor = prefs.Edit();
                editor.PutString(REGISTRATION_TOKEN, token);
                editor.Apply();
                PushNotificationRepository.Instance.sendRegistrationTokenToServer(token, BuildConfigUtil.getChannelPartnerId(), BuildConfig.productType).applySchedulers().Subscribe();
            }
            return token;
        }
    }
}
