// Stands in for the main API's articles routes (data/articles.json, with the articles channel 25), the Bible API (/v1/bibles, one small text) and the web pages the config items link to.
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        static void MapArticles(WebApplication app)
        {
            var data = db["articles"];
            if (Channel("25") == null)
            {
                db["channels"].AsArray().Add(data["channel"].DeepClone());
                db["systemFunctions"]["25"] = data["functions"].DeepClone();
                db["buttons"]["25"] = data["buttons"].DeepClone();
            }
            // Each .pdf page here is only a PDF header line, a comment holding the page's value
            // and the end-of-file marker, with no page objects, unlike a real PDF document; any
            // other page is a minimal HTML page.
            foreach (var page in data["pages"].AsObject())
                app.MapGet("/" + page.Key, () => page.Key.EndsWith(".pdf") ? Results.Text("%PDF-1.4\n% " + page.Value + "\n%%EOF", "application/pdf")
                    : Results.Content($"<html><head><title>{page.Value}</title></head><body><a href=\"tel:+6441234567\">Call us</a></body></html>", "text/html"));
            foreach (var prefix in new[] { "/v4", "/v1" })
            {
                var g = app.MapGroup(prefix);
                g.MapGet("/articles", (HttpContext c) => Send(c, Channel(Q(c, "channelPartnerId")) == null ? null
                    : new JsonArray(data["articles"].AsArray().Where(a => data["articleChannels"].AsArray().Any(ch => (string)ch == Q(c, "channelPartnerId"))).Select(a => (JsonNode)new JsonObject
                    {
                        ["id"] = (int)a["id"], ["title"] = (string)a["title"], ["author"] = (string)a["author"], ["publish_date"] = (string)a["publishDate"],
                        ["short_description"] = (string)a["short_description"], ["location"] = (string)a["location"], ["channel_partner_id"] = (int)a["channel_partner_id"],
                        ["categories"] = (string)a["categories"], ["firstContentType"] = (int)a["articleContent"][0]["contentTypeId"],
                    }).ToArray())));
                g.MapGet("/articles/{id}", (HttpContext c, string id) =>
                    Send(c, data["articles"].AsArray().FirstOrDefault(a => (string)a["id"].ToString() == id)));
                g.MapGet("/articles/image/{id}", (HttpContext c, string id) => Send(c, data["images"][id]));
            }
            var bibles = app.MapGroup("/v1/bibles/{bid}");
            // Any non-empty api-key header passes here, whereas the real Bible API checks the key
            // itself.
            bibles.AddEndpointFilter(async (f, next) => f.HttpContext.Request.Headers["api-key"].ToString() == "" ? Results.StatusCode(401)
                : data["bibles"][(string)f.HttpContext.Request.RouteValues["bid"]] == null ? Results.BadRequest() : await next(f));
            bibles.MapGet("/verses/{id}", (HttpContext c, string bid, string id) => Passage(c, bid, id, v => v == id));
            bibles.MapGet("/chapters/{id}", (HttpContext c, string bid, string id) => Passage(c, bid, id, v => v.StartsWith(id + ".")));
            // Only a query that is a verse range within one chapter gives passages here; a keyword
            // query gives an empty list, unlike the real search, which also matches words.
            bibles.MapGet("/search", (HttpContext c, string bid) =>
            {
                var ends = Q(c, "query").Split('-');
                var first = ends[0].Split('.');
                var last = ends.Length == 2 ? ends[1].Split('.') : null;
                bool inRange(string v) => last?.Length == 3 && first.Length == 3 && v.StartsWith(first[0] + "." + first[1] + ".")
                    && int.TryParse(first[2], out var a) && int.TryParse(last[2], out var b) && int.Parse(v.Split('.')[2]) is var n && n >= a && n <= b;
                var found = Verses(bid, inRange);
                return Send(c, new JsonObject { ["data"] = new JsonObject { ["passages"] = found.Length == 0 ? new JsonArray()
                    : new JsonArray(Root(bid, Q(c, "query"), found, $"{first[1]}:{first[2]}-{last[2]}")) } });
            });
        }

        static (string id, string text)[] Verses(string bid, System.Func<string, bool> match) =>
            db["articles"]["bibles"][bid]["verses"].AsObject().Where(v => match(v.Key)).Select(v => (v.Key, (string)v.Value)).ToArray();

        static IResult Passage(HttpContext c, string bid, string id, System.Func<string, bool> match)
        {
            var found = Verses(bid, match);
            var p = id.Split('.');
            return found.Length == 0 ? Results.NotFound()
                : Send(c, new JsonObject { ["data"] = Root(bid, id, found, p.Length == 3 ? p[1] + ":" + p[2] : p[1]) });
        }

        static JsonObject Root(string bid, string id, (string id, string text)[] verses, string where) => new JsonObject
        {
            ["id"] = id, ["bibleId"] = bid, ["bookId"] = id.Split('.')[0],
            ["reference"] = db["articles"]["bibles"][bid]["books"][id.Split('.')[0]] + " " + where,
            ["content"] = string.Join(" ", verses.Select(v => (verses.Length > 1 ? "[" + v.id.Split('.')[2] + "] " : "") + v.text)),
        };
    }
}
