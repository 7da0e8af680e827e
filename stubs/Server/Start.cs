// Stands in for the main API's offline usage routes: the plays and launches an app recorded offline, kept in memory.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        public static readonly List<JsonObject> OfflineUsage = new();

        static void MapStart(RouteGroupBuilder g)
        {
            foreach (var path in new[] { "/offlinePlay", "/notification/registerOffline" })
                g.MapPost(path, async (HttpContext c) =>
                {
                    var usage = new JsonObject { ["path"] = c.Request.Path + c.Request.QueryString, ["body"] = await JsonNode.ParseAsync(c.Request.Body) };
                    lock (OfflineUsage) OfflineUsage.Add(usage);
                    return Results.Ok();
                });
        }
    }
}
