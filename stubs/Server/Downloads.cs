// Stands in for the media file host (the video, audio and document files the API names) and the main API's library of owned titles.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        // A playable item's file is the sample of its kind; other files (documents) are served by name from data/media.
        static void MapDownloads(WebApplication app)
        {
            app.MapGet("/media/{name}", (string name) =>
            {
                var path = Path.Combine(dataDir, "media", Path.GetFileName(name));
                if (!File.Exists(path) && Playable().Any(p => (string)p.item["id"] == Path.GetFileNameWithoutExtension(name)))
                    path = Path.Combine(dataDir, "media", "sample" + Path.GetExtension(name));
                return File.Exists(path) ? Results.File(path, name.EndsWith(".pdf") ? "application/pdf" : "application/octet-stream") : Results.NotFound();
            });
            // The titles a profile is entitled to (ServerApp.Entitle); nobody owns anything by default.
            foreach (var prefix in new[] { "/v4", "/v1" })
                app.MapGroup(prefix).MapGet("/users/library", (HttpContext c) => Q(c, "userId") == "" ? Results.StatusCode(401)
                    : Send(c, new JsonArray(Playable().Where(p => entitled.ContainsKey(Q(c, "profileId") + "/" + p.item["id"])).Select(p => p.season).Distinct()
                        .Select(s => (JsonNode)new JsonObject
                        {
                            ["id"] = int.Parse((string)s["id"]), ["entitlementId"] = int.Parse((string)s["id"]), ["typeId"] = (int)s["typeId"],
                            ["title"] = (string)s["name"], ["posters"] = s["posters"]?.DeepClone(),
                        }).ToArray())));
        }
    }
}
