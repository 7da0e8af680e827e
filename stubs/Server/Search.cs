// Stands in for the main API's keyword search, share links and the watchlist of a profile (list and remove; adds are in Player.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        static int lastWatchlistId;

        static string MediaChannel(JsonObject season) => (string)season["channelPartnerId"] ?? (string)db["search"]["mediaChannel"];

        static JsonObject Hit(JsonNode item, int typeId, string channel, string seasonId = null) => new()
        {
            ["id"] = item["id"].ToString(), ["seasonId"] = seasonId, ["typeId"] = typeId, ["channelPartnerId"] = channel,
            ["title"] = (string)(item["name"] ?? item["title"]), ["synopsis"] = (string)(item["synopsis"] ?? item["short_description"]),
            ["posters"] = item["posters"]?.DeepClone(),
        };

        static void MapSearch(RouteGroupBuilder g)
        {
            // A title matches when its name or synopsis holds the keyword; only the channels asked for are searched.
            g.MapGet("/search", (HttpContext c) =>
            {
                var keyword = Q(c, "keyword").Trim().ToLowerInvariant();
                var channels = Q(c, "channelPartnerIds").Split(',');
                bool Wanted(JsonObject hit) => keyword != "" && channels.Contains((string)hit["channelPartnerId"])
                    && ((string)hit["title"] + " " + (string)hit["synopsis"]).ToLowerInvariant().Contains(keyword);
                JsonArray Of(IEnumerable<JsonObject> hits) => new(hits.Where(Wanted).ToArray());
                var seasons = Seasons().ToList();
                JsonArray Titles(int type) => Of(seasons.Where(s => (int)s["typeId"] == type).Select(s => Hit(s, type, MediaChannel(s))));
                JsonArray Episodes(int seasonType, int type) => Of(seasons.Where(s => (int)s["typeId"] == seasonType)
                    .SelectMany(s => s["episodes"].AsArray().Select(e => Hit(e, type, MediaChannel(s), (string)s["id"]))));
                var series = Titles(46002);
                foreach (var hit in Episodes(46002, 45003))
                    series.Add(hit.DeepClone());
                return Send(c, new JsonObject
                {
                    ["movies"] = Titles(FilmType), ["seasons"] = Titles(46001), ["episodes"] = Episodes(46001, 45002), ["miniMediaSeries"] = series,
                    ["articles"] = Of(db["articles"]["articles"].AsArray().Select(a => Hit(a, 45007, a["channel_partner_id"].ToString()))),
                });
            });
            g.MapPost("/title/share", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var media = (string)body["mediaId"];
                var found = Seasons().Any(s => (int)s["typeId"] == 46002 && s["episodes"].AsArray().Any(e => (string)e["id"] == media));
                return found ? Send(c, new JsonObject { ["url"] = "{server}/share/" + body["channelPartnerId"] + "/" + media }) : Results.NotFound();
            });
            // The list of a signed-in user's profile, one type at a time.
            g.MapGet("/users/profiles/watchlist", (HttpContext c) =>
            {
                string profile = Q(c, "profileId"), type = Q(c, "type");
                if (Q(c, "userId") == "" || profile == "")
                    return Status(401, "Please log in");
                var items = new JsonArray();
                foreach (var item in watchlist.Where(w => (string)w["profileId"] == profile && (string)w["channelId"] == Q(c, "channelPartnerId") && w["removed"] == null))
                {
                    item["watchlistId"] ??= Interlocked.Increment(ref lastWatchlistId).ToString();
                    var (season, episode) = Playable().FirstOrDefault(p => (string)p.item["id"] == (string)item["libraryId"]);
                    var title = (JsonNode)episode ?? Season((string)item["seasonId"]);
                    var typeId = episode != null ? 45002 : (int?)title?["typeId"];
                    if (typeId.ToString() != type)
                        continue;
                    var view = Hit(title, typeId.Value, null, (string)(season ?? title)["id"]);
                    view["name"] = view["title"]?.DeepClone();
                    view["watchlistId"] = (string)item["watchlistId"];
                    items.Add(view);
                }
                return Send(c, items);
            });
            g.MapDelete("/users/profiles/watchlist/{wid}", (HttpContext c, string wid) =>
            {
                var item = watchlist.FirstOrDefault(w => (string)w["watchlistId"] == wid && (string)w["profileId"] == Q(c, "profileId") && w["removed"] == null);
                if (item == null)
                    return Results.NotFound();
                item["removed"] = true;
                return Results.Ok();
            });
        }
    }
}
