// Stand-in for AndroidX (fragments and their transactions, AppCompat, Core, RecyclerView) and Material's bottom navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager fragments;
        public FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this, null);
        internal override void DispatchFragments(int state) => SupportFragmentManager.SetState(state);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate()) base.OnBackPressed();
        }
    }

    public class Fragment : Java.Lang.Object
    {
        // 0 none, 1 created, 2 view and activity created, 3 started, 4 resumed.
        internal int state, containerId;
        FragmentManager children;

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Bundle Arguments { get; set; }
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => children ??= new FragmentManager(null, this);
        public string Tag { get; internal set; }
        public View View { get; private set; }
        public bool IsAdded { get; internal set; }
        public bool IsResumed => state == 4;
        public bool IsVisible => IsAdded && (this is DialogFragment d ? d.Dialog?.IsShowing == true : View?.Parent != null && View.Visibility == ViewStates.Visible);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }

        internal virtual void ViewMade() { }
        internal virtual void Showing(bool showing) { }
        internal virtual void ViewGone() { }

        internal void MoveTo(int target)
        {
            while (state < target)
            {
                if (++state == 1)
                {
                    OnAttach(Activity);
                    OnCreate(null);
                }
                else if (state == 2)
                {
                    var container = containerId == 0 ? null : FragmentManager.Container(containerId);
                    View = OnCreateView(new LayoutInflater(), container, null);
                    if (View != null)
                    {
                        container?.AddView(View);
                        OnViewCreated(View, null);
                    }
                    ViewMade();
                    children?.SetState(state);
                    OnActivityCreated(null);
                }
                else if (state == 3)
                {
                    OnStart();
                    Showing(true);
                }
                else OnResume();
                children?.SetState(state);
            }
            while (state > target)
            {
                children?.SetState(state - 1);
                if (state == 4) OnPause();
                else if (state == 3)
                {
                    Showing(false);
                    OnStop();
                }
                else if (state == 2)
                {
                    OnDestroyView();
                    ViewGone();
                    View?.Parent?.RemoveView(View);
                    View = null;
                }
                else
                {
                    OnDestroy();
                    OnDetach();
                    Activity = null;
                }
                state--;
            }
        }
    }

    // Shows its view (or the dialog it creates) in the activity's dialog layer while started.
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new(Activity);
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public virtual void Dismiss()
        {
            if (IsAdded) FragmentManager.BeginTransaction().Remove(this).Commit();
        }

        internal override void ViewMade()
        {
            Dialog = OnCreateDialog(null);
            if (View != null) Dialog.SetContentView(View);
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => Dismiss();
        }

        internal override void Showing(bool showing)
        {
            if (showing) Dialog?.Show();
            else Dialog?.Hide();
        }

        internal override void ViewGone()
        {
            var dialog = Dialog;
            Dialog = null;
            dialog?.Dismiss();
        }
    }

    // Transactions run as messages of the UI loop, in the order they were committed.
    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity host;
        readonly Fragment parent;
        readonly List<Fragment> added = new();
        readonly List<FragmentTransaction> backStack = new();
        readonly List<Action> pending = new();
        int state;

        internal FragmentManager(FragmentActivity host, Fragment parent)
        {
            (this.host, this.parent) = (host, parent);
            state = parent?.state ?? Math.Max(host.state, 0);
        }

        public int BackStackEntryCount => backStack.Count;
        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.containerId == id);
        public FragmentTransaction BeginTransaction() => new(this);
        public void PopBackStack() => Enqueue(() => Pop());

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            return Pop();
        }

        public bool ExecutePendingTransactions()
        {
            var any = pending.Count > 0;
            while (pending.Count > 0)
            {
                var next = pending[0];
                pending.RemoveAt(0);
                next();
            }
            return any;
        }

        internal void Enqueue(Action action)
        {
            pending.Add(action);
            Looper.MainLooper.Post(() => ExecutePendingTransactions());
        }

        internal void SetState(int newState)
        {
            state = newState;
            if (state > 0) ExecutePendingTransactions();
            foreach (var f in added.ToList()) f.MoveTo(state);
        }

        internal ViewGroup Container(int id) =>
            ((parent != null ? parent.View : host.content)?.FindViewById<ViewGroup>(id))
            ?? throw new Java.Lang.IllegalArgumentException($"No view found for id 0x{id:x}");

        internal void Execute(FragmentTransaction t)
        {
            var now = new List<Fragment>();
            foreach (var (op, container, f, tag) in t.ops)
            {
                if (op != 'a')
                    foreach (var old in added.Where(g => op == 'd' ? g == f : g.containerId == container).ToList())
                    {
                        added.Remove(old);
                        old.IsAdded = false;
                        t.removed.Add(old);
                    }
                if (op == 'd') continue;
                (f.Tag, f.containerId, f.FragmentManager) = (tag ?? f.Tag, container, this);
                f.Activity = host ?? parent.Activity;
                f.IsAdded = true;
                added.Add(f);
                now.Add(f);
            }
            foreach (var g in t.removed) g.MoveTo(t.name != null ? 1 : 0);
            foreach (var f in now) f.MoveTo(state);
            if (t.name != null) backStack.Add(t);
        }

        bool Pop()
        {
            if (backStack.Count == 0) return false;
            var t = backStack[^1];
            backStack.RemoveAt(backStack.Count - 1);
            foreach (var (op, _, f, _) in t.ops)
                if (op != 'd' && added.Remove(f))
                {
                    f.IsAdded = false;
                    f.MoveTo(0);
                }
            foreach (var g in t.removed)
            {
                g.IsAdded = true;
                added.Add(g);
                g.MoveTo(state);
            }
            return true;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        internal readonly List<(char op, int container, Fragment fragment, string tag)> ops = new();
        internal readonly List<Fragment> removed = new();
        internal string name;

        internal FragmentTransaction(FragmentManager manager) => this.manager = manager;
        public int[] Animations { get; private set; } = [0, 0, 0, 0];

        FragmentTransaction Op(char op, int container, Fragment fragment, string tag)
        {
            ops.Add((op, container, fragment, tag));
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op('a', containerViewId, fragment, tag);
        public FragmentTransaction Add(Fragment fragment, string tag) => Op('a', 0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op('r', containerViewId, fragment, tag);
        public FragmentTransaction Remove(Fragment fragment) => Op('d', 0, fragment, null);
        public FragmentTransaction AddToBackStack(string name) { this.name = name ?? ""; return this; }
        /// <summary>
        /// The four ids are only kept in Animations and no animation ever plays, unlike AndroidX,
        /// which runs them when the transaction executes or pops.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) { Animations = [enter, exit, popEnter, popExit]; return this; }
        /// <summary>
        /// Always returns 0 in this stub; AndroidX returns the back stack entry id when
        /// AddToBackStack was called and a negative number otherwise.
        /// </summary>
        public int Commit() { manager.Enqueue(() => manager.Execute(this)); return 0; }
    }

    public abstract class FragmentPagerAdapter(FragmentManager fm) : ViewPager.Widget.PagerAdapter
    {
        internal FragmentManager Manager => fm;
        public abstract Fragment GetItem(int position);
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        /// <summary>
        /// Does nothing in this stub, whereas the real ViewPager refreshes its pages when the
        /// adapter reports a change.
        /// </summary>
        public void NotifyDataSetChanged() { }
    }

    // Shows every page of its adapter one after another; fragment pages take the pager's place in the adapter's manager.
    public class ViewPager(Android.Content.Context context) : Android.Views.ViewGroup(context)
    {
        PagerAdapter adapter;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                // Every page is added to the pager's container at once here, while the real
                // ViewPager only creates the current page and its neighbours within the offscreen
                // limit.
                adapter = value;
                if (Id == -1) Id = GenerateViewId();
                if (value is Fragment.App.FragmentPagerAdapter pages)
                    for (var i = 0; i < pages.Count; i++)
                        (i == 0 ? pages.Manager.BeginTransaction().Replace(Id, pages.GetItem(i), null) : pages.Manager.BeginTransaction().Add(Id, pages.GetItem(i), null)).Commit();
            }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity { }
}

namespace AndroidX.AppCompat.Content.Res
{
    public static class AppCompatResources
    {
        /// <summary>
        /// Gives a Drawable that only records the resource entry name instead of loading the
        /// resource as AppCompat does.
        /// </summary>
        public static Drawable GetDrawable(Context context, int resId) => new() { Source = "res:" + context.Resources.GetResourceEntryName(resId) };
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        /// <summary>
        /// The theme argument is ignored here; AndroidX applies it when resolving the drawable.
        /// </summary>
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) =>
            new() { Source = "res:" + res.GetResourceEntryName(id) };
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        /// <summary>
        /// Tints through a SrcAtop color filter, whereas AndroidX sets the drawable's tint, whose
        /// default mode is SrcIn.
        /// </summary>
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable.SetColorFilter((Color)tint, PorterDuff.Mode.SrcAtop);
    }
}

