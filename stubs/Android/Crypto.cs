// Stand-in for java.security, javax.crypto and the Android keystore: hands on to System.Security.Cryptography, keys kept in the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using Java.Security;
using Java.Security.Spec;
using Javax.Crypto;
using Javax.Crypto.Spec;

namespace Java.Security.Spec
{
    public interface IAlgorithmParameterSpec { }
}

namespace Java.Security.Cert
{
    public class Certificate(IPublicKey key) : Java.Lang.Object
    {
        public IPublicKey PublicKey => key;
    }
}

namespace Java.Security
{
    public interface IKey { }
    public interface IPrivateKey : IKey { }
    public interface IPublicKey : IKey { }
    public interface IProtectionParameter { }

    class RsaKey(RSA rsa) : Java.Lang.Object, IPrivateKey, IPublicKey
    {
        public RSA Rsa => rsa;
    }

    public class KeyPair(IPublicKey pub, IPrivateKey priv) : Java.Lang.Object
    {
        public IPublicKey Public => pub;
        public IPrivateKey Private => priv;
    }

    public class KeyStore : Java.Lang.Object
    {
        public interface ILoadStoreParameter { }
        public abstract class Entry : Java.Lang.Object { }
        public class SecretKeyEntry(ISecretKey key) : Entry { public ISecretKey SecretKey => key; }
        public class PrivateKeyEntry(IPrivateKey key, Cert.Certificate cert) : Entry
        {
            public IPrivateKey PrivateKey => key;
            public Cert.Certificate Certificate => cert;
        }

        /// <summary>
        /// The type is ignored and Load does nothing; entries live as Base64 in a JSON file in the
        /// device's data folder, unlike Android, which holds keystore keys inside the keystore and
        /// never hands their bytes out.
        /// </summary>
        public static KeyStore GetInstance(string type) => new();
        public void Load(ILoadStoreParameter param) { }

        public Entry GetEntry(string alias, IProtectionParameter protParam)
        {
            var e = AndroidKeyStore.Get(alias);
            if (e == null) return null;
            var data = Convert.FromBase64String(e[1]);
            if (e[0] == "AES") return new SecretKeyEntry(new SecretKeySpec(data, "AES"));
            var rsa = RSA.Create();
            rsa.ImportRSAPrivateKey(data, out _);
            var key = new RsaKey(rsa);
            return new PrivateKeyEntry(key, new Cert.Certificate(key));
        }
    }

    static class AndroidKeyStore
    {
        static string FilePath => Path.Combine(Android.Device.Current.DataDir, "keystore.json");

        static Dictionary<string, string[]> Read() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new();

        public static string[] Get(string alias)
        {
            lock (typeof(AndroidKeyStore)) return Read().GetValueOrDefault(alias);
        }

        public static void Put(string alias, string kind, byte[] data)
        {
            lock (typeof(AndroidKeyStore))
            {
                var all = Read();
                all[alias] = [kind, Convert.ToBase64String(data)];
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
        }
    }

    public class KeyPairGenerator : Java.Lang.Object
    {
        string alias;
        /// <summary>
        /// The algorithm and provider are ignored; GenerateKeyPair always makes a 2048-bit RSA
        /// pair.
        /// </summary>
        public static KeyPairGenerator GetInstance(string algorithm, string provider) => new();
        public void Initialize(IAlgorithmParameterSpec spec) => alias = (spec as Android.Security.KeyPairGeneratorSpec)?.Alias;

        public KeyPair GenerateKeyPair()
        {
            var rsa = RSA.Create(2048);
            if (alias != null) AndroidKeyStore.Put(alias, "RSA", rsa.ExportRSAPrivateKey());
            var key = new RsaKey(rsa);
            return new KeyPair(key, key);
        }
    }

    public class SecureRandom : Java.Lang.Object
    {
        public void NextBytes(byte[] bytes) => RandomNumberGenerator.Fill(bytes);
    }
}

namespace Javax.Security.Auth.X500
{
    public class X500Principal(string name) : Java.Lang.Object;
}

namespace Javax.Crypto
{
    public interface ISecretKey : IKey
    {
        byte[] GetEncoded();
    }

    public enum CipherMode { EncryptMode = 1, DecryptMode = 2 }

    public class Cipher : Java.Lang.Object
    {
        readonly string transformation;
        bool encrypt;
        IKey key;
        byte[] iv;

        Cipher(string transformation) => this.transformation = transformation.ToUpperInvariant();
        public static Cipher GetInstance(string transformation) => new(transformation);
        public static Cipher GetInstance(string transformation, string provider) => new(transformation);

        public void Init(CipherMode mode, IKey key) => Init(mode, key, null);

        public void Init(CipherMode mode, IKey key, IAlgorithmParameterSpec spec)
        {
            encrypt = mode == CipherMode.EncryptMode;
            this.key = key;
            iv = (spec as GCMParameterSpec)?.GetIV() ?? (transformation.Contains("/GCM/") ? RandomNumberGenerator.GetBytes(12) : null);
        }

