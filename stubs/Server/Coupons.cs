// Stands in for the main API's coupon (Garvanex) routes: the channel's coupons by category, a coupon's detail, the subscription coupon book's access code.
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
        static readonly Dictionary<string, string> accessCodes = new();

        // The only way to a valid access code: the coupon book's page for the user.
        public static void GrantAccessCode(string userId, string url)
        {
            lock (accessCodes) accessCodes[userId] = url;
        }

        static IEnumerable<JsonObject> Coupons(HttpContext c) => (ByChannel("coupons", Q(c, "channelPartnerId"), "[]") as JsonArray)?.Select(x => x.AsObject());

        static bool IsMember(string channelId, string userId) =>
            db["account"]["members"][channelId]?.AsArray().Any(m => (string)m == (string)User(userId)?["membershipNo"]) == true;

        static void MapCoupons(RouteGroupBuilder g)
        {
            g.MapGet("/coupons", (HttpContext c) => Coupons(c) is { } all
                ? Send(c, new JsonArray(all.Where(x => Q(c, "categoryId") == "" || x["couponGroupId"].ToString() == Q(c, "categoryId")).Select(x => x.DeepClone()).ToArray()))
                : Results.NotFound());
            // A members-only coupon is shown only to a user whose membership number is on the channel's list.
            g.MapGet("/coupons/{id:int}", (HttpContext c, int id) =>
            {
                var coupon = Coupons(c)?.FirstOrDefault(x => (int)x["id"] == id);
                if (coupon == null)
                    return Results.NotFound();
                return coupon["membersOnly"]?.GetValue<bool>() == true && !IsMember(Q(c, "channelPartnerId"), Q(c, "userId")) ? Status(403, "Membership number not valid") : Send(c, coupon);
            });
            g.MapGet("/coupons/subscription", (HttpContext c) =>
            {
                string url;
                lock (accessCodes) accessCodes.TryGetValue(Q(c, "userId"), out url);
                return url == null ? Status(403, "No licence") : Send(c, new JsonObject { ["url"] = url, ["validAccessCode"] = true });
            });
        }
    }
}
