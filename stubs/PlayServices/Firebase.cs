// Stand-in for Firebase's instance id (the push service's client): it gives this installation's registration token, made
// once and kept in the app's storage as Firebase keeps it, until the app's data is cleared.
using System;
using Android.App;
using Android.Content;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new();

        public string Token
        {
            get
            {
                var prefs = Application.Context.GetSharedPreferences("com.google.android.gms.appid", FileCreationMode.Private);
                var token = prefs.GetString("token", null);
                if (token == null)
                {
                    token = Guid.NewGuid().ToString("N");
                    prefs.Edit().PutString("token", token).Commit();
                    Console.WriteLine("Firebase: new registration token " + token);
                }
                return token;
            }
        }
    }
}
