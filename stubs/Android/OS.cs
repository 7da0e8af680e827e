// Stand-in for Android.OS (the one UI loop, Handler, Bundle, Build, Binder) and Android.Util.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        readonly List<(long due, long seq, Action run)> queue = new();
        long seq;

        Looper() => SynchronizationContext = new LoopContext(this);

        public static Looper MainLooper { get; } = new();
        /// <summary>
        /// Returns null on any thread but the prepared UI thread, as only the main loop exists
        /// here; on Android a thread that prepared its own looper gets that one.
        /// </summary>
        public static Looper MyLooper() => MainLooper.IsCurrentThread ? MainLooper : null;
        public Thread Thread { get; private set; }
        public bool IsCurrentThread => Thread == Thread.CurrentThread;
        public SynchronizationContext SynchronizationContext { get; }

        // The calling thread becomes the UI thread: it runs the loop's messages and has the loop's SynchronizationContext.
        public void Prepare()
        {
            Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
        }

        internal void Post(Action run, long delayMillis = 0)
        {
            lock (queue)
            {
                queue.Add((Environment.TickCount64 + delayMillis, seq++, run));
                Monitor.PulseAll(queue);
            }
        }

        internal void Clear()
        {
            lock (queue) queue.Clear();
        }

        // Runs the next due message, waiting up to waitMillis for one; false when none came.
        public bool RunOne(int waitMillis = 0)
        {
            Action run;
            lock (queue)
            {
                var until = Environment.TickCount64 + waitMillis;
                while (true)
                {
                    var now = Environment.TickCount64;
                    int best = -1;
                    for (int i = 0; i < queue.Count; i++)
                        if (best < 0 || (queue[i].due, queue[i].seq).CompareTo((queue[best].due, queue[best].seq)) < 0) best = i;
                    if (best >= 0 && queue[best].due <= now)
                    {
                        run = queue[best].run;
                        queue.RemoveAt(best);
                        break;
                    }
                    var wait = Math.Min(until, best >= 0 ? queue[best].due : until) - now;
                    if (wait <= 0) return false;
                    Monitor.Wait(queue, (int)wait);
                }
            }
            run();
            return true;
        }
    }

    sealed class LoopContext(Looper looper) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
        public override SynchronizationContext CreateCopy() => this;

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            looper.Post(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// Always binds to the main loop here, unlike Android, where this constructor takes the
        /// calling thread's looper and throws on a thread without one.
        /// </summary>
        public Handler() : this(Looper.MainLooper) { }
        public Handler(Looper looper) => Looper = looper;
        public Looper Looper { get; }

        public bool Post(Action action)
        {
            Looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.Post(action, delayMillis);
            return true;
        }
    }

    public class Message : Java.Lang.Object { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> map = new();

        T Get<T>(string key) => map.TryGetValue(key, out var v) && v is T t ? t : default;
        public ICollection<string> KeySet() => map.Keys;
        internal object this[string key] { get => map.GetValueOrDefault(key); set => map[key] = value; }

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Get<string>(key);
        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Get<int>(key);
        public void PutLong(string key, long value) => map[key] = value;
        public long GetLong(string key) => Get<long>(key);
        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Get<bool>(key);
        public void PutByteArray(string key, byte[] value) => map[key] = value;
        public byte[] GetByteArray(string key) => Get<byte[]>(key);
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, Q = 29 }

    public class Build
    {
        public class VERSION
        {
            /// <summary>
            /// Fixed values: every run reports the Q level and release "10", unlike a device, which
            /// reports its own.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
        }
    }

    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }
}

namespace Android.Util
{
    public interface IAttributeSet { }
    /// <summary>
    /// Fixed at 2 for every display in this stub.
    /// </summary>
    public class DisplayMetrics : Java.Lang.Object { public float Density => 2; }
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    [Flags]
    public enum Base64Flags { Default = 0, NoWrap = 2 }

    public static class Base64
    {
        public static string EncodeToString(byte[] input, Base64Flags flags) => (flags & Base64Flags.NoWrap) != 0
            ? Convert.ToBase64String(input)
            : Convert.ToBase64String(input, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n") + "\n";

        public static byte[] Decode(string str, Base64Flags flags) => Convert.FromBase64String(str);
    }
}
