// Stands in for the main API's events routes: events and service times of each site (data/events.json), dated from today:
// "days" ahead for an event, the next "day" of the week for a service.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        static void MapEvents(RouteGroupBuilder g)
        {
            g.MapGet("/event/upcoming", (HttpContext c) => Send(c, SiteData(Q(c, "siteId"), "events", e => Dated(e, DateTime.Today.AddDays((int)e["days"])))));
            g.MapGet("/event/siteService", (HttpContext c) => Send(c, SiteData(Q(c, "siteId"), "services", s =>
            {
                var site = Site(Q(c, "siteId"));
                var next = DateTime.Today.AddDays(((int)Enum.Parse<DayOfWeek>((string)s["day"]) - (int)DateTime.Today.DayOfWeek + 7) % 7);
                var service = Dated(s, next, "startDatetime", "endDatetime");
                service.Remove("day");
                service["siteName"] = (string)site["siteName"];
                service["siteAddress"] = (string)site["address"];
                return service;
            })));
            g.MapGet("/event/{id}", (HttpContext c, string id) =>
            {
                var e = db["events"].AsObject().SelectMany(site => site.Value["events"].AsArray()).FirstOrDefault(e => (string)e["id"] == id);
                return Send(c, e == null ? null : Dated(e, DateTime.Today.AddDays((int)e["days"])));
            });
        }

        static JsonObject Site(string id) =>
            Channels().SelectMany(ch => ch["sites"]?.AsArray() ?? new JsonArray()).FirstOrDefault(s => (string)s["id"] == id)?.AsObject();

        static JsonNode SiteData(string siteId, string key, Func<JsonNode, JsonObject> view) =>
            Site(siteId) == null ? null : new JsonArray((db["events"][siteId]?[key]?.AsArray() ?? new JsonArray()).Select(n => (JsonNode)view(n)).ToArray());

        static JsonObject Dated(JsonNode item, DateTime day, string startKey = "start_datetime", string endKey = "end_datetime")
        {
            var dated = item.DeepClone().AsObject();
            foreach (var (from, to) in new[] { ("start", startKey), ("end", endKey) })
            {
                dated[to] = (day + TimeSpan.Parse((string)item[from], CultureInfo.InvariantCulture)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                dated.Remove(from);
            }
            dated.Remove("days");
            return dated;
        }
    }
}
