// Stand-in for AndroidX MediaRouter: the phone's own route and one cast device route; selections reach the callbacks through the UI loop.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.MediaRouter.Media
{
    public static class MediaControlIntent
    {
        public const string CategoryRemotePlayback = "android.media.intent.category.REMOTE_PLAYBACK";
    }

    public class MediaRouteSelector : Java.Lang.Object
    {
        public IList<string> ControlCategories { get; } = new List<string>();

        public class Builder : Java.Lang.Object
        {
            readonly MediaRouteSelector selector = new();
            public Builder AddControlCategory(string category) { selector.ControlCategories.Add(category); return this; }
            public MediaRouteSelector Build() => selector;
        }
    }

    public class MediaRouter : Java.Lang.Object
    {
        public const int UnselectReasonUnknown = 0, UnselectReasonDisconnected = 1, UnselectReasonStopped = 2;
        static (Android.Device device, MediaRouter router) instance;
        readonly List<Callback> callbacks = new();

        MediaRouter()
        {
            var extras = new Bundle();
            extras.PutString("cast_device_id", "cast-1");
            extras.PutString("cast_device_name", "Cast device");
            DefaultRoute = SelectedRoute = new RouteInfo("default", "Phone", new Bundle());
            Routes = [DefaultRoute, new RouteInfo("cast-1", "Cast device", extras)];
        }

        public static MediaRouter GetInstance(Context context)
        {
            if (instance.device != Android.Device.Current) instance = (Android.Device.Current, new MediaRouter());
            return instance.router;
        }

        public IList<RouteInfo> Routes { get; }
        public RouteInfo DefaultRoute { get; }
        public RouteInfo SelectedRoute { get; private set; }
        public void RemoveCallback(Callback callback) => callbacks.Remove(callback);
        void Each(Action<Callback> call) => callbacks.ToList().ForEach(c => new Handler().Post(() => call(c)));

        /// <summary>
        /// The selector and flags are ignored in this stub, unlike MediaRouter, which uses the
        /// selector to pick the routes it discovers.
        /// </summary>
        public void AddCallback(MediaRouteSelector selector, Callback callback, int flags)
        {
            callbacks.Add(callback);
            foreach (var route in Routes.Skip(1)) new Handler().Post(() => callback.OnRouteAdded(this, route));
        }

        public void SelectRoute(RouteInfo route)
        {
            if (route == SelectedRoute) return;
            if (SelectedRoute != DefaultRoute) Unselect(UnselectReasonUnknown);
            SelectedRoute = route;
            if (route != DefaultRoute) Each(c => c.OnRouteSelected(this, route));
        }

        public void Unselect(int reason)
        {
            var old = SelectedRoute;
            if (old == DefaultRoute) return;
            SelectedRoute = DefaultRoute;
            Each(c => c.OnRouteUnselected(this, old));
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnRouteAdded(MediaRouter router, RouteInfo route) { }
            public virtual void OnRouteRemoved(MediaRouter router, RouteInfo route) { }
            public virtual void OnRouteSelected(MediaRouter router, RouteInfo route) { }
            public virtual void OnRouteUnselected(MediaRouter router, RouteInfo route) { }
        }

        public class RouteInfo(string id, string name, Bundle extras) : Java.Lang.Object
        {
            public string Id => id;
            public string Name => name;
            public Bundle Extras => extras;
        }
    }
}

namespace AndroidX.MediaRouter.App
{
    // A tap casts to the cast device, or stops casting.
    public class MediaRouteButton : View
    {
        public MediaRouteButton(Context context) : base(context) { }
        public MediaRouteButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public MediaRouteButton(Context context, IAttributeSet attrs) : base(context) { }
        public MediaRouteButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }

        public Media.MediaRouteSelector RouteSelector { get; set; }
        /// <summary>
        /// The drawable is dropped here, while the real button shows it as its icon.
        /// </summary>
        public virtual void SetRemoteIndicatorDrawable(Drawable d) { }
        internal override bool HasClick => true;

        public override bool PerformClick()
        {
            var router = Media.MediaRouter.GetInstance(Context);
            // A tap selects the cast route directly in this stub, where the real button opens a
            // dialog to choose a route or stop casting.
            if (router.SelectedRoute == router.DefaultRoute) router.SelectRoute(router.Routes[1]);
            else router.Unselect(Media.MediaRouter.UnselectReasonStopped);
            base.PerformClick();
            return true;
        }

        internal override string Describe() => "cast button";
    }
}
