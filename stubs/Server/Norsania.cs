// Stands in for the Norsania directory API (OAuth2, people, notes, work queues, rosters) under {server}/norsania.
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
        const int NorsaniaTokenSeconds = 3600;
        // Access tokens: until when each holds, and the user (or client) it was issued to.
        static readonly Dictionary<string, (DateTime until, string user)> norsaniaTokens = new();
        static readonly Dictionary<string, string> norsaniaRefresh = new();
        static readonly Dictionary<string, int> norsaniaFailures = new();
        static int norsaniaNextId = 100;

        static JsonNode N(string key) => db["norsania"][key];

        static string F(HttpContext c, string key) => c.Request.HasFormContentType ? c.Request.Form[key].ToString() : "";

        static IResult Authed(HttpContext c, Func<IResult> ok) => Authed(c, _ => ok());

        // Hands on the token's user; refuses (401) a token not issued or expired.
        static IResult Authed(HttpContext c, Func<JsonObject, IResult> ok)
        {
            (DateTime until, string user) token;
            lock (norsaniaTokens)
                if (!norsaniaTokens.TryGetValue(Q(c, "access_token"), out token) || token.until <= DateTime.UtcNow)
                    return Results.Unauthorized();
            return ok(NorsaniaUser(token.user));
        }

        // The person's own rights on their notes ("view", "create") in the data; without one the API refuses (403).
        static bool NotesRight(string personId, string right) => (string)Person(personId)?["notes"]?[right] == "Y";

        static IResult NewTokens(HttpContext c, string user)
        {
            string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
            lock (norsaniaTokens)
            {
                norsaniaTokens[access] = (DateTime.UtcNow.AddSeconds(NorsaniaTokenSeconds), user);
                norsaniaRefresh[refresh] = user;
            }
            return Send(c, new JsonObject { ["access_token"] = access, ["expires_in"] = NorsaniaTokenSeconds, ["token_type"] = "Bearer", ["refresh_token"] = refresh });
        }

        static JsonObject NorsaniaUser(string name) => N("users").AsArray().FirstOrDefault(u => (string)u["username"] == name)?.AsObject();

        static JsonNode Person(string id) => N("people").AsArray().FirstOrDefault(p => (string)p["unique_id"] == id);

        static void MapNorsania(RouteGroupBuilder g)
        {
            g.MapPost("/oauth2/userauthorise", (HttpContext c) =>
            {
                var name = F(c, "username");
                var user = NorsaniaUser(name);
                lock (norsaniaFailures)
                {
                    if (norsaniaFailures.GetValueOrDefault(name) >= 5)
                        return Results.StatusCode(403);
                    if (user == null || (string)user["password"] != F(c, "password"))
                    {
                        norsaniaFailures[name] = norsaniaFailures.GetValueOrDefault(name) + 1;
                        return Results.Unauthorized();
                    }
                    norsaniaFailures.Remove(name);
                }
                return Send(c, new JsonObject { ["client_secret"] = user["client_secret"].DeepClone(), ["url"] = user["url"].DeepClone(),
                    ["unique_id"] = user["unique_id"].DeepClone(), ["site_secret"] = user["site_secret"].DeepClone() });
            });
            g.MapPost("/oauth2/token", (HttpContext c) =>
            {
                var user = NorsaniaUser(F(c, "client_id"));
                if (user == null || (string)user["client_secret"] != F(c, "client_secret"))
                    return Results.BadRequest();
                if (F(c, "grant_type") == "client_credentials")
                    return NewTokens(c, F(c, "client_id"));
                lock (norsaniaTokens)
                    if (F(c, "grant_type") != "refresh_token" || !norsaniaRefresh.Remove(F(c, "refresh_token"), out var owner) || owner != F(c, "client_id"))
                        return Results.BadRequest();
                return NewTokens(c, F(c, "client_id"));
            });
            g.MapGet("/people/search/name/{q}", (HttpContext c, string q) => Authed(c, () => Send(c, new JsonObject { ["people"] = new JsonArray(N("people").AsArray()
                .Where(p => ((string)p["firstname"] + " " + (string)p["lastname"]).Contains(q.Trim(), StringComparison.OrdinalIgnoreCase)).Select(p => p.DeepClone()).ToArray()) })));
            g.MapGet("/people/item/{id}", (HttpContext c, string id) => Authed(c, () => Send(c, Person(id))));
            g.MapGet("/notes/list/{id}", (HttpContext c, string id) => Authed(c, () => !NotesRight(id, "view") ? Results.StatusCode(403) : Send(c, new JsonObject { ["items"] = new JsonArray(N("notes").AsArray()
                .Where(n => (string)n["person"] == id).Select(n => n.DeepClone()).ToArray()) })));
            g.MapGet("/notes/settings", (HttpContext c) => Authed(c, () => Send(c, N("settings"))));
            g.MapGet("/groups/flatlist", (HttpContext c) => Authed(c, () => Send(c, N("groups"))));
            g.MapPost("/notes/{id?}", (HttpContext c, string id) => Authed(c, user =>
            {
                var notes = N("notes").AsArray();
                var note = id == null ? null : notes.FirstOrDefault(n => (string)n["note_id"] == id)?.AsObject();
                if (id != null && (note == null || (string)note["permissions"]["edit"] != "Y"))
                    return Results.NotFound();
                if (Person(F(c, "unique_id")) == null || F(c, "text") == "")
                    return Results.BadRequest();
                if (note == null && !NotesRight(F(c, "unique_id"), "create"))
                    return Results.StatusCode(403);
                var me = Person(user["unique_id"].ToString());
                if (note == null)
                    notes.Add(note = new JsonObject { ["note_id"] = (++norsaniaNextId).ToString(), ["person"] = F(c, "unique_id"),
                        ["created_by"] = new JsonObject { ["unique_id"] = (string)me["unique_id"], ["name"] = (string)me["firstname"] + " " + (string)me["lastname"] }, ["permissions"] = new JsonObject { ["edit"] = "Y", ["delete"] = "Y" } });
                var settings = N("settings");
                note["for"] = settings["for"].AsArray().FirstOrDefault(f => (string)f["code"] == F(c, "for"))?.DeepClone();
                note["note_type"] = new JsonObject { ["id"] = F(c, "note_type_id") };
                note["color_code"] = new JsonObject { ["code"] = F(c, "color_code").TrimStart('#') };
                note["visible_to"] = new JsonObject { ["type"] = F(c, "visibility"), ["group_id"] = F(c, "visibility_group") };
                note["text"] = F(c, "text");
                note["date_saved"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                return Results.Ok();
            }));
            g.MapDelete("/notes/{id}", (HttpContext c, string id) => Authed(c, () =>
            {
                var note = N("notes").AsArray().FirstOrDefault(n => (string)n["note_id"] == id);
                if (note == null || (string)note["permissions"]["delete"] != "Y")
                    return Results.NotFound();
                N("notes").AsArray().Remove(note);
                return Results.Ok();
            }));
            g.MapGet("/workqueues", (HttpContext c) => Authed(c, () => Send(c, new JsonObject { ["work_queues"] = N("work_queues").DeepClone() })));
            g.MapPost("/workqueues/addperson", (HttpContext c) => Authed(c, () =>
            {
                var queue = N("work_queues").AsArray().FirstOrDefault(q => q["queue_id"].ToString() == F(c, "queue_id") && q["workflow_id"].ToString() == F(c, "workflow_id"));
                var person = Person(F(c, "unique_id"));
                if (queue == null || person == null)
                    return Results.NotFound();
                var members = (queue["members"] ??= new JsonArray()).AsArray();
                if (!members.Any(m => (string)m == F(c, "unique_id")))
                    members.Add(F(c, "unique_id"));
                return Send(c, new JsonObject { ["success"] = "true", ["message"] = (string)person["firstname"] + " was added to " + (string)queue["queue_name"] });
            }));
            g.MapPost("/rosters/pincode", (HttpContext c) =>
            {
                var pin = N("pincodes").AsArray().FirstOrDefault(p => (string)p["pincode"] == F(c, "pincode"));
                return pin == null ? Results.Json(new { error = "The PIN you entered was not found." }, statusCode: 401) : Send(c, pin);
            });
        }
    }
}
