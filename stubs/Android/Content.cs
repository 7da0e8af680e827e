// Stand-in for Android.Content (Context, Intent, broadcasts, shared preferences, resources), Android.Preferences and Android.Net.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";

        public Resources Resources => Device.Current.Resources;
        public AssetManager Assets { get; } = new();
        public Java.IO.File FilesDir => new(Device.Current.FilesDir);
        public string PackageName => Device.Current.App?.GetName().Name;
        public PM.PackageManager PackageManager { get; } = new();

        /// <summary>
        /// Only the connectivity and input-method names give a service here; any other name gives
        /// null, including names Android supports.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            ConnectivityService => new Net.ConnectivityManager(),
            InputMethodService => new Views.InputMethods.InputMethodManager(),
            _ => null,
        };

        public void StartActivity(Intent intent) => Device.Current.Post(() => Device.Current.Start(intent));
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public void StartService(Intent intent) => Device.Current.Post(() => Device.Current.StartService(intent));
        public void SendBroadcast(Intent intent) => Device.Current.Post(() => Device.Current.Deliver(intent));
        /// <summary>
        /// A receiver that was never registered is silently ignored here, unlike Android, which
        /// throws IllegalArgumentException.
        /// </summary>
        public void UnregisterReceiver(BroadcastReceiver receiver) => Device.Current.Receivers.RemoveAll(r => r.receiver == receiver);

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.Current.Receivers.Add((receiver, filter, this));
            // Always null here, even for a sticky broadcast, unlike Android, which returns the
            // last sticky intent that matches the filter.
            return null;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            SharedPreferences.Open(System.IO.Path.Combine(Device.Current.DataDir, "shared_prefs", name + ".json"));
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000, ClearTask = 0x8000 }

    public enum IntentUriType { Scheme = 1 }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionInsert = "android.intent.action.INSERT";

        public Intent() { }
        public Intent(string action) => Action = action;
        public Intent(string action, Uri uri) : this(action) => Data = uri;
        public Intent(Context context, Type type) => ComponentType = type;

        public string Action { get; set; }
        public Uri Data { get; private set; }
        public Type ComponentType { get; }
        public Bundle Extras { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetData(Uri uri) { Data = uri; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        Intent Put(string key, object value) { (Extras ??= new())[key] = value; return this; }
        public Intent PutExtra(string key, string value) => Put(key, value);
        public Intent PutExtra(string key, int value) => Put(key, value);
        public Intent PutExtra(string key, long value) => Put(key, value);
        public Intent PutExtra(string key, bool value) => Put(key, value);

        public Intent PutExtras(Bundle extras)
        {
            foreach (var key in extras.KeySet()) Put(key, extras[key]);
            return this;
        }

        public Intent PutExtras(Intent src) => src.Extras == null ? this : PutExtras(src.Extras);

        public string GetStringExtra(string key) => Extras?.GetString(key);

        // intent://host/path#Intent;scheme=https;S.key=value;end (the extras end with "end", or the URI is malformed)
        public static Intent ParseUri(string uri, IntentUriType flags)
        {
            var intent = new Intent(ActionView);
            var hash = uri.IndexOf("#Intent;", StringComparison.Ordinal);
            if (hash >= 0 && uri.IndexOf(";end", hash + 7, StringComparison.Ordinal) < 0) throw new Java.Net.URISyntaxException(uri, "uri end not found");
            var target = hash < 0 ? uri : uri[..hash];
            if (hash >= 0)
                foreach (var part in uri[(hash + 8)..].Split(';'))
                {
                    var eq = part.IndexOf('=');
                    if (eq < 0) continue;
                    var (key, value) = (part[..eq], System.Uri.UnescapeDataString(part[(eq + 1)..]));
                    if (key == "scheme") target = value + target[target.IndexOf(':')..];
                    else if (key == "action") intent.Action = value;
                    else if (key.StartsWith("S.")) intent.PutExtra(key[2..], value);
                }
            return intent.SetData(Uri.Parse(target));
        }

        /// <summary>
        /// Gives the activity type's name, or the action, data and text extra, rather than
        /// Android's "Intent { act=... }" form.
        /// </summary>
        public override string ToString() => ComponentType?.Name ?? $"{Action} {Data}{GetStringExtra(ExtraText)}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new();
        public void AddAction(string action) => actions.Add(action);
        public bool HasAction(string action) => actions.Contains(action);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ActivityNotFoundException(string message = null) : Java.Lang.RuntimeException(message);

    public class DialogClickEventArgs(int which) : EventArgs
    {
        public int Which => which;
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    // One JSON file per preferences name; every instance for a file shares its values.
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new();
        readonly string path;
        readonly Dictionary<string, object> values = new();

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            foreach (var (key, v) in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                values[key] = v.ValueKind switch
                {
                    JsonValueKind.String => v.GetString(),
                    JsonValueKind.Number => v.GetInt64(),
                    _ => v.ValueKind == JsonValueKind.True,
                };
        }

        public static ISharedPreferences Open(string path)
        {
            lock (open) return open.TryGetValue(path, out var p) ? p : open[path] = new SharedPreferences(path);
        }

        T Get<T>(string key, T defValue, Func<object, T> convert)
        {
            lock (values) return values.TryGetValue(key, out var v) ? convert(v) : defValue;
        }

        public string GetString(string key, string defValue) => Get(key, defValue, v => (string)v);
        /// <summary>
        /// A stored string or boolean is converted here, so "5" reads as 5, unlike Android, which
        /// throws ClassCastException for a value of another type.
        /// </summary>
        public int GetInt(string key, int defValue) => Get(key, defValue, Convert.ToInt32);
        public long GetLong(string key, long defValue) => Get(key, defValue, Convert.ToInt64);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue, v => (bool)v);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor(SharedPreferences prefs) : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly Dictionary<string, object> changes = new();

            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            /// <summary>
            /// Writes the file at once on the calling thread, unlike Android, where Apply returns
            /// first and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();

            public bool Commit()
            {
                lock (prefs.values)
                {
                    foreach (var (key, value) in changes)
                        if (value == null) prefs.values.Remove(key);
                        else prefs.values[key] = value;
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(prefs.path));
                    File.WriteAllText(prefs.path, JsonSerializer.Serialize(prefs.values));
                }
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags] public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object { public string VersionName { get; init; } }

    // The installed package is the app's assembly; its version is the manifest's version name.
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The flags are ignored, and an unknown package name makes First throw
        /// InvalidOperationException here, unlike Android's NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new() { VersionName = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == packageName).GetName().Version.ToString(3) };
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object { }
    /// <summary>
    /// Fixed at 360 here for every screen, unlike Android, which reports the device's real value.
    /// </summary>
    public class Configuration : Java.Lang.Object { public int SmallestScreenWidthDp => 360; }

    // Values come from the app's Resources/values/*.xml beside its build output; ids are named by the app's Resource class.
    public class Resources : Java.Lang.Object
    {
        public class Theme : Java.Lang.Object { }

        // The screen of a phone: 360 dp wide at 2 px a dp.
        public DisplayMetrics DisplayMetrics { get; } = new();
        public Configuration Configuration { get; } = new();

        Dictionary<int, string> names;
        Dictionary<string, XElement> values;

        public string GetResourceEntryName(int id)
        {
            if (names == null)
            {
                names = new();
                var resource = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.Name == "Android"))
                    .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
                foreach (var kind in resource?.GetNestedTypes() ?? [])
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        names[(int)f.GetValue(null)] = f.Name;
            }
            return names.TryGetValue(id, out var name) ? name : throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        XElement Value(string kind, int id)
        {
            if (values == null)
            {
                values = new();
                var dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "values");
                foreach (var file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : [])
                    foreach (var e in XDocument.Load(file).Root.Elements())
                        values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e;
            }
            var name = GetResourceEntryName(id);
            return values.TryGetValue(kind + "/" + name, out var v) ? v : throw new NotFoundException(kind + "/" + name);
        }

        /// <summary>
        /// The theme is ignored, and only "#RRGGBB" or "#AARRGGBB" text is accepted, unlike
        /// Android, which also resolves references and color state lists.
        /// </summary>
        public Color GetColor(int id, Theme theme) => Color.ParseColor(Value("color", id).Value.Trim());

        public string GetQuantityString(int id, int quantity, params object[] formatArgs)
        {
            var items = Value("plurals", id).Elements("item").ToDictionary(e => (string)e.Attribute("quantity"), e => e.Value);
            // Only the English rule is used ("one" for exactly 1, else "other"), unlike Android,
            // which picks zero, two, few or many by the locale's plural rules.
            var format = quantity == 1 && items.TryGetValue("one", out var one) ? one : items["other"];
            int next = 0;
            format = Regex.Replace(format.Replace("{", "{{").Replace("}", "}}"), @"%(?:(\d+)\$)?[sd]|%%",
                m => m.Value == "%%" ? "%" : "{" + (m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++) + "}");
            return string.Format(format, formatArgs);
        }

        public class NotFoundException(string message) : Java.Lang.RuntimeException(message);
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Content.ISharedPreferences GetDefaultSharedPreferences(Content.Context context) =>
            context.GetSharedPreferences("default_preferences", Content.FileCreationMode.Private);
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) => this.text = text;
        public static Uri Parse(string uriString) => new(uriString);
        public Builder BuildUpon() => new(text);
        public override string ToString() => text;

        public class Builder(string text) : Java.Lang.Object
        {
            public Builder AppendQueryParameter(string key, string value)
            {
                text += (text.Contains('?') ? "&" : "?") + System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value ?? "");
                return this;
            }

            public Uri Build() => new(text);
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// A fresh connected NetworkInfo whenever the device is online, with no real network state
        /// as Android reports.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => Device.Current.Online ? new NetworkInfo() : null;
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object { }
}
