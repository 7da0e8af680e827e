// Stands in for the main API's media area: movies, seasons and mini-media series with their episodes, single series, flex pages.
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
        const int FilmType = 46003;

        static IEnumerable<JsonObject> Seasons() => db["media"]["seasons"].AsArray().Select(s => s.AsObject());

        static JsonObject Season(string id) => Seasons().FirstOrDefault(s => (string)s["id"] == id);

        static string[] Includes(HttpContext c) => Q(c, "include").Split(',');

        static void MapMedia(RouteGroupBuilder g)
        {
            // A film comes with its feature episode; other seasons list episodes when asked to.
            g.MapGet("/season/{id}", (HttpContext c, string id) =>
            {
                var season = Season(id);
                if (season == null)
                    return Results.NotFound();
                var wanted = Includes(c);
                var view = season.DeepClone().AsObject();
                view.Remove("episodes");
                if (wanted.Contains("episodes") || (int?)season["typeId"] == FilmType)
                    view["episodes"] = new JsonArray(season["episodes"].AsArray().Select(e => Episode(season, e, wanted, "episodes.")).ToArray());
                return Send(c, view);
            });
            g.MapGet("/episode/{id}", (HttpContext c, string id) =>
            {
                var found = Seasons().SelectMany(s => s["episodes"].AsArray().Select(e => (s, e))).FirstOrDefault(p => (string)p.e["id"] == id);
                return found.s == null ? Results.NotFound() : Send(c, Episode(found.s, found.e, Includes(c), ""));
            });
            g.MapGet("/SingleSeries/{cid}", (HttpContext c, string cid) =>
            {
                var ids = db["media"]["singleSeries"][cid]?.AsArray();
                var seasons = ids?.Select(i => (JsonNode)new JsonObject { ["season_translation_id"] = (string)i }).ToArray();
                return Send(c, ids == null ? null : new JsonObject { ["data"] = new JsonObject { ["seasons"] = new JsonObject { ["data"] = new JsonArray(seasons) } } });
            });
            // A season without a page answers null: the app then opens the series screen.
            g.MapGet("/dy-page/checkPage", (HttpContext c) =>
            {
                var id = Q(c, "seasonId");
                var page = db["media"]["pages"][id];
                if (page != null)
                    return Send(c, page);
                return Season(id) == null ? Results.NotFound() : Results.Content("null", "application/json");
            });
        }

        // An episode as the API sends it: with its season, and its assets and tags when the include names them.
        static JsonNode Episode(JsonObject season, JsonNode episode, string[] wanted, string prefix)
        {
            var view = episode.DeepClone().AsObject();
            foreach (var part in new[] { "avAssets", "contentTags" })
                if (!wanted.Contains(prefix + part))
                    view.Remove(part);
            view["season"] = new JsonObject
            {
                ["id"] = (string)season["id"],
                ["name"] = (string)season["name"],
                ["posters"] = season["posters"]?.DeepClone(),
                ["voucherOnly"] = season["voucherOnly"]?.ToJsonString(),
            };
            return view;
        }
    }
}
