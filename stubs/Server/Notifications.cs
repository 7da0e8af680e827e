// Stands in for the main API's push routes: device registration, recent notifications and topics, kept in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        // The devices registered for push (token -> channel), and the topics each has left; kept in memory.
        public static readonly Dictionary<string, string> Devices = new();
        static readonly Dictionary<string, int[]> leftTopics = new();

        // The notifications each channel has sent (data/notifications.json); a device asks with its push token.
        static void MapNotifications(RouteGroupBuilder g)
        {
            g.MapGet("/notification/recent", (HttpContext c) =>
                Q(c, "applicationToken") == "" ? Results.BadRequest() : Send(c, ByChannel("notifications", Q(c, "channelPartnerId"), "[]")));
            g.MapPost("/notification/registerApplication", (HttpContext c) =>
            {
                if (Q(c, "applicationToken") == "" || Channel(Q(c, "channelPartnerId")) == null)
                    return Results.BadRequest();
                Devices[Q(c, "applicationToken")] = Q(c, "channelPartnerId");
                return Results.Ok();
            });
            g.MapGet("/notification/topics", (HttpContext c) => Send(c, ByChannel("topics", Q(c, "channelPartnerId"), "[]")));
            // A token not registered here (e.g. before a restart) is a device that has left no topic.
            g.MapGet("/notification/unSubscribeTopic", (HttpContext c) => Q(c, "applicationToken") == "" ? Results.NotFound()
                : Send(c, new JsonArray(leftTopics.GetValueOrDefault(Q(c, "applicationToken"), new int[0])
                    .Select(id => (JsonNode)new JsonObject { ["notification_topic_id"] = id }).ToArray())));
            g.MapPost("/notification/unSubscribeTopic", async (HttpContext c) =>
            {
                if (Q(c, "applicationToken") == "")
                    return Results.NotFound();
                var form = await c.Request.ReadFormAsync();
                leftTopics[Q(c, "applicationToken")] = form["notificationTopicIds[]"].Select(int.Parse).ToArray();
                return Results.Ok();
            });
        }
    }
}