namespace AndroidX.RecyclerView.Widget
{
    // Binds a view holder for every item whenever it has an adapter and a layout manager, or the adapter notifies a change.
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        LayoutManager layout;

        public RecyclerView(Context context) : base(context) { }
        /// <summary>
        /// The attributes are ignored in this stub, unlike the real view, which reads them from the
        /// layout.
        /// </summary>
        public RecyclerView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter a)
        {
            adapter?.views.Remove(this);
            adapter = a;
            adapter?.views.Add(this);
            Bind();
        }

        public void SetLayoutManager(LayoutManager lm)
        {
            layout = lm;
            Bind();
        }

        /// <summary>
        /// Rebuilds a new holder for every item on each change, with no recycling, while the real
        /// RecyclerView only creates holders for visible items and reuses them.
        /// </summary>
        internal void Bind()
        {
            RemoveAllViews();
            if (adapter == null || layout == null) return;
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                var type = adapter.GetItemViewType(i);
                var holder = adapter.OnCreateViewHolder(this, type);
                (holder.ItemViewType, holder.AdapterPosition) = (type, i);
                adapter.OnBindViewHolder(holder, i);
                holder.ItemView.Parent?.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
            }
        }

        internal override string Describe() => $"list of {ChildCount}";

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> views = new();
            public abstract int ItemCount { get; }
            public virtual int GetItemViewType(int position) => 0;
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public void NotifyDataSetChanged() => views.ToList().ForEach(v => v.Bind());
            /// <summary>
            /// Each partial notification rebinds the whole list here instead of only the affected
            /// items.
            /// </summary>
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();
            public void NotifyItemInserted(int position) => NotifyDataSetChanged();
            public void NotifyItemRemoved(int position) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder(View itemView) : Java.Lang.Object
        {
            public View ItemView => itemView;
            public int AdapterPosition { get; internal set; } = -1;
            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        /// <summary>
        /// reverseLayout is ignored in this stub; AndroidX lays the items out in reverse when it is
        /// true.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) => Orientation = orientation;
        public int Orientation { get; }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    // Its menu items are tabs: tapping one selects it, or reselects the selected one.
    public class BottomNavigationView : FrameLayout
    {
        IOnNavigationItemSelectedListener selected;
        IOnNavigationItemReselectedListener reselected;

        public BottomNavigationView(Context context) : base(context) => Menu = new TabMenu(this);
        public IMenu Menu { get; }
        public void SetOnNavigationItemSelectedListener(IOnNavigationItemSelectedListener l) => selected = l;
        public void SetOnNavigationItemReselectedListener(IOnNavigationItemReselectedListener l) => reselected = l;

        public int SelectedItemId
        {
            get => ((TabMenu)Menu).Items.FirstOrDefault(t => t.IsChecked)?.ItemId ?? 0;
            set
            {
                var tab = ((TabMenu)Menu).Items.FirstOrDefault(t => t.ItemId == value);
                if (tab == null) return;
                if (tab.IsChecked) reselected?.OnNavigationItemReselected(tab);
                else if (selected?.OnNavigationItemSelected(tab) != false)
                    foreach (var t in ((TabMenu)Menu).Items) t.Selected = t == tab;
            }
        }

        public interface IOnNavigationItemSelectedListener { bool OnNavigationItemSelected(IMenuItem item); }
        public interface IOnNavigationItemReselectedListener { void OnNavigationItemReselected(IMenuItem item); }

        sealed class TabMenu(BottomNavigationView nav) : Java.Lang.Object, IMenu
        {
            public List<Tab> Items => nav.Shown.OfType<Tab>().ToList();
            public int Size() => nav.ChildCount;
            public IMenuItem GetItem(int index) => (Tab)nav.GetChildAt(index);
            public void Clear() => nav.RemoveAllViews();

            /// <summary>
            /// groupId is ignored and order is only stored, so tabs stay in the order they were
            /// added; a real menu places items by their order value.
            /// </summary>
            public IMenuItem Add(int groupId, int itemId, int order, string title)
            {
                var tab = new Tab(nav, itemId, order) { Text = title, Selected = nav.ChildCount == 0 };
                nav.AddView(tab);
                return tab;
            }
        }

        sealed class Tab : TextView, IMenuItem
        {
            public Tab(BottomNavigationView nav, int itemId, int order) : base(nav.Context)
            {
                (ItemId, Order) = (itemId, order);
                Click += (s, e) => nav.SelectedItemId = itemId;
            }

            public int ItemId { get; }
            public int Order { get; }
            public bool IsChecked => Selected;
            public Drawable Icon { get; private set; }
            public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
            internal override string Describe() => $"tab \"{Text}\"" + (Selected ? " (selected)" : "");
        }
    }
}
