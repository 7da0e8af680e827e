// Stand-in for Android.Widget: text, fields, buttons, images, bars, layouts, lists, spinners and adapters.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        readonly List<ITextWatcher> watchers = new();
        IOnEditorActionListener editorActionListener;
        Drawable[] compound = new Drawable[4];

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context) { }
        public TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public string Hint { get; set; }
        public string Error { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; private set; }
        public int CurrentTextColor { get; private set; }
        public float TextSize { get; private set; } = 14;
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                var now = new CharSequence(text = value ?? "");
                foreach (var w in watchers.ToList()) w.BeforeTextChanged(new CharSequence(old), 0, old.Length, text.Length);
                OnTextChanged(now, 0, old.Length, text.Length);
                foreach (var w in watchers.ToList()) w.OnTextChanged(now, 0, old.Length, text.Length);
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
                foreach (var w in watchers.ToList()) w.AfterTextChanged(now);
            }
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;
        public void OnEditorAction(ImeAction actionCode) => editorActionListener?.OnEditorAction(this, actionCode, null);
        /// <summary>
        /// The style is ignored here, while Android applies it to the typeface.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetTextColor(Color color) => CurrentTextColor = (int)color;
        /// <summary>
        /// The unit is ignored: TextSize keeps the number given, where Android converts it to
        /// pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public Drawable[] GetCompoundDrawables() => (Drawable[])compound.Clone();
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => compound = [left, top, right, bottom];
        internal override string Describe() => text.Length > 0 ? $"\"{text}\"" : null;

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context) { }
        public EditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        internal override string Describe() => $"field \"{Hint}\": \"{Text}\"" + (Error != null ? $" ({Error})" : "");
    }

    public class Button(Context context) : TextView(context)
    {
        internal override string Describe() => $"button \"{Text}\"";
    }

    public class CompoundButton(Context context) : Button(context)
    {
        public bool Checked { get; set; }
        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            // Always true here, even with no listener, while Android returns whether a listener
            // handled the click.
            return true;
        }

        internal override string Describe() => (Checked ? "[x] \"" : "[ ] \"") + Text + "\"";
    }

    public class CheckBox(Context context) : CompoundButton(context);

    public class RadioButton(Context context) : CompoundButton(context)
    {
        public override void Toggle()
        {
            if (Checked) return;
            Checked = true;
            if (Parent is RadioGroup group)
                foreach (var other in group.Shown.OfType<RadioButton>().Where(b => b != this)) other.Checked = false;
        }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout(Context context) : ViewGroup(context)
    {
        /// <summary>
        /// Vertical by default here, unlike Android, whose LinearLayout starts horizontal.
        /// </summary>
        public Orientation Orientation { get; set; } = Orientation.Vertical;

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) => Weight = weight;
            public float Weight { get; set; }
        }
    }

    public class RadioGroup(Context context) : LinearLayout(context);
    public class FrameLayout(Context context) : ViewGroup(context);
    public class ScrollView(Context context) : FrameLayout(context);

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }

        // What the picture was set from: a URL, "res:<name>", a bitmap or a colour.
        public string Source { get; set; }
        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => (Drawable, Source) = (drawable, drawable?.Source);
        public void SetImageBitmap(Bitmap bitmap) => SetImageDrawable(bitmap == null ? null : new BitmapDrawable(bitmap));
        public void SetImageResource(int resId) => SetImageDrawable(new Drawable { Source = "res:" + Resources.GetResourceEntryName(resId) });
        internal override string Describe() => Source == null ? null : "image " + Source;
    }

    public class ProgressBar(Context context) : View(context)
    {
        int progress;
        public bool Indeterminate { get; set; } = true;
        /// <summary>
        /// Lowering Max leaves a larger progress as it is here, while Android clamps progress to
        /// the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;
        public int Progress { get => progress; set => SetProgress(value, false, false); }
        public void SetProgress(int progress, bool animate) => SetProgress(progress, animate, false);
        internal virtual void SetProgress(int value, bool animate, bool fromUser) => progress = System.Math.Clamp(value, 0, Max);
        internal override string Describe() => Indeterminate ? "loading..." : $"progress {progress}/{Max}";
    }

    public class SeekBar : ProgressBar
    {
        IOnSeekBarChangeListener listener;
        public SeekBar(Context context) : base(context) => Indeterminate = false;
        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => listener = l;

        internal override void SetProgress(int value, bool animate, bool fromUser)
        {
            var old = Progress;
            base.SetProgress(value, animate, fromUser);
            if (old != Progress) listener?.OnProgressChanged(this, Progress, fromUser);
        }

        // A finger drags the thumb to value.
        internal void Drag(int value)
        {
            listener?.OnStartTrackingTouch(this);
            SetProgress(value, false, true);
            listener?.OnStopTrackingTouch(this);
        }

        internal override string Describe() => $"slider {Progress}/{Max}";

        public interface IOnSeekBarChangeListener
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal readonly List<AdapterView> views = new();
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        /// <summary>
        /// Rebinds every attached view at once, on the calling thread, while Android only marks the
        /// data changed and redraws on a later layout pass.
        /// </summary>
        public void NotifyDataSetChanged() => views.ToList().ForEach(v => v.Bind());
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    // Binds a view for every item of its adapter, as its children.
    public abstract class AdapterView : ViewGroup
    {
        IAdapter adapter;

        protected AdapterView(Context context) : base(context) { }
        public int Count => adapter?.Count ?? 0;
        public IOnItemClickListener OnItemClickListener { get; set; }
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        internal bool HasItemClick => OnItemClickListener != null;

        internal IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                (adapter as BaseAdapter)?.views.Remove(this);
                adapter = value;
                (adapter as BaseAdapter)?.views.Add(this);
                Bind();
            }
        }

        internal virtual void Bind()
        {
            RemoveAllViews();
            // Builds a new view for every item and never recycles one, so convertView is always
            // null; Android builds only the rows on screen and hands back old ones to reuse.
            for (int i = 0; i < Count; i++) AddView(adapter.GetView(i, null, this));
        }

        internal void PerformItemClick(View row) => OnItemClickListener?.OnItemClick(this, row, IndexOfChild(row), adapter.GetItemId(IndexOfChild(row)));

        public interface IOnItemClickListener
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context) { }
        public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }
        internal override string Describe() => $"list of {Count}";
    }

    // Shows its selected item; a changed selection reaches the listener with the next layout pass, as on a device.
    public class Spinner : AdapterView
    {
        int selected = -1, reported = -1;

        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public ISpinnerAdapter Adapter { get => (ISpinnerAdapter)RawAdapter; set => RawAdapter = value; }
        public int SelectedItemPosition => selected;
        public View SelectedView => GetChildAt(0);
        public long SelectedItemId => selected < 0 ? long.MinValue : Adapter.GetItemId(selected);

        public virtual void SetSelection(int position) => Select(position);
        /// <summary>
        /// The animate flag is ignored in this stub.
        /// </summary>
        public virtual void SetSelection(int position, bool animate) => Select(position);

        void Select(int position)
        {
            if (position == selected || position < 0 || position >= Count) return;
            selected = position;
            Bind();
        }

        internal override void Bind()
        {
            if (selected >= Count || selected < 0) selected = Count > 0 ? 0 : -1;
            RemoveAllViews();
            if (selected >= 0) AddView(Adapter.GetView(selected, null, this));
            Looper.MainLooper.Post(() =>
            {
                if (reported == selected || selected < 0) return;
                reported = selected;
                OnItemSelectedListener?.OnItemSelected(this, SelectedView, selected, SelectedItemId);
            });
        }

        internal IEnumerable<string> Items => Enumerable.Range(0, Count).Select(i => Device.TextOf(Adapter.GetDropDownView(i, null, this)));
        internal override string Describe() => $"spinner \"{Device.TextOf(SelectedView)}\" ({string.Join(" | ", Items)})";
    }
}
