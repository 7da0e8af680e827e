using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        // The notifications each channel has sent (data/notifications.json); a device asks with its push token.
        static void MapNotifications(RouteGroupBuilder g)
        {
            g.MapGet("/notification/recent", (HttpContext c) =>
                Q(c, "applicationToken") == "" ? Results.BadRequest() : Send(c, ByChannel("notifications", Q(c, "channelPartnerId"), "[]")));
        }
    }
}
