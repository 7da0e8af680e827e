/*
 * Persists a username and an encrypted password in the app's default shared preferences, handing
 * encryption and decryption to an injected routine. Saving writes the username, then stores the
 * cipher text and the IV the routine returns. Loading reads both back and asks the routine to
 * decrypt them. A failed decryption yields an empty password rather than an exception.
 */
using System;
using Android.Content;
using Android.Preferences;

namespace FenveRa
{
    public class AndroidLoginKeystore
    {
        /// <summary>
        /// Pluggable cipher: encrypt must return the IV that decrypt later needs, since the two are
        /// stored side by side.
        /// </summary>
        public interface IEncryptionRoutine
        {
            ( string cipherText, string iv) encrypt(string password);
            string decrypt(string encryptedPassword, string savedIV);
        }

        const string KEY_PASSWORD = "key_password";
        const string KEY_USERNAME = "key_username";
        const string KEY_SAVED_IV = "key_saved_iv";

        const string PROVIDER = "AndroidKeyStore";
        const string ALIAS = "Login";
        const string CIPHER_TRANSFORMATION = "AES/GCM/NoPadding";
        const string RSA_MODE = "RSA/ECB/PKCS1Padding";

        Context context;
        IEncryptionRoutine routine;
        public AndroidLoginKeystore(IEncryptionRoutine routine)
        {
            context = Android.App.Application.Context;
            this.routine = routine;
        }
        
        public void saveLoginDetails(string username, string password)
        {
            saveUsername(username);
            saveEncryptedPassword(password);
        }

        public (string username, string password) getLoginDetails()
        {
            return (loadUsername(), loadPassword());
        }

        string loadUsername()
        {
            // Returns an empty string when no username has been saved.
            return PreferenceManager.GetDefaultSharedPreferences(context).GetString(KEY_USERNAME, "");
        }

        void saveUsername(string username)
        {
            ISharedPreferencesEditor prefsEditor = PreferenceManager.GetDefaultSharedPreferences(context).Edit();
            prefsEditor.PutString(KEY_USERNAME, username);
            prefsEditor.Apply();
        }

        string loadPassword()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(context);
            string encryptedPassword = prefs.GetString(KEY_PASSWORD, "");
            string savedIV = prefs.GetString(KEY_SAVED_IV, "");
            // Missing entries reach decrypt as empty strings, and any exception from decrypt
            // becomes an empty password.
            try
            {
                return routine.decrypt(encryptedPassword, savedIV);
            }
            catch (Exception)
            {
                return "";
            }
        }

        void saveEncryptedPassword(string password)
        {
            ISharedPreferencesEditor prefsEditor = PreferenceManager.GetDefaultSharedPreferences(context).Edit();
            (string encryptedPassword, string iv) = routine.encrypt(password);
            prefsEditor.PutString(KEY_PASSWORD, encryptedPassword);
            prefsEditor.PutString(KEY_SAVED_IV, iv);
            // Cipher text and IV are committed in one Apply so they stay paired; Apply writes
            // asynchronously.
            prefsEditor.Apply();
        }
    }
}
