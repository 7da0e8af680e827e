// Stand-in for the Java runtime classes (java.lang, java.util, java.io, java.net, java.math) as Xamarin binds them.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}

namespace Java.Lang
{
    public class Object
    {
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
    }

    public interface ICharSequence
    {
        int Length();
        char CharAt(int index);
    }

    class CharSequence(string text) : Object, ICharSequence, Android.Text.IEditable
    {
        public int Length() => text.Length;
        public char CharAt(int index) => text[index];
        public override string ToString() => text;
    }

    public class RuntimeException : System.Exception
    {
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, System.Exception cause) : base(message, cause) { }
    }

    public class IllegalArgumentException(string message) : RuntimeException(message);

    public class StringBuilder(int capacity) : Object
    {
        readonly System.Text.StringBuilder sb = new(capacity);
        public StringBuilder Append(string s) { sb.Append(s); return this; }
        public override string ToString() => sb.ToString();
    }
}

namespace Java.Util
{
    public class UUID(Guid id) : Java.Lang.Object
    {
        public static UUID FromString(string s) => new(Guid.Parse(s));
        public override string ToString() => id.ToString();
    }

    public class Random : System.Random { }

    public class Date(DateTime time) : Java.Lang.Object
    {
        /// <summary>
        /// Time is a DateTime in this stub, unlike java.util.Date, whose time is a count of
        /// milliseconds since the epoch.
        /// </summary>
        public DateTime Time => time;
    }

    public enum CalendarField { Year = 1 }

    public class Calendar : Java.Lang.Object
    {
        DateTime time = DateTime.Now;
        public static Calendar Instance => new();
        public Date Time => new(time);
        /// <summary>
        /// The field is ignored and years are always added here, unlike java.util.Calendar, which
        /// adds to the field it is given.
        /// </summary>
        public void Add(CalendarField field, int amount) => time = time.AddYears(amount);
    }
}

namespace Java.IO
{
    public class File(string path) : Java.Lang.Object
    {
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public override string ToString() => path;
    }

    public class IOException(string message = null) : System.IO.IOException(message);
    public class FileNotFoundException(string message = null) : IOException(message);
}

namespace Java.Net
{
    public class URISyntaxException(string input, string reason) : Exception(reason + ": " + input);
}

namespace Java.Math
{
    public class BigInteger(long value) : Java.Lang.Object
    {
        public static BigInteger Ten { get; } = new(10);
    }
}
