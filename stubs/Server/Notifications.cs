// Stands in for the main API's push routes: device registration, recent notifications and topics, kept in memory; and for the
// server's sending of a push message (POST /push), which the phone's `push` command asks for.
using System;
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
        // The messages sent by push to each channel's devices, listed with its recent notifications; kept in memory.
        public static readonly Dictionary<string, List<JsonObject>> Pushed = new();

        // The notifications each channel has sent (data/notifications.json); a device asks with its push token.
        static void MapNotifications(RouteGroupBuilder g)
        {
            g.MapGet("/notification/recent", (HttpContext c) => Q(c, "applicationToken") == "" ? Results.BadRequest()
                : Send(c, ByChannel("notifications", Q(c, "channelPartnerId"), "[]") is JsonArray sent
                    ? new JsonArray(sent.Concat(Pushed.GetValueOrDefault(Q(c, "channelPartnerId"), new())).Select(n => n.DeepClone()).ToArray()) : null));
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

        // Sends a push message (its data as a form: id, title, message, sentTime and the link's parameters) to the channel's devices.
        static void MapPush(WebApplication app)
        {
            app.MapPost("/push", async (HttpContext c) =>
            {
                var channel = Q(c, "channelPartnerId");
                if (Channel(channel) == null)
                    return Results.NotFound();
                var form = await c.Request.ReadFormAsync();
                var fields = new[] { "id", "title", "message", "sentTime" };
                var parameters = new JsonObject(form.Where(f => !fields.Contains(f.Key)).Select(f => KeyValuePair.Create(f.Key, (JsonNode)(string)f.Value)));
                int.TryParse(form["id"], out var id);
                var sent = Pushed.TryGetValue(channel, out var list) ? list : Pushed[channel] = new();
                sent.RemoveAll(n => (int)n["id"] == id);
                sent.Add(new JsonObject
                {
                    ["id"] = id, ["title"] = (string)form["title"], ["message"] = (string)form["message"],
                    ["sentTime"] = form.ContainsKey("sentTime") ? (string)form["sentTime"] : DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["parameters"] = parameters.Count == 0 ? null : parameters
                });
                return Results.Ok();
            });
        }
    }
}
