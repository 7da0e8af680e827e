// Stands in for the app's servers: main API (/v4 VOD, /v1 Product), Norsania and Bible APIs; licence servers refuse.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        static readonly string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
        static readonly Dictionary<string, JsonNode> db = Directory.GetFiles(dataDir, "*.json")
            .ToDictionary(Path.GetFileNameWithoutExtension, f => JsonNode.Parse(File.ReadAllText(f)));
        static readonly SemaphoreSlim one = new SemaphoreSlim(1);
        static readonly string[] appTypes = { "android", "ios" };
        // The requests that reached the server; each is also written to its output.
        public static int Requests;
        // While a test sets it, every request is answered 503, as by a server that is down for a moment.
        public static bool Unavailable;

        public static void Main(string[] args)
        {
            var app = Start(int.Parse(args[0]));
            Console.WriteLine("Server on " + app.Urls.First());
            app.WaitForShutdown();
        }

        public static WebApplication Start(int port)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            var app = builder.Build();
            app.Urls.Add("http://127.0.0.1:" + port);
            app.Use(async (c, next) =>
            {
                Interlocked.Increment(ref Requests);
                Console.WriteLine(c.Request.Method + " " + c.Request.Path + c.Request.QueryString);
                if (Unavailable) { c.Response.StatusCode = 503; return; }
                await one.WaitAsync();
                try { await next(c); }
                finally { one.Release(); }
            });
            foreach (var prefix in new[] { "/v4", "/v1" })
                MapApi(app.MapGroup(prefix));
            MapArticles(app);
            MapCheckout(app);
            MapDownloads(app);
            app.MapGet("/images/{name}", (string name) =>
            {
                var path = Path.Combine(dataDir, "images", Path.GetFileName(name));
                return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
            });
            MapNorsania(app.MapGroup("/norsania/apiv2"));
            MapNorsaniaRosters(app);
            MapPush(app);
            app.MapPost("/license-proxy-widevine/cenc/", () => Results.StatusCode(403));
            app.Start();
            return app;
        }

        static void MapApi(RouteGroupBuilder g)
        {
            g.AddEndpointFilter(async (f, next) =>
                f.HttpContext.Request.Query["appType"].Any(t => !appTypes.Contains(t)) ? Results.BadRequest() : await next(f));

            g.MapGet("/channels/{id}", (HttpContext c, string id) => Send(c, View(Channel(id), Q(c, "include"))));
            g.MapGet("/channels/multiple", (HttpContext c) =>
            {
                var ids = Q(c, "channelIds").Split(',');
                return Send(c, new JsonArray(Channels().Where(ch => ids.Contains((string)ch["id"])).Select(ch => View(ch, "")).ToArray()));
            });
            g.MapGet("/channels", (HttpContext c) => Send(c, new JsonArray(Channels()
                .Where(ch => Is(c, ch, "channelType") && (Is(c, ch, "parentChannel") || (string)ch["id"] == Q(c, "parentChannel")))
                .Select(ch => View(ch, Q(c, "include"))).ToArray())));
            g.MapGet("/channels/{id}/banners", (HttpContext c, string id) => Send(c, ByChannel("banners", id, "[]")));
            g.MapGet("/systemFunction/{id}", (HttpContext c, string id) => Send(c, ByChannel("systemFunctions", id, "[]")));
            g.MapGet("/systemFunction/{id}/ssconfig", (HttpContext c, string id) => Send(c, ByChannel("config", id, "[]")));
            g.MapGet("/systemFunction/{id}/config", (HttpContext c, string id) => Send(c, ByChannel("config", id, "{}")));
            g.MapGet("/channel-customise/messages/{id}/", (HttpContext c, string id) => Send(c, ByChannel("messages", id, "{}")));
            g.MapGet("/app/button/{id}", (HttpContext c, string id) =>
            {
                var order = Q(c, "orderType");
                if (order != "main" && order != "account")
                    return Results.BadRequest();
                return Channel(id) == null ? Results.NotFound() : Send(c, db["buttons"][id]?[order] ?? new JsonArray());
            });
            g.MapGet("/app/{version}/check", (HttpContext c, string version) =>
            {
                var platform = db["versions"][Q(c, "appType")];
                if (platform == null)
                    return Results.BadRequest();
                if (Channel(Q(c, "channelPartnerId")) == null)
                    return Results.NotFound();
                var expired = Version.TryParse(version, out var v) && v < Version.Parse((string)platform["minimum"]);
                return Send(c, new JsonObject { ["is_expired"] = expired, ["app_store_link"] = (string)platform["app_store_link"] });
            });
            g.MapGet("/theme/{id}", (HttpContext c, string id) => Send(c, ByChannel("themes", id, "{}")));
            MapStart(g);
            MapEvents(g);
            MapNotifications(g);
            MapGiving(g);
            MapMedia(g);
            MapLocator(g);
            MapHome(g);
            MapPlayer(g);
            MapAccount(g);
            MapProfiles(g);
            MapGrocery(g);
            MapNotes(g);
            MapCoupons(g);
            MapOffers(g);
            MapSearch(g);
        }

        static string Q(HttpContext c, string key) => c.Request.Query[key].ToString();

        static IEnumerable<JsonObject> Channels() => db["channels"].AsArray().Select(ch => ch.AsObject());

        static JsonObject Channel(string id) => Channels().FirstOrDefault(ch => (string)ch["id"] == id);

        static bool Is(HttpContext c, JsonObject ch, string key) => Q(c, key) == "" || (string)ch[key] == Q(c, key);

        static JsonNode ByChannel(string file, string id, string fallback) =>
            Channel(id) == null ? null : db[file][id] ?? JsonNode.Parse(fallback);

        static JsonNode View(JsonObject channel, string include)
        {
            if (channel == null)
                return null;
            var view = channel.DeepClone().AsObject();
            var wanted = include.ToLowerInvariant().Split(',');
            if (!wanted.Contains("sites"))
                view.Remove("sites");
            if (!wanted.Contains("contactinformation"))
                view.Remove("contactInformation");
            return view;
        }

        static IResult Send(HttpContext c, JsonNode node) => node == null ? Results.NotFound()
            : Results.Content(node.ToJsonString().Replace("{server}", c.Request.Scheme + "://" + c.Request.Host), "application/json");
    }
}
