// Stands in for the main API's home screens: carousel lists, genre and dynamic rows, and the rows' items (data/carousels.json).
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        static void MapHome(RouteGroupBuilder g)
        {
            var data = db["carousels"];
            g.MapGet("/carousels/list", (HttpContext c) =>
            {
                var cid = Q(c, "channelPartnerId");
                if (Channel(cid) == null || !int.TryParse(Q(c, "carouselFeatureType"), out var page))
                    return Results.BadRequest();
                return Send(c, Rows(c, data["lists"][cid + "/" + page]));
            });
            g.MapGet("/carousels/genres/{kind}/{cid}", (HttpContext c, string kind, string cid) =>
                Channel(cid) == null || (kind != "movies" && kind != "seasons") ? Results.NotFound()
                : Send(c, new JsonArray((data["genres"][cid]?[kind]?.AsArray() ?? new JsonArray()).Select((r, i) =>
                    (JsonNode)new JsonObject { ["heading"] = (string)r["heading"], ["link"] = RowLink(c, (string)r["row"]), ["position"] = i + 1 }).ToArray())));
            g.MapGet("/carousels/dynamic/{cid}", (HttpContext c, string cid) => Channel(cid) == null ? Results.NotFound() : Send(c, Rows(c, data["dynamic"][cid])));
            g.MapGet("/carousels/rows/{id}", (HttpContext c, string id) =>
                Send(c, data["rows"][id] == null ? null : new JsonArray(data["rows"][id]["items"].AsArray().Select(Item).ToArray())));
            g.MapGet("/episode/byType/{type}", (HttpContext c, string type) => Channel(Q(c, "channelPartnerId")) == null ? Results.NotFound()
                : Send(c, new JsonArray(Seasons().Where(s => MediaChannel(s) == Q(c, "channelPartnerId")
                    && (int)s["typeId"] == type switch { "45001" => FilmType, "45002" => 46001, "45003" => 46002, _ => 0 })
                    .SelectMany(s => s["episodes"].AsArray().Select(e => Episode(s, e, Includes(c), ""))).ToArray())));
        }

        // A row's item: written out in the data, or made from a season of data/media.json.
        static JsonNode Item(JsonNode item)
        {
            if (item is JsonObject)
                return item.DeepClone();
            var s = Season((string)item);
            return new JsonObject
            {
                ["seasonId"] = (string)s["id"], ["title"] = (string)s["name"], ["typeId"] = (int)s["typeId"], ["synopsis"] = (string)s["synopsis"],
                ["posters"] = s["posters"]?.DeepClone(), ["banners"] = s["banners"]?.DeepClone(), ["channel_partner_id"] = (string)s["channelPartnerId"],
            };
        }

        static string RowLink(HttpContext c, string id) => "{server}" + c.Request.Path.Value[..3] + "/carousels/rows/" + id;

        static JsonArray Rows(HttpContext c, JsonNode ids) => new JsonArray((ids?.AsArray() ?? new JsonArray()).Select((id, i) =>
        {
            var row = db["carousels"]["rows"][(string)id];
            return (JsonNode)new JsonObject
            {
                ["heading"] = (string)row["heading"], ["link"] = RowLink(c, (string)id), ["position"] = i + 1,
                ["type"] = (string)row["type"], ["carouselType"] = (string)row["carouselType"],
            };
        }).ToArray());
    }
}
