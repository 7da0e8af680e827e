// Stand-in for the phone itself: the UI loop's owner, the activity stack and services, and the screen as text with a touch screen of typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android
{
    public class Device
    {
        static Device current;
        static long requests, lastRequest;
        static readonly MeterListener http = Listen();
        readonly List<Activity> activities = new();
        readonly Dictionary<Type, Service> services = new();
        readonly List<View> numbered = new();
        int startId, openedShown;

        // The calling thread becomes the UI thread; app files go under dataDir (a new temporary folder when null).
        public Device(string dataDir = null) : this(dataDir, true) { }

        Device(string dataDir, bool uiThread)
        {
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "android-device-" + Guid.NewGuid().ToString("N")[..12]);
            Directory.CreateDirectory(FilesDir);
            Looper.MainLooper.Clear();
            if (uiThread)
            {
                // The app's home is its data folder, as on a phone; the app's personal folder is Documents in it.
                Environment.SetEnvironmentVariable("HOME", DataDir);
                Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
                Looper.MainLooper.Prepare();
            }
            current = this;
            Application = new Application();
        }

        public static Device Current => current ??= new Device(null, false);
        public string DataDir { get; }
        public string FilesDir => Path.Combine(DataDir, "files");
        public Application Application { get; }
        // The installed app: the assembly of the first activity started.
        public Assembly App { get; private set; }
        public Resources Resources { get; } = new();
        public bool Online { get; set; } = true;
        public List<Intent> Opened { get; } = new();
        public IReadOnlyList<Activity> Activities => activities;
        public Activity Top => activities.LastOrDefault();
        public IReadOnlyCollection<Service> Services => services.Values;
        internal List<(BroadcastReceiver receiver, IntentFilter filter, Context context)> Receivers { get; } = new();

        internal void Post(Action action) => Looper.MainLooper.Post(action);

        // Starts the activity of app marked [Activity(MainLauncher = true)], as the home screen does.
        public Activity Launch(Assembly app, Bundle extras = null)
        {
            var type = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity of " + app.GetName().Name + " has MainLauncher = true");
            var intent = new Intent(Application, type) { Action = Intent.ActionMain };
            if (extras != null) intent.PutExtras(extras);
            Post(() => Start(intent));
            Pump();
            return Top;
        }

        internal void Start(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                Opened.Add(intent);
                return;
            }
            App ??= type.Assembly;
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Title = type.GetCustomAttribute<ActivityAttribute>()?.Label ?? type.Name;
            var gone = new List<Activity>();
            var same = activities.FindLastIndex(a => a.GetType() == type);
            if ((intent.Flags & ActivityFlags.ClearTask) != 0) gone.AddRange(activities);
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0 && same >= 0) gone.AddRange(activities.Skip(same));
            var below = Top;
            below?.MoveTo(Math.Min(below.state, 3));
            activities.Add(activity);
            activity.MoveTo(4);
            if (!activity.IsFinishing) below?.MoveTo(2);
            foreach (var a in gone)
            {
                activities.Remove(a);
                a.MoveTo(-1);
            }
        }

        internal void Finish(Activity activity)
        {
            if (!activities.Contains(activity)) return;
            var wasTop = activity == Top;
            activity.MoveTo(Math.Min(activity.state, 3));
            activities.Remove(activity);
            if (wasTop) Top?.MoveTo(4);
            activity.MoveTo(-1);
        }

        internal void StartService(Intent intent)
        {
            var type = intent.ComponentType;
            if (!services.TryGetValue(type, out var service))
            {
                services[type] = service = (Service)Activator.CreateInstance(type);
                service.OnCreate();
            }
            service.OnStartCommand(intent, 0, ++startId);
        }

        // The sender of push messages, which the host sets: the app's server, told of each message before it is delivered.
        public Action<string> Sender { get; set; }

        // The push service: hands a data message ("key=value&key=value") that the sender sent to the app's service for its messaging action.
        public void Push(string data)
        {
            var type = App?.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(MessagingEvent)))
                ?? throw new InvalidOperationException("The app takes no push messages");
            Sender?.Invoke(data);
            var intent = new Intent(Application, type) { Action = MessagingEvent };
            foreach (var pair in data.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split('=', 2);
                intent.PutExtra(System.Uri.UnescapeDataString(kv[0]), kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : "");
            }
            Post(() => StartService(intent));
        }

        public const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        internal void Deliver(Intent intent)
        {
            foreach (var (receiver, filter, context) in Receivers.ToList())
                if (filter.HasAction(intent.Action)) receiver.OnReceive(context, intent);
        }

        // The phone's connection: every HTTP request of the process (HttpClient, WebClient) asks this proxy its way; while the
        // network is off it is sent to a port that nobody answers, so that it fails as with no connection.
        static readonly IWebProxy connection = HttpClient.DefaultProxy = new Connection(HttpClient.DefaultProxy);

        sealed class Connection(IWebProxy system) : IWebProxy
        {
            public ICredentials Credentials { get => system.Credentials; set => system.Credentials = value; }
            public System.Uri GetProxy(System.Uri uri) => current?.Online == false ? new("http://127.0.0.1:9") : system.GetProxy(uri);
            public bool IsBypassed(System.Uri uri) => current?.Online != false && system.IsBypassed(uri);
        }

        // The app's HTTP requests still open, counted from the runtime's own HTTP metrics: the network is busy while one is.
        static MeterListener Listen()
        {
            var listener = new MeterListener
            {
                InstrumentPublished = (i, l) =>
                {
                    if (i.Meter.Name == "System.Net.Http" && i.Name == "http.client.active_requests") l.EnableMeasurementEvents(i);
                },
            };
            listener.SetMeasurementEventCallback<long>((i, change, tags, state) =>
            {
                Interlocked.Add(ref requests, change);
                Interlocked.Exchange(ref lastRequest, Environment.TickCount64);
            });
            listener.Start();
            return listener;
        }

        // Runs the UI loop on this thread until no message has come, no HTTP request was open and no background work waited to start, for quietMillis (at most timeoutMillis in all).
        public void Pump(int quietMillis = 250, int timeoutMillis = 10000)
        {
            Looper.MainLooper.Prepare();
            var end = Environment.TickCount64 + timeoutMillis;
            while (Environment.TickCount64 < end)
                if (!Looper.MainLooper.RunOne(quietMillis) && Interlocked.Read(ref requests) <= 0 && ThreadPool.PendingWorkItemCount == 0
                    && Environment.TickCount64 - Interlocked.Read(ref lastRequest) >= quietMillis) break;
        }

        // Runs the UI loop on this thread until condition holds; false when it still doesn't after timeoutMillis.
        public bool PumpUntil(Func<bool> condition, int timeoutMillis = 10000)
        {
            Looper.MainLooper.Prepare();
            var end = Environment.TickCount64 + timeoutMillis;
            while (!condition())
            {
                if (Environment.TickCount64 >= end) return false;
                Looper.MainLooper.RunOne(10);
            }
            return true;
        }

        View TopLayer => Top?.dialogs.LastOrDefault(d => d.IsShowing)?.ContentView ?? Top?.content;
        static IEnumerable<View> Walk(View v) => v == null || v.Visibility != ViewStates.Visible ? [] : v.Shown.SelectMany(Walk).Prepend(v);

        internal static string TextOf(View v) => v switch
        {
            TextView t => t.Text.Length > 0 ? t.Text : t.Hint,
            Spinner s => TextOf(s.SelectedView),
            _ => v?.ContentDescription,
        };

        static bool Touchable(View v) => v.HasClick || v is EditText or CompoundButton or Spinner or SeekBar
            || v.Parent is AdapterView { HasItemClick: true } and not Spinner;

        // The visible views of the top activity and its dialogs, one a line; views that take a touch are numbered for the commands.
        public string Screen()
        {
            numbered.Clear();
            var top = Top;
            if (top == null) return "(the app is not running)\n";
            var sb = new StringBuilder($"== {top.Title} ==\n");
            Render(top.content, 1, sb);
            foreach (var d in top.dialogs.Where(d => d.IsShowing))
            {
                sb.AppendLine("-- dialog" + (d.Title != null ? $" \"{d.Title}\"" : "") + " --");
                Render(d.ContentView, 1, sb);
            }
            foreach (var i in Opened.Skip(openedShown)) sb.AppendLine($"opened outside the app: {i}");
            openedShown = Opened.Count;
            return sb.ToString();
        }

        void Render(View v, int depth, StringBuilder sb)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            var line = v.Describe();
            if (Touchable(v))
            {
                numbered.Add(v);
                line = $"[{numbered.Count}] {line ?? (v.ContentDescription != null ? $"\"{v.ContentDescription}\"" : "item")}";
            }
            if (line != null)
                sb.Append(' ', depth * 2).AppendLine(v.Enabled ? line : line + " (disabled)");
            if (v is not Spinner)
                foreach (var c in v.Shown) Render(c, line != null ? depth + 1 : depth, sb);
        }

        // A view of the top layer by its number in the last Screen(), or by the text, hint or description it shows.
        public View Find(string what)
        {
            if (int.TryParse(what, out var n) && n >= 1 && n <= numbered.Count) return numbered[n - 1];
            var views = Walk(TopLayer).ToList();
            bool Shows(View v, Func<string, bool> test) => new[] { TextOf(v), (v as TextView)?.Hint, v.ContentDescription }.Any(s => s != null && test(s));
            return views.FirstOrDefault(v => Shows(v, s => s.Equals(what, StringComparison.OrdinalIgnoreCase)))
                ?? views.FirstOrDefault(v => Shows(v, s => s.Contains(what, StringComparison.OrdinalIgnoreCase)))
                ?? throw new InvalidOperationException($"Nothing on the screen shows \"{what}\".");
        }

        public T Find<T>(Func<T, bool> match = null) where T : View => Walk(TopLayer).OfType<T>().FirstOrDefault(v => match?.Invoke(v) ?? true);

        // The view itself, the one it is part of, or the first one after it (a field after its label).
        T Near<T>(View v) where T : View
        {
            for (var p = v; p != null; p = p.Parent)
                if (p is T t) return t;
            return Walk(TopLayer).SkipWhile(x => x != v).OfType<T>().FirstOrDefault()
                ?? throw new InvalidOperationException($"There is no {typeof(T).Name} at \"{TextOf(v)}\".");
        }

        public void Tap(string what) => Tap(Find(what));

        public void Tap(View view)
        {
            var target = view;
            while (target != null && !Touchable(target)) target = target.Parent;
            target ??= view;
            if (target.Enabled)
            {
                var (x, y) = (target.Width / 2f, target.Height / 2f);
                var consumed = target.DispatchTouch(new MotionEvent(MotionEventActions.Down, x, y));
                consumed |= target.DispatchTouch(new MotionEvent(MotionEventActions.Up, x, y));
                if (!consumed)
                {
                    if (target is EditText) target.RequestFocus();
                    if (target.Parent is AdapterView list && !target.HasClick) list.PerformItemClick(target);
                    else target.PerformClick();
                }
            }
            Pump();
        }

        public void Type(string field, string text) => Type(Near<EditText>(Find(field)), text);

        public void Type(EditText field, string text)
        {
            field.RequestFocus();
            field.Text = text;
            Pump();
        }

        // The keyboard's action key (done, search) on a field.
        public void Enter(string field)
        {
            Near<EditText>(Find(field)).OnEditorAction(ImeAction.Done);
            Pump();
        }

        public void Pick(string spinner, string item)
        {
            var s = Near<Spinner>(Find(spinner));
            var items = s.Items.ToList();
            var i = items.FindIndex(t => string.Equals(t, item, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new InvalidOperationException($"The spinner has no \"{item}\": {string.Join(" | ", items)}");
            s.SetSelection(i);
            Pump();
        }

        public void Slide(string bar, int value)
        {
            Near<SeekBar>(Find(bar)).Drag(value);
            Pump();
        }

        // The back key: cancels the top dialog, else goes to the activity.
        public void Back()
        {
            var dialog = Top?.dialogs.LastOrDefault(d => d.IsShowing);
            if (dialog != null)
            {
                if (dialog.Cancelable) dialog.Cancel();
            }
            else Top?.OnBackPressed();
            Pump();
        }

        public void Quit()
        {
            foreach (var a in activities.AsEnumerable().Reverse().ToList()) a.MoveTo(-1);
            activities.Clear();
            foreach (var service in services.Values) service.OnDestroy();
            services.Clear();
        }

        // A person at the screen: prints it after every command and reads the next one.
        public void Run(TextReader input, TextWriter output)
        {
            output.WriteLine("Commands: tap <n|text>, type <n|field> = <text>, enter <n|field>, pick <n|spinner> = <item>, slide <n|bar> = <value>, push <key=value&...>, back, wait, quit");
            while (true)
            {
                try
                {
                    Pump();
                }
                catch (Exception e)
                {
                    output.WriteLine("The app failed: " + e);
                }
                if (Top == null)
                {
                    output.WriteLine("The app has closed.");
                    return;
                }
                output.Write(Screen() + "> ");
                var line = input.ReadLine()?.Trim();
                if (line == null || line == "quit")
                {
                    Quit();
                    return;
                }
                var space = line.IndexOf(' ');
                var verb = space < 0 ? line : line[..space];
                var rest = space < 0 ? "" : line[(space + 1)..];
                var eq = rest.IndexOf(" = ", StringComparison.Ordinal);
                var (what, value) = eq < 0 ? (rest.Trim(), null) : (rest[..eq].Trim(), rest[(eq + 3)..]);
                try
                {
                    switch (verb)
                    {
                        case "tap": Tap(what); break;
                        case "type": Type(what, value ?? ""); break;
                        case "enter": Enter(what); break;
                        case "pick": Pick(what, value); break;
                        case "slide": Slide(what, int.Parse(value)); break;
                        case "back": Back(); break;
                        case "push": Push(rest); break;
                        case "wait": Pump(1000, 30000); break;
                        case "network": Online = what == "on" || (what == "off" ? false : throw new FormatException("network on|off")); break;
                        default: output.WriteLine("Unknown command: " + verb); break;
                    }
                }
                catch (Exception e)
                {
                    output.WriteLine(e is InvalidOperationException or FormatException ? e.Message : "The app failed: " + e);
                }
            }
        }
    }
}
