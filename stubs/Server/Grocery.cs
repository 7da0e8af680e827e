// Stands in for the main API's grocery-order routes: categories, products and their combinations, search, favourite products, orders.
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
        // Orders and favourite products as they arrived, kept in memory for each signed-in user.
        public static readonly List<JsonObject> Orders = new();
        public static readonly List<JsonObject> FavouriteProducts = new();

        // The products of each channel (data/grocery.json) with their option groups and combinations; a withdrawn
        // combination is still listed in the catalogue but check-product and orders refuse it.
        static void MapGrocery(RouteGroupBuilder g)
        {
            g.MapGet("/category", (HttpContext c) => Send(c, Channel(Q(c, "channelPartnerId")) == null ? null : db["grocery"][Q(c, "channelPartnerId")]?["categories"] ?? new JsonArray()));
            g.MapGet("/product/category/{id}", (HttpContext c, int id) => Send(c, new JsonArray(Products().Where(p => (int)p["categoryId"] == id).Select(p => p.DeepClone()).ToArray())));
            g.MapGet("/product/detail/{id}", (HttpContext c, int id) => Send(c, Product(id)));
            g.MapGet("/product/check-product", (HttpContext c) =>
            {
                var chosen = JsonNode.Parse(Q(c, "attributes")).AsArray();
                var product = Product(int.TryParse(Q(c, "paProductId"), out var id) ? id : 0);
                var combination = product?["combinations"].AsArray().FirstOrDefault(k => k["withdrawn"] == null && k["attributes"].AsArray()
                    .All(a => chosen.Any(x => (int)x["id"] == (int)a["id"] && (string)x["value"] == (string)a["value"])));
                if (product == null || combination == null && product["combinations"].AsArray().Count > 0)
                    return Results.NotFound();
                var found = product.DeepClone();
                if (combination != null)
                    found["productId"] = int.Parse((string)combination["productId"]);
                return Send(c, found);
            });
            g.MapGet("/product/search", (HttpContext c) => Send(c, new JsonObject { ["products"] = new JsonArray(Products()
                .Where(p => LocatorHas(p["productName"], Q(c, "keyword")) || LocatorHas(p["description"], Q(c, "keyword"))).Select(p => p.DeepClone()).ToArray()) }));
            g.MapGet("/favourite/{userId}", (HttpContext c, string userId) => AsUser(c, userId, () =>
            {
                lock (FavouriteProducts)
                    return Send(c, new JsonArray(FavouriteProducts.Where(f => (string)f["userId"] == userId).Select(f =>
                    {
                        var p = Product(int.Parse((string)f["productId"])).AsObject();
                        p["id"] = (string)f["id"];
                        return (JsonNode)p;
                    }).ToArray()));
            }));
            g.MapPost("/favourite", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                return AsUser(c, (string)body["userId"], () =>
                {
                    if (!int.TryParse((string)body["productId"], out var id) || Product(id) == null)
                        return Results.NotFound();
                    var now = DateTime.UtcNow.ToString("o");
                    lock (FavouriteProducts)
                    {
                        var fav = new JsonObject { ["id"] = Guid.NewGuid().ToString("N"), ["createdAt"] = now, ["updatedAt"] = now, ["userId"] = (string)body["userId"], ["productId"] = id.ToString() };
                        FavouriteProducts.Add(fav);
                        return Send(c, fav);
                    }
                });
            });
            g.MapDelete("/favourite/{id}", (HttpContext c, string id) =>
            {
                lock (FavouriteProducts)
                {
                    var fav = FavouriteProducts.FirstOrDefault(f => (string)f["id"] == id);
                    return fav == null ? Results.NotFound() : AsUser(c, (string)fav["userId"], () => FavouriteProducts.Remove(fav) ? Results.Ok() : Results.NotFound());
                }
            });
            g.MapPost("/order", async (HttpContext c) =>
            {
                var order = (await JsonNode.ParseAsync(c.Request.Body)).AsObject();
                return AsUser(c, (string)order["userId"], () =>
                {
                    var channel = db["locator"].AsObject().FirstOrDefault(ch => ch.Value["branches"].AsArray().Any(b => (string)b["id"] == (string)order["storeId"])).Key;
                    var lines = order["orderDetails"]?.AsArray() ?? new JsonArray();
                    var required = db["grocery"][channel ?? ""]?["attributes"].AsArray().Where(a => (string)a["optional"] != "true").Select(a => (int)a["attributeId"]);
                    if (channel == null || lines.Count == 0 || lines.Any(l => !Orderable((int)l["productId"]) || (int)l["quantity"] < 1)
                        || required.Any(id => !(order["attributes"]?.AsArray() ?? new JsonArray()).Any(a => (int)a["id"] == id && !string.IsNullOrWhiteSpace((string)a["value"]))))
                        return Status(422, "The order is not complete.");
                    lock (Orders)
                    {
                        order["id"] = Orders.Count + 1;
                        Orders.Add(order);
                    }
                    Console.WriteLine("Order " + order["id"] + " held: " + order.ToJsonString());
                    return Results.Created("/order/" + order["id"], null);
                });
            });
        }

        static IEnumerable<JsonObject> Products() => db["grocery"].AsObject().SelectMany(ch => ch.Value["products"].AsArray()).Select(p => p.AsObject());

        static JsonNode Product(int id) => Products().FirstOrDefault(p => (int)p["productId"] == id)?.DeepClone();

        // A product without options, or a combination of options that is not withdrawn.
        static bool Orderable(int id) => Products().Any(p => (int)p["productId"] == id && p["combinations"].AsArray().Count == 0)
            || Products().SelectMany(p => p["combinations"].AsArray()).Any(k => (string)k["productId"] == id.ToString() && k["withdrawn"] == null);

        // Refuses (401) a request whose bearer token was not issued to the given user.
        static IResult AsUser(HttpContext c, string userId, Func<IResult> handle) => Issued(c, userId) ? handle() : Results.Unauthorized();
    }
}