        public byte[] GetIV() => iv;

        public byte[] DoFinal(byte[] input)
        {
            if (key is RsaKey rsa)
                return encrypt ? rsa.Rsa.Encrypt(input, RSAEncryptionPadding.Pkcs1) : rsa.Rsa.Decrypt(input, RSAEncryptionPadding.Pkcs1);
            var secret = ((ISecretKey)key).GetEncoded();
            if (transformation.StartsWith("AES/GCM/"))
            {
                // The tag is always 16 bytes; the tag length in GCMParameterSpec is ignored.
                using var gcm = new AesGcm(secret, 16);
                if (encrypt)
                {
                    var cipherText = new byte[input.Length];
                    var tag = new byte[16];
                    gcm.Encrypt(iv, input, cipherText, tag);
                    return [.. cipherText, .. tag];
                }
                var plain = new byte[input.Length - 16];
                gcm.Decrypt(iv, input.AsSpan(0, plain.Length), input.AsSpan(plain.Length), plain);
                return plain;
            }
            if (!transformation.StartsWith("AES/ECB/")) throw new NotSupportedException(transformation);
            using var aes = Aes.Create();
            aes.Key = secret;
            return encrypt ? aes.EncryptEcb(input, PaddingMode.PKCS7) : aes.DecryptEcb(input, PaddingMode.PKCS7);
        }
    }

    public class KeyGenerator : Java.Lang.Object
    {
        string provider, alias;
        public static KeyGenerator GetInstance(string algorithm, string provider) => new() { provider = provider };
        public void Init(IAlgorithmParameterSpec spec) => alias = (spec as Android.Security.Keystore.KeyGenParameterSpec)?.KeystoreAlias;

        public ISecretKey GenerateKey()
        {
            var bytes = RandomNumberGenerator.GetBytes(32);
            // The key is always 256 bits, and it is stored only for the AndroidKeyStore provider
            // with an alias.
            if (provider == "AndroidKeyStore" && alias != null) AndroidKeyStore.Put(alias, "AES", bytes);
            return new SecretKeySpec(bytes, "AES");
        }
    }

    public class CipherOutputStream(Stream output, Cipher cipher) : Java.Lang.Object
    {
        readonly MemoryStream buffer = new();
        public void Write(byte[] bytes) => buffer.Write(bytes);
        /// <summary>
        /// Everything is encrypted only at Close, and the underlying stream is left open, unlike
        /// Java, which encrypts as it writes and closes the wrapped stream.
        /// </summary>
        public void Close() => output.Write(cipher.DoFinal(buffer.ToArray()));
    }

    public class CipherInputStream(Stream input, Cipher cipher) : Java.Lang.Object
    {
        byte[] plain;
        int next;

        public int Read()
        {
            if (plain == null)
            {
                var all = new MemoryStream();
                input.CopyTo(all);
                plain = cipher.DoFinal(all.ToArray());
            }
            return next < plain.Length ? plain[next++] : -1;
        }
    }
}

namespace Javax.Crypto.Spec
{
    public class GCMParameterSpec(int tagLengthBits, byte[] iv) : Java.Lang.Object, IAlgorithmParameterSpec
    {
        public byte[] GetIV() => iv;
    }

    public class SecretKeySpec(byte[] key, string algorithm) : Java.Lang.Object, ISecretKey
    {
        public byte[] GetEncoded() => key;
    }
}

namespace Android.Security
{
    public class KeyPairGeneratorSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        public string Alias { get; private set; }

        public class Builder(Android.Content.Context context) : Java.Lang.Object
        {
            readonly KeyPairGeneratorSpec spec = new();
            public Builder SetAlias(string alias) { spec.Alias = alias; return this; }
            /// <summary>
            /// Subject, serial number and dates are dropped here, unlike Android, which puts them
            /// on the key's certificate.
            /// </summary>
            public Builder SetSubject(Javax.Security.Auth.X500.X500Principal subject) => this;
            public Builder SetSerialNumber(Java.Math.BigInteger serial) => this;
            public Builder SetStartDate(Java.Util.Date date) => this;
            public Builder SetEndDate(Java.Util.Date date) => this;
            public KeyPairGeneratorSpec Build() => spec;
        }
    }
}

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose { Encrypt = 1, Decrypt = 2 }

    public static class KeyProperties
    {
        public const string BlockModeGcm = "GCM";
        public const string EncryptionPaddingNone = "NoPadding";
    }

    public class KeyGenParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        public string KeystoreAlias { get; private init; }

        public class Builder(string alias, KeyStorePurpose purposes) : Java.Lang.Object
        {
            /// <summary>
            /// Block modes, paddings and the randomization setting are not kept or enforced here,
            /// unlike Android.
            /// </summary>
            public Builder SetBlockModes(params string[] modes) => this;
            public Builder SetEncryptionPaddings(params string[] paddings) => this;
            public Builder SetRandomizedEncryptionRequired(bool required) => this;
            public KeyGenParameterSpec Build() => new() { KeystoreAlias = alias };
        }
    }
}
