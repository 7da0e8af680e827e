/*
 * Turns MediaRouter route events into settable delegates, so callers can handle add, remove,
 * select and unselect without subclassing. DebugRouterCallback only logs each event's route name.
 */
using System;
using AndroidX.MediaRouter.Media;

namespace FenveRa
{
    public class MediaRouterCallback : MediaRouter.Callback
    {
        /// <summary>
        /// Each handler is optional: the null-conditional invoke skips an event with no handler
        /// set. Assigning the property again replaces the previous handler instead of adding to it.
        /// </summary>
        public Action<MediaRouter, MediaRouter.RouteInfo> OnRouteAddedHandler { get; set; }

        public override void OnRouteAdded(MediaRouter router, MediaRouter.RouteInfo route)
        {
            OnRouteAddedHandler?.Invoke(router, route);
        }

        public Action<MediaRouter, MediaRouter.RouteInfo> OnRouteRemovedHandler { get; set; }

        public override void OnRouteRemoved(MediaRouter router, MediaRouter.RouteInfo route)
        {
            OnRouteRemovedHandler?.Invoke(router, route);
        }

        public Action<MediaRouter, MediaRouter.RouteInfo> OnRouteSelectedHandler { get; set; }

        public override void OnRouteSelected(MediaRouter router, MediaRouter.RouteInfo route)
        {
            OnRouteSelectedHandler?.Invoke(router, route);
        }

        public Action<MediaRouter, MediaRouter.RouteInfo> OnRouteUnselectedHandler { get; set; }

        public override void OnRouteUnselected(MediaRouter router, MediaRouter.RouteInfo route)
        {
            OnRouteUnselectedHandler?.Invoke(router, route);
        }
    }

    /// <summary>
    /// Logs only and keeps no state, forwarding nothing to any handler.
    /// </summary>
    public class DebugRouterCallback : MediaRouter.Callback
    {
        public override void OnRouteAdded(MediaRouter router, MediaRouter.RouteInfo route)
        {
            System.Console.WriteLine("Route Added: " + route.Name);
        }

        public override void OnRouteRemoved(MediaRouter router, MediaRouter.RouteInfo route)
        {
            System.Console.WriteLine("Route Removed: " + route.Name);
        }

        public override void OnRouteSelected(MediaRouter router, MediaRouter.RouteInfo route)
        {
            System.Console.WriteLine("Route Selected: " + route.Name);
        }

        public override void OnRouteUnselected(MediaRouter router, MediaRouter.RouteInfo route)
        {
            System.Console.WriteLine("Route Unselected: " + route.Name);
        }
    }
}
