// Stands in for Norsania's roster and calendar pages ({server}/norsania/roster?u=, /norsania/calendar?u=), which the roster
// PIN and the Norsania sign-in name: plain pages built from the person u and the rosters in data/rosters.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        static void MapNorsaniaRosters(WebApplication app)
        {
            app.MapGet("/norsania/roster", (HttpContext c) => RosterPage(c, false));
            app.MapGet("/norsania/calendar", (HttpContext c) => RosterPage(c, true));
        }

        static string RosterName(string id) => (string)db["rosters"]["people"].AsArray().FirstOrDefault(p => (string)p["unique_id"] == id)?["name"];

        static string Rows(IEnumerable<(string roster, JsonNode item)> rows, Func<(string roster, JsonNode item), string> last) => "<table>"
            + string.Concat(rows.Select(r => $"<tr><td>{r.item["date"]}</td><td>{r.item["time"]}</td><td>{r.item["role"]}</td><td>{WebUtility.HtmlEncode(last(r))}</td></tr>")) + "</table>";

        // The roster page shows each roster the person is on, whole; the calendar shows the person's own dates in order.
        static IResult RosterPage(HttpContext c, bool calendar)
        {
            var u = Q(c, "u");
            var name = RosterName(u);
            if (name == null)
                return Results.Content("<html><head><title>Person not found</title></head><body>No such person.</body></html>", "text/html", null, 404);
            var rosters = db["rosters"]["rosters"].AsArray().Select(r => ((string)r["name"], r["items"].AsArray().AsEnumerable()))
                .Where(r => r.Item2.Any(i => (string)i["person"] == u)).ToList();
            var mine = rosters.SelectMany(r => r.Item2.Where(i => (string)i["person"] == u).Select(i => (r.Item1, i))).ToList();
            var body = calendar ? Rows(mine.OrderBy(m => (string)m.i["date"] + m.i["time"]), m => m.roster)
                : string.Concat(rosters.Select(r => $"<h2>{WebUtility.HtmlEncode(r.Item1)}</h2>" + Rows(r.Item2.Select(i => (r.Item1, i)), m => RosterName((string)m.item["person"]))));
            var title = WebUtility.HtmlEncode($"{(calendar ? "Calendar" : "Rosters")} of {name}: {mine.Count} dates");
            return Results.Content($"<html><head><title>{title}</title><style>h1,h2{{color:#{WebUtility.HtmlEncode(Q(c, "primary"))}}}</style></head>"
                + $"<body><h1>{title}</h1>{body}</body></html>", "text/html");
        }
    }
}
