// Stand-in for Android.Views: plain view objects that hold what the app sets and raise its events; no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Up = 33, Down = 130 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }

    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80, Start = 0x800003, End = 0x800005 }

    public class KeyEvent : Java.Lang.Object { }

    public class MotionEvent(MotionEventActions action, float x, float y) : Java.Lang.Object
    {
        public MotionEventActions Action => action;
        public float GetX() => x;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater() { }
    }

    public class View : Java.Lang.Object
    {
        static int nextId = 0x10000;
        static View focused;
        /// <summary>
        /// One token is shared by every view, attached or not, while on Android a view outside a
        /// window has no token.
        /// </summary>
        static readonly Binder windowToken = new();
        IOnClickListener clickListener;
        IOnTouchListener touchListener;
        ViewTreeObserver observer;

        public View(Context context) => Context = context;
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        public View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public Context Context { get; }
        public Resources Resources => Device.Current.Resources;
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Selected { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public IBinder WindowToken => windowToken;
        public ViewTreeObserver ViewTreeObserver => Parent?.ViewTreeObserver ?? (observer ??= new());
        public event EventHandler Click;

        public static int GenerateViewId() => Interlocked.Increment(ref nextId);

        // No layout pass: a view is as large as its layout params say, 100 px when they don't fix it.
        static int Size(int fixedSize, int measured) => fixedSize > 0 ? fixedSize : measured > 0 ? measured : 100;
        public int Width => Size(LayoutParameters?.Width ?? 0, MeasuredWidth);
        public int Height => Size(LayoutParameters?.Height ?? 0, MeasuredHeight);
        /// <summary>
        /// Always 0 here, while Android gives the view's top edge within its parent.
        /// </summary>
        public int Top => 0;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) => (MeasuredWidth, MeasuredHeight) = (measuredWidth, measuredHeight);
        public void RequestLayout() { }
        /// <summary>
        /// Padding is dropped here, unlike Android, which stores it and uses it in layout.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void StartAnimation(Animations.Animation animation) => animation.RunToEnd(this);

        public bool HasFocus => focused == this;
        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) { }

        /// <summary>
        /// Focus here always succeeds and is one field for all views, whatever their visibility or
        /// enabled state; Android refuses views that can't take focus and returns false.
        /// </summary>
        public bool RequestFocus()
        {
            if (focused == this) return true;
            var old = focused;
            focused = this;
            old?.OnFocusChanged(false, FocusSearchDirection.Forward, null);
            OnFocusChanged(true, FocusSearchDirection.Forward, null);
            return true;
        }

        public void ClearFocus()
        {
            if (focused != this) return;
            focused = null;
            OnFocusChanged(false, FocusSearchDirection.Forward, null);
        }

        public void SetOnClickListener(IOnClickListener l) => clickListener = l;
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        internal virtual bool HasClick => Click != null || clickListener != null;
        internal bool DispatchTouch(MotionEvent e) => touchListener?.OnTouch(this, e) == true;

        public virtual bool PerformClick()
        {
            if (Click == null && clickListener == null) return false;
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public T FindViewById<T>(int id) where T : View => (T)Find(v => v.Id == id);
        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;
        internal virtual IEnumerable<View> Shown => [];
        internal virtual string Describe() => null;

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        public void AddView(View child) => AddView(child, -1);

        public void AddView(View child, LayoutParams lp)
        {
            child.LayoutParameters = lp;
            AddView(child, -1);
        }

        public void AddView(View child, int index)
        {
            // Android throws IllegalStateException here, while this stub throws
            // InvalidOperationException, so a catch written for the Android type won't match.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            child.Parent = this;
            child.LayoutParameters ??= new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            children.Insert(index < 0 ? children.Count : index, child);
        }

        public void RemoveView(View child)
        {
            if (children.Remove(child)) child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var c in children) c.Parent = null;
            children.Clear();
        }

        internal override View Find(Func<View, bool> match) => base.Find(match) ?? children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);
        internal override IEnumerable<View> Shown => children;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) => (Width, Height) = (width, height);
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams(int width, int height) : LayoutParams(width, height)
        {
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) => (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> listeners = new();
        public bool IsAlive => true;
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => listeners.Remove(listener);

        // The next layout pass comes as a message of the UI loop.
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            listeners.Add(listener);
            // Each add posts one more round to every listener then registered, so two adds give
            // each listener two calls; Android calls the listeners on every layout pass instead.
            Looper.MainLooper.Post(() => listeners.ToList().ForEach(l => l.OnGlobalLayout()));
        }

        public interface IOnGlobalLayoutListener { void OnGlobalLayout(); }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        int Order { get; }
        bool IsChecked { get; }
        IMenuItem SetIcon(Drawable icon);
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        int Size();
        IMenuItem GetItem(int index);
        void Clear();
    }
}

namespace Android.Views.Animations
{
    public class Transformation : Java.Lang.Object { }

    // Started animations jump to their end: nothing is drawn in between.
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight) { }
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }
        public virtual bool WillChangeBounds() => false;

        internal void RunToEnd(View view)
        {
            Initialize(view.Width, view.Height, view.Parent?.Width ?? 0, view.Parent?.Height ?? 0);
            ApplyTransformation(1f, new Transformation());
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing and always returns true in this stub, while on Android the call hides the
        /// soft keyboard.
        /// </summary>
        public bool HideSoftInputFromWindow(OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
