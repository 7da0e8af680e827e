/*
 * Three implementations of AndroidLoginKeystore.IEncryptionRoutine turn a password string into a
 * Base64 ciphertext plus a second string, and turn that pair back into the password. The first
 * keeps an AES-GCM key in the Android key store and returns the IV as the second string. The
 * second keeps a random AES key in default shared preferences, wrapped by an RSA key pair held in
 * the key store, and returns null as the second string. The third derives its AES key and IV from
 * a random hex password with PBKDF2 and returns that password as the second string, so the caller
 * must store it to decrypt.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

using Java.Security;
using Java.Util;
using Java.IO;
using Java.Math;

using Javax.Crypto;
using Javax.Crypto.Spec;
using Javax.Security.Auth.X500;

using Android.Security.Keystore;
using Android.Preferences;
using Android.Security;
using System.Runtime.CompilerServices;

using Base64 = Android.Util.Base64;
using CipherMode = Javax.Crypto.CipherMode;

namespace FenveRa
{
    //This version uses the newest Android Keystore API
    public class RandomAesEncryptionRoutine : AndroidLoginKeystore.IEncryptionRoutine
    {
        /// <summary>
        /// Both key-store routines use this same alias, so the kind of entry stored under it (a
        /// secret key or a key pair) decides which routine's cast succeeds.
        /// </summary>
        const string PROVIDER = "AndroidKeyStore";
        const string ALIAS = "Login";
        const string CIPHER_TRANSFORMATION = "AES/GCM/NoPadding";

        public string decrypt(string encryptedPassword, string savedIV)
        {
            var encrypted = Base64.Decode(encryptedPassword, Base64Flags.Default);
            var IV = Base64.Decode(savedIV, Base64Flags.Default);

            // Get the secret key
            KeyStore keyStore = KeyStore.GetInstance(PROVIDER);
            // The key store has to be loaded before GetEntry can read from it, and AndroidKeyStore
            // takes no load parameter.
            keyStore.Load(null);
            KeyStore.SecretKeyEntry secretKeyEntry = (KeyStore.SecretKeyEntry)keyStore.GetEntry(ALIAS, null);
            var secretKey = secretKeyEntry.SecretKey;

            // Decrypt
            var cipher = Cipher.GetInstance(CIPHER_TRANSFORMATION);
            // The IV must be the one encrypt returned, and the 128-bit tag length must match the
            // tag appended during encryption; a mismatch or an altered ciphertext makes DoFinal
            // throw rather than return wrong text.
            var spec = new Javax.Crypto.Spec.GCMParameterSpec(128, IV);
            cipher.Init(CipherMode.DecryptMode, secretKey, spec);
            byte[] plainBytes = cipher.DoFinal(encrypted);

            return System.Text.Encoding.UTF8.GetString(plainBytes);
        }

        /// <summary>
        /// Each call generates a new key under the alias, replacing the previous entry, so decrypt
        /// works only with the pair from the most recent encrypt call.
        /// </summary>
        public (string, string) encrypt(string password)
        {
            KeyGenerator keyGenerator = KeyGenerator.GetInstance("AES", PROVIDER);
            var builder = new KeyGenParameterSpec.Builder(ALIAS, KeyStorePurpose.Encrypt | KeyStorePurpose.Decrypt);
            KeyGenParameterSpec keyGenSpec = builder.SetBlockModes(KeyProperties.BlockModeGcm)
                .SetEncryptionPaddings(KeyProperties.EncryptionPaddingNone)
                .SetRandomizedEncryptionRequired(false)
                .Build();
            keyGenerator.Init(keyGenSpec);
            var secretKey = keyGenerator.GenerateKey();

            var cipher = Cipher.GetInstance(CIPHER_TRANSFORMATION);
            // No IV is passed, so the cipher picks one at Init; it is read back right away and
            // returned Base64-encoded as the second value for decrypt.
            cipher.Init(CipherMode.EncryptMode, secretKey);
            byte[] IV = cipher.GetIV();
            byte[] encrtyptedPassword = cipher.DoFinal(Encoding.UTF8.GetBytes(password));

            return (Base64.EncodeToString(encrtyptedPassword, Base64Flags.Default), Base64.EncodeToString(IV, Base64Flags.Default));
        }
    }

    //This version is Deprecated
    public class RsaEncryptionRoutine : AndroidLoginKeystore.IEncryptionRoutine
    {
        const string KEY_AES_KEY = "key_aes_key";
        const string KEY_RSA_KEY = "key_rsa_key";

        const string PROVIDER = "AndroidKeyStore";
        const string ALIAS = "Login";
        const string RSA_MODE = "RSA/ECB/PKCS1Padding";
        const string AES_MODE = "AES/ECB/PKCS7Padding";



        Context context;

        /// <summary>
        /// The constructor makes sure a wrapped AES key exists in preferences before encrypt or
        /// decrypt runs, so both can rely on it.
        /// </summary>
        public RsaEncryptionRoutine(Context context)
        {
            this.context = context;

            createAesKey();
        }

        /// <summary>
        /// The second value is null because this mode uses no IV, and decrypt ignores its savedIV
        /// argument.
        /// </summary>
        public (string, string) encrypt(string password)
        {
            var cipher = Cipher.GetInstance(AES_MODE, "BC");
            cipher.Init(CipherMode.EncryptMode, getSecretKey());
            var encryptedBytes = cipher.DoFinal(Encoding.UTF8.GetBytes(password));

            return (Base64.EncodeToString(encryptedBytes, Base64Flags.Default), null);
        }

        public string decrypt(string encryptedPassword, string savedIV)
        {
            var cipher = Cipher.GetInstance(AES_MODE, "BC");
            cipher.Init(CipherMode.DecryptMode, getSecretKey());
            var decodedBytes = cipher.DoFinal(Base64.Decode(encryptedPassword, Base64Flags.Default));

            return Encoding.UTF8.GetString(decodedBytes);
        }

        /// <summary>
        /// The AES key is stored only in RSA-encrypted form, so each call reads it from preferences
        /// and unwraps it with the key-store private key.
        /// </summary>
        private IKey getSecretKey()
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            var aesKey = Base64.Decode(preferences.GetString(KEY_AES_KEY, null), Base64Flags.Default);
            return new SecretKeySpec(rsaDecrypt(aesKey), "AES");
        }


        /// <summary>
        /// A key is created only when none is saved yet: 16 random bytes (a 128-bit AES key) are
        /// RSA-encrypted and saved as Base64, and later constructions reuse that saved value.
        /// </summary>
        private void createAesKey()
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            string savedAESKey = preferences.GetString(KEY_AES_KEY, null);

            if(savedAESKey == null)
            {
                var secureRandom = new SecureRandom();
                var newAesKey = new byte[16];
                secureRandom.NextBytes(newAesKey);

                savedAESKey = Base64.EncodeToString(rsaEncrypt(newAesKey), Base64Flags.Default);
                var edit = preferences.Edit();
                edit.PutString(KEY_AES_KEY, savedAESKey);
                // Commit writes synchronously, so the key is saved before the constructor returns.
                edit.Commit();
            }
        }

        private void generateRsaKeyPairs()
        {
            // The key pair's certificate is valid from the current time until 30 years later.
            Calendar start = Calendar.Instance;
            Calendar end = Calendar.Instance;
            end.Add(CalendarField.Year, 30);

            // The alias literal must stay equal to ALIAS, because rsaEncrypt and rsaDecrypt look
            // the pair up by ALIAS.
            var builder = new KeyPairGeneratorSpec.Builder(context)
                .SetAlias("Login")
                .SetSubject(new X500Principal("CN=Login"))
                .SetSerialNumber(BigInteger.Ten)
                .SetStartDate(start.Time)
                .SetEndDate(end.Time);

            KeyPairGeneratorSpec spec = builder.Build();

            var kpGen = KeyPairGenerator.GetInstance("RSA", "AndroidKeyStore");
            kpGen.Initialize(spec);
            kpGen.GenerateKeyPair();
        }

        private byte[] rsaEncrypt(byte[] secret)
        {
            var keyStore = KeyStore.GetInstance(PROVIDER);
            keyStore.Load(null);
            KeyStore.PrivateKeyEntry entry = (KeyStore.PrivateKeyEntry)keyStore.GetEntry(ALIAS, null);
            // A missing pair is generated on first use and then read again from the same loaded
            // key store.
            if (entry == null)
            {
                generateRsaKeyPairs();
                entry = (KeyStore.PrivateKeyEntry)keyStore.GetEntry(ALIAS, null);
            }

            var inCipher = Cipher.GetInstance(RSA_MODE, "AndroidOpenSSL");
            // Encryption needs only the public key from the entry's certificate; the private key
            // is used in rsaDecrypt.
            inCipher.Init(CipherMode.EncryptMode, entry.Certificate.PublicKey);

            MemoryStream outputStream = new MemoryStream();
            CipherOutputStream cipherOutputStream = new CipherOutputStream(outputStream, inCipher);

            cipherOutputStream.Write(secret);
            // Closing the cipher stream runs the final cipher step and writes the RSA block, so
            // the memory stream is read only after Close.
            cipherOutputStream.Close();
            return outputStream.ToArray();
        }

        private byte[] rsaDecrypt(byte[] encrypted)
        {
            var keyStore = KeyStore.GetInstance(PROVIDER);
            keyStore.Load(null);
            KeyStore.PrivateKeyEntry entry = (KeyStore.PrivateKeyEntry)keyStore.GetEntry(ALIAS, null);

            var outCipher = Cipher.GetInstance(RSA_MODE, "AndroidOpenSSL");
            outCipher.Init(CipherMode.DecryptMode, entry.PrivateKey);

            var cipherInputStream = new CipherInputStream(new MemoryStream(encrypted), outCipher);
            var values = new List<byte>();
            int nextByte;
            // Reads decrypted bytes one at a time until the stream reports the end with -1, then
            // copies the list into an array; the 16-byte wrapped key comes back as 16 bytes.
            while ((nextByte = cipherInputStream.Read()) != -1)
            {
                values.Add((byte)nextByte);
            }

            byte[] bytes = new byte[values.Count];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = values[i];
            }
            return bytes;
        }
    }

    public class AesEncryptionRoutine : AndroidLoginKeystore.IEncryptionRoutine
    {
        /// <summary>
        /// 32 bytes give a 256-bit AES key.
        /// </summary>
        private static readonly int KEY_BYTE_SIZE = 32;
        /// <summary>
        /// 16 bytes match the 128-bit AES block size needed for the IV.
        /// </summary>
        private static readonly int IV_BYTE_SIZE = 16;
        //The salt can be any byte array you want, as long as it is the same every time you encrypt and decrypt and as long as it never changes.
        private static readonly byte[] SALT = Encoding.UTF8.GetBytes("YOUR_SALT_HERE");

        /// <summary>
        /// Each call makes a new random password, so the returned password is the only way to
        /// decrypt this ciphertext and has to be saved with it.
        /// </summary>
        public (string, string) encrypt(string clearText)
        {
            var passwordBytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(passwordBytes);
            }
            // BitConverter gives hyphen-separated hex such as "0A-FF"; removing the hyphens leaves
            // 32 uppercase hex characters for 16 bytes, for example bytes 0x0A,0xFF become "0AFF".
            string clearPassword = BitConverter.ToString(passwordBytes).Replace("-", "");
            // This UTF-16 encoding must match Encoding.Unicode in decrypt, or the text comes back
            // garbled.
            var plainText = Encoding.Unicode.GetBytes(clearText);

            using (var aes = Aes.Create())
            {
                var deriveBytes = new Rfc2898DeriveBytes(clearPassword, SALT);
                // Successive GetBytes calls continue one derived stream, so the key is the first
                // 32 bytes and the IV the next 16; decrypt makes the same two calls in the same
                // order to get the same key and IV.
                aes.Key = deriveBytes.GetBytes(KEY_BYTE_SIZE);
                aes.IV = deriveBytes.GetBytes(IV_BYTE_SIZE);

                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(plainText, 0, plainText.Length);
                        // Closing the crypto stream writes the final padded block, so ms is read
                        // only afterwards.
                        cs.Close();
                    }
                    string encrypted = Convert.ToBase64String(ms.ToArray());
                    return (encrypted, clearPassword);
                }
            }
        }

        /// <summary>
        /// encryptionKey must be the hex password returned by encrypt; with the same SALT it
        /// rebuilds the same key and IV.
        /// </summary>
        public string decrypt(string encryptedPassword, string encryptionKey)
        {
            // Base64 encoding can unfortunately add " " spaces for a base 64 string with
            // certain encryptedPassword characters that include characters like '+'
            encryptedPassword = encryptedPassword.Replace(" ", "+");

            var cipherBytes = Convert.FromBase64String(encryptedPassword);

            using (var aes = Aes.Create())
            {
                var deriveBytes = new Rfc2898DeriveBytes(encryptionKey, SALT);
                aes.Key = deriveBytes.GetBytes(KEY_BYTE_SIZE);
                aes.IV = deriveBytes.GetBytes(IV_BYTE_SIZE);

                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    return Encoding.Unicode.GetString(ms.ToArray());
                }
            }
        }
    }
}
