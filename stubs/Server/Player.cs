// Stands in for the main API's playback: /play (paid titles refused unless the profile is entitled; it keeps the user's devices and the profile's play history), play/check, DRM heartbeats, positions, latest mini-media, watchlist adds; the cast copy of each video.
using System;
using System.Collections.Concurrent;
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
        static readonly ConcurrentDictionary<string, bool> entitled = new();
        static readonly ConcurrentDictionary<string, string> liveStreams = new();
        static readonly ConcurrentDictionary<string, int> positions = new();
        static readonly ConcurrentBag<JsonNode> watchlist = new();
        // The devices (the /play requests' application tokens) that have played for each user, by user id.
        static readonly Dictionary<string, HashSet<string>> playingDevices = new();

        public static void Entitle(string profileId, string episodeId) => entitled[profileId + "/" + episodeId] = true;

        static JsonNode Player(string key) => db["player"][key];

        // Episodes, trailers and extras of every season, each with its season.
        static IEnumerable<(JsonObject season, JsonObject item)> Playable() => Seasons().SelectMany(s =>
            new[] { "episodes", "trailers", "extras" }.SelectMany(k => s[k]?.AsArray() ?? new JsonArray()).Select(i => (s, i.AsObject())));

        // A film, series episode or mini-media episode played (or its position saved) goes to the top of the profile's play history.
        static void Watched(string profile, string id)
        {
            var (season, item) = Playable().FirstOrDefault(p => (string)p.item["id"] == id && p.season["episodes"].AsArray().Contains(p.item));
            if (profile == "" || season == null)
                return;
            var film = (int)season["typeId"] == FilmType;
            var entry = new JsonObject
            {
                ["titleType"] = film ? 45001 : (int)season["typeId"] == 46002 ? 45003 : 45002, ["id"] = film ? (string)season["id"] : id,
                ["name"] = film ? (string)season["name"] : (string)season["name"] + ": " + (string)item["name"], ["watchedAt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["posters"] = (film ? season : item)["posters"]?.DeepClone()
            };
            var history = (db["profiles"]["history"][profile] ??= new JsonArray()).AsArray();
            foreach (var old in history.Where(h => h["id"].ToString() == (string)entry["id"] && (int)h["titleType"] == (int)entry["titleType"]).ToList())
                history.Remove(old);
            history.Insert(0, entry);
        }

        static JsonObject Refusal(string message) => new() { ["status_code"] = 403, ["message"] = message };

        static void MapPlayer(RouteGroupBuilder g)
        {
            g.MapGet("/play", (HttpContext c) =>
            {
                string id = Q(c, "episodeId"), profile = Q(c, "profileId"), type = Q(c, "mediaType");
                var (season, item) = Playable().FirstOrDefault(p => (string)p.item["id"] == id);
                var assets = item?["avAssets"]?.AsArray();
                if (item == null || assets != null && !assets.Any(a => (string)a["mediaType"] == type))
                    return Results.NotFound();
                if (Player("paid").AsArray().Any(p => (string)p == id) && !entitled.ContainsKey(profile + "/" + id))
                    return Results.Json(Refusal((string)Player("refusal")), statusCode: profile == "" ? 401 : 403);
                if (ProfileOwner(profile) is { } owner && Q(c, "applicationToken") != "")
                    lock (playingDevices)
                        (playingDevices.TryGetValue((string)owner["id"], out var devices) ? devices : playingDevices[(string)owner["id"]] = new()).Add(Q(c, "applicationToken"));
                Watched(profile, id);
                var url = "{server}/media/" + id + (type == "2" ? ".mp3" : ".mpd");
                if (type == "2")
                    return Send(c, new JsonObject { ["assetUrl"] = url });
                var encrypted = (bool?)season["encrypted"] == true;
                var session = profile + "-" + id;
                var asset = new JsonObject
                {
                    ["name"] = (string)item["name"], ["encrypted"] = encrypted, ["assetUrl"] = url, ["entitlementId"] = "e" + id,
                    ["lastPosition"] = positions.GetValueOrDefault(profile + "/e" + id),
                    ["chromecast"] = new JsonObject { ["assetUrl"] = "{server}/media/" + id + ".mp4", ["sessionId"] = session },
                };
                if (encrypted)
                    asset["drm"] = new JsonObject { ["drmAssetId"] = id, ["merchant"] = "fenvera", ["sessionId"] = session, ["assetUrl"] = url };
                return Send(c, asset);
            });
            // The licence was refused: a stream limit when the profile's other streams are live, a device limit when more devices than
            // the data's limit have played for the profile's user.
            g.MapGet("/play/check", (HttpContext c) =>
            {
                var profile = Q(c, "sessionId").Split('-')[0];
                var others = liveStreams.Count(s => s.Value == profile && s.Key != Q(c, "sessionId"));
                int devices;
                lock (playingDevices) devices = playingDevices.GetValueOrDefault((string)ProfileOwner(profile)?["id"] ?? "")?.Count ?? 0;
                return Send(c, new JsonObject { ["is_user_at_device_limit"] = devices > (int)Player("deviceLimit"), ["is_at_concurrent_streams_limit"] = others >= (int)Player("streamLimit") });
            });
            g.MapPut("/drm/streams/heartbeat", async (HttpContext c) =>
            {
                var session = (string)(await JsonNode.ParseAsync(c.Request.Body))["drmSessionId"];
                liveStreams[session] = session.Split('-')[0];
                return Results.NoContent();
            });
            g.MapPut("/drm/streams/heartbeat/stop", async (HttpContext c) =>
            {
                liveStreams.TryRemove((string)(await JsonNode.ParseAsync(c.Request.Body))["drmSessionId"], out _);
                return Results.NoContent();
            });
            g.MapPost("/profiles/entitlements/position", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                positions[body["profileId"] + "/" + body["entitlementId"]] = (int)body["position"];
                Watched((string)body["profileId"], ((string)body["entitlementId"])?.TrimStart('e'));
                return Results.Ok();
            });
            g.MapDelete("/profiles/{pid}/entitlements/{eid}/position", (string pid, string eid) =>
                positions.TryRemove(pid + "/" + eid, out _) ? Results.Ok() : Results.NotFound());
            g.MapPost("/users/profiles/watchlist", async (HttpContext c) =>
            {
                var item = await JsonNode.ParseAsync(c.Request.Body);
                if (string.IsNullOrEmpty((string)item["profileId"]))
                    return Results.BadRequest();
                watchlist.Add(item);
                return Results.Ok();
            });
        }
    }
}
