// Stands in for the coupons' offers route (GET /coupons/offers): the channel's offers from data/offers.json, a page at a time;
// a page's paging names the cursors and, while offers remain, the next page's URL.
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        const int OffersPage = 2;

        static void MapOffers(RouteGroupBuilder g)
        {
            g.MapGet("/coupons/offers", (HttpContext c) =>
            {
                if (ByChannel("offers", Q(c, "channelPartnerId"), "[]") is not JsonArray all)
                    return Results.NotFound();
                var rest = all.SkipWhile(o => Q(c, "after") != "" && (string)o["id"] != Q(c, "after")).Skip(Q(c, "after") == "" ? 0 : 1).ToList();
                var page = rest.Take(OffersPage).ToList();
                var paging = new JsonObject { ["cursors"] = new JsonObject { ["before"] = (string)page.FirstOrDefault()?["id"], ["after"] = (string)page.LastOrDefault()?["id"] } };
                if (rest.Count > OffersPage)
                    paging["next"] = c.Request.Scheme + "://" + c.Request.Host + c.Request.Path + "?channelPartnerId=" + Q(c, "channelPartnerId")
                        + "&userId=" + Q(c, "userId") + "&after=" + (string)page[^1]["id"] + "&appType=" + Q(c, "appType");
                return Send(c, new JsonObject { ["data"] = new JsonObject { ["offers"] = new JsonArray(page.Select(o => o.DeepClone()).ToArray()) }, ["paging"] = paging });
            });
        }
    }
}
