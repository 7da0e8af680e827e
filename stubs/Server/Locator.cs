// Stands in for the main API's locator and store-finder routes: branches, regions and favourite pickup stores.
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
        // Each user's favourite pickup store, by user id, kept in memory.
        public static readonly Dictionary<string, JsonObject> FavouriteStores = new();

        // Branches and regions of each channel (data/locator.json): search by text, regions (groups) and their
        // stores, and the signed-in user's favourite pickup store.
        static void MapLocator(RouteGroupBuilder g)
        {
            g.MapGet("/location/{query?}", (HttpContext c, string query) =>
            {
                var q = query ?? "";
                return Send(c, LocatorBranches(Q(c, "channelPartnerId"), b => new[] { "name", "address" }.Any(k => LocatorHas(b[k], q))
                    || b["keywords"].AsArray().Any(k => LocatorHas(k["keyword"], q))));
            });
            g.MapGet("/location/byRegion/{regionId}", (HttpContext c, string regionId) =>
            {
                var (channel, group) = LocatorGroup(regionId);
                return group == null ? Results.NotFound() : Send(c, LocatorBranches(channel, b => group["stores"].AsArray().Any(s => (string)s == (string)b["id"])));
            });
            g.MapGet("/group", (HttpContext c) => Send(c, Locator(Q(c, "channelPartnerId")) == null ? null : new JsonArray(Locator(Q(c, "channelPartnerId"))["groups"].AsArray()
                .Where(gr => (string)gr["paGroupId"] == Q(c, "paGroupId")).Select(gr => (JsonNode)new JsonObject { ["groupName"] = (string)gr["groupName"], ["groupId"] = (int)gr["groupId"] }).ToArray())));
            g.MapGet("/favourite/stores", (HttpContext c) => FavouriteOf(c, (user, _) =>
            {
                lock (FavouriteStores) return Send(c, FavouriteStores.TryGetValue(user, out var fav) ? new JsonArray(fav.DeepClone()) : new JsonArray());
            }));
            g.MapPost("/favourite/stores/{storeId}", (HttpContext c, string storeId) => FavouriteOf(c, (user, channel) =>
            {
                var store = LocatorBranches(channel, b => (string)b["id"] == storeId).FirstOrDefault();
                if (store == null)
                    return Results.NotFound();
                var group = Locator(channel)["groups"].AsArray().FirstOrDefault(gr => gr["stores"].AsArray().Any(s => (string)s == storeId));
                lock (FavouriteStores) FavouriteStores[user] = new JsonObject { ["id"] = FavouriteStores.Count + 1, ["locationId"] = int.Parse(storeId),
                    ["storename"] = (string)store["name"], ["groupname"] = (string)group?["groupName"] };
                return Results.Ok();
            }));
            g.MapDelete("/favourite/stores/{storeId}", (HttpContext c, string storeId) => FavouriteOf(c, (user, _) =>
            {
                lock (FavouriteStores)
                    if (FavouriteStores.TryGetValue(user, out var fav) && (int)fav["locationId"] == int.Parse(storeId))
                        FavouriteStores.Remove(user);
                return Results.Ok();
            }));
        }

        static JsonNode Locator(string channel) => Channel(channel) == null ? null : db["locator"][channel];

        static bool LocatorHas(JsonNode field, string q) => ((string)field ?? "").Contains(q, StringComparison.OrdinalIgnoreCase);

        static JsonArray LocatorBranches(string channel, Func<JsonNode, bool> which) => Locator(channel) == null ? null
            : new JsonArray(Locator(channel)["branches"].AsArray().Where(which).Select(b => b.DeepClone()).ToArray());

        static (string, JsonNode) LocatorGroup(string id) => db["locator"].AsObject().SelectMany(ch => ch.Value["groups"].AsArray().Select(gr => (ch.Key, gr)))
            .FirstOrDefault(x => x.gr["groupId"].ToString() == id);

        // Refuses a request without a token issued at login (401) or for an unknown channel (404); hands on the token's user.
        static IResult FavouriteOf(HttpContext c, Func<string, string, IResult> handle)
        {
            var user = BearerUser(c);
            if (user == null)
                return Results.Unauthorized();
            return Locator(Q(c, "channelPartnerId")) == null ? Results.NotFound() : handle(user, Q(c, "channelPartnerId"));
        }
    }
}
