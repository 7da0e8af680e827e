// Stands in for the main API's giving routes: the appeals each channel gives to (data/appeals.json, each for one site), giving
// numbers, the transaction token, donation history and recurring gifts; and for the payment service's checkout page.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        // Gifts waiting for their checkout, by token; gifts made (payments) and recurring gifts per user (data/gifts.json), kept in memory.
        static readonly Dictionary<string, JsonObject> giftsByToken = new();

        static IEnumerable<JsonObject> Gifts(string key) => db["gifts"][key].AsArray().Select(g => g.AsObject());

        static void MapGiving(RouteGroupBuilder g)
        {
            g.MapGet("/financials/appeal/getAll/{id}", (HttpContext c, string id) => Send(c, ByChannel("appeals", id, "[]")));
            g.MapPost("/financials/users/fetch/givingNumber", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var user = User((string)body["id"]);
                return user == null || Channel((string)body["channelId"]) == null ? Results.Content("null", "application/json")
                    : Send(c, new JsonObject { ["givingNumber"] = (string)body["channelId"] + "-" + user["id"] });
            });
            g.MapPost("/financials/transaction/token", async (HttpContext c) =>
            {
                var body = (await JsonNode.ParseAsync(c.Request.Body)).AsObject();
                string userId = (string)body["id"], channelId = (string)body["channelId"], interval = (string)body["interval"] ?? "";
                var appeal = ByChannel("appeals", channelId, "[]")?.AsArray().FirstOrDefault(a => (string)a["id"] == (string)body["appealId"] && (string)a["siteId"] == (string)body["siteId"]);
                if (!string.IsNullOrEmpty(userId) && (User(userId) == null || TokenUser((string)body["token"]) != userId))
                    return Status(401, "Please log in again.");
                if (appeal == null || !double.TryParse((string)body["amount"], NumberStyles.Float, CultureInfo.InvariantCulture, out var amount) || amount < 1
                    || (interval != "" && ((bool?)appeal["isRecurring"] != true || interval != "week" && interval != "month"))
                    || !DateTime.TryParseExact((string)body["startDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var start) || interval != "" && start < DateTime.Today)
                    return Status(400, "The gift is not valid.");
                var cents = Math.Round(amount * 100);
                if ((string)body["isTransactionFeesIncluded"] == "1")
                    cents += Math.Round(cents * double.Parse((string)Channel(channelId)["commissionRate"], CultureInfo.InvariantCulture)) + int.Parse((string)Channel(channelId)["commissionFix"]);
                var token = Guid.NewGuid().ToString("N");
                giftsByToken[token] = new JsonObject
                {
                    ["userId"] = userId ?? "", ["channelId"] = channelId, ["appeals_id"] = (string)appeal["id"], ["appeal_name"] = (string)appeal["name"],
                    ["tra_amount"] = cents.ToString(CultureInfo.InvariantCulture), ["interval"] = interval, ["startDate"] = start.ToString("yyyy-MM-dd"), ["paid"] = false
                };
                return Send(c, new JsonObject { ["token"] = token });
            });
            g.MapGet("/financials/summary/customer/recentTransactions/{uid}/{cid}", (HttpContext c, string uid, string cid) =>
                Send(c, Listed(Gifts("payments").Where(p => (string)p["userId"] == uid && (string)p["channelId"] == cid).Reverse())));
            g.MapGet("/financials/summary/customer/upcomingTransactions/{uid}/{cid}", (HttpContext c, string uid, string cid) =>
                Send(c, Listed(Gifts("recurring").Where(s => (string)s["userId"] == uid && (string)s["channelId"] == cid && !(bool)s["cancelled"]).Select(Upcoming))));
            g.MapGet("/financials/summary/customer/subscription/recentTransactions/{subId}", (HttpContext c, string subId) =>
                Send(c, Listed(Gifts("payments").Where(p => (string)p["subscription_id"] == subId).Reverse())));
            g.MapGet("/financials/transaction/cancel/{subId}", (HttpContext c, string subId) =>
            {
                var gift = Gifts("recurring").FirstOrDefault(s => (string)s["subscription_id"] == subId && !(bool)s["cancelled"]);
                if (gift != null)
                    gift["cancelled"] = true;
                return Send(c, new JsonObject { ["data"] = gift != null ? "true" : "false" });
            });
        }

        // The checkout page a gift's token opens stands in for the payment service: it shows the gift and takes no payment.
        static void MapCheckout(WebApplication app)
        {
            app.MapGet("", (HttpContext c) =>
            {
                if (!giftsByToken.TryGetValue(Q(c, "tk"), out var gift) || (string)gift["channelId"] != Q(c, "channelPartnerId"))
                    return Results.Content("<html><head><title>Checkout link not valid</title></head><body>This gift link is not valid.</body></html>", "text/html", null, 404);
                var amount = (double.Parse((string)gift["tra_amount"], CultureInfo.InvariantCulture) / 100).ToString("N2", CultureInfo.InvariantCulture);
                var what = WebUtility.HtmlEncode((string)gift["appeal_name"]) + ": $" + amount + ((string)gift["interval"] != "" ? " every " + gift["interval"] : "");
                return Results.Content($"<html><head><title>Checkout: {what}</title></head><body>{what}. Test checkout: nothing is charged.</body></html>", "text/html");
            });
        }

        // Only a test's own call completes a checkout: it records the gift of the token, once, as paid (with no card charged).
        public static void CompleteCheckout(string tk)
        {
            one.Wait();
            try
            {
                if (!giftsByToken.TryGetValue(tk, out var gift) || (bool)gift["paid"])
                    return;
                gift["paid"] = true;
                var payment = new JsonObject { ["subscription_id"] = null, ["cards_brand"] = "No charge", ["cards_last4"] = "0000" };
                foreach (var key in new[] { "userId", "channelId", "appeals_id", "appeal_name", "tra_amount", "interval" })
                    payment[key] = gift[key]?.DeepClone();
                var start = DateTime.ParseExact((string)gift["startDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if ((string)gift["interval"] != "")
                {
                    var recurring = payment.DeepClone().AsObject();
                    payment["subscription_id"] = "sub_" + tk[..12];
                    recurring["subscription_id"] = (string)payment["subscription_id"];
                    recurring["cancelled"] = false;
                    recurring["expected_date"] = (string)gift["startDate"];
                    db["gifts"]["recurring"].AsArray().Add(Upcoming(recurring));
                }
                if (start <= DateTime.Today)
                {
                    payment["captured_date"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                    db["gifts"]["payments"].AsArray().Add(payment);
                }
            }
            finally { one.Release(); }
        }

        // A recurring gift's next date moves on by its interval once that date has come.
        static JsonObject Upcoming(JsonObject gift)
        {
            var next = DateTime.ParseExact((string)gift["expected_date"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            while (next <= DateTime.Today)
                next = (string)gift["interval"] == "week" ? next.AddDays(7) : next.AddMonths(1);
            gift["expected_date"] = next.ToString("yyyy-MM-dd");
            return gift;
        }

        static JsonArray Listed(IEnumerable<JsonObject> items) => new(items.Select(i => (JsonNode)Pick(i, "subscription_id", "appeals_id", "cards_brand", "cards_last4",
            "captured_date", "tra_amount", "interval", "appeal_name", "expected_date")).ToArray());
    }
}
