// Stands in for the main API's notes routes: the channel's published notes and each user's own notes per channel.
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        // data/notes.json: published notes have no userId; notes written through POST are kept beside them in memory.
        static JsonArray Notes => db["notes"].AsArray();

        static JsonObject MyNote(string id, string userId) => Notes.Select(n => n.AsObject())
            .FirstOrDefault(n => (string)n["id"] == id && userId != null && (string)n["userId"] == userId);

        static void MapNotes(RouteGroupBuilder g)
        {
            g.MapGet("/notes", (HttpContext c) =>
            {
                var userId = Q(c, "userId");
                if (Channel(Q(c, "channelPartnerId")) == null || userId != "" && User(userId) == null)
                    return Results.NotFound();
                return Send(c, new JsonArray(Notes.Where(n => (string)n["channelPartnerId"] == Q(c, "channelPartnerId") && ((string)n["userId"] ?? "") == userId)
                    .Select(n => n.DeepClone()).ToArray()));
            });
            g.MapPost("/notes", async (HttpContext c) =>
            {
                var note = (await JsonNode.ParseAsync(c.Request.Body)).AsObject();
                if (User((string)note["userId"]) == null || Channel((string)note["channelPartnerId"]) == null)
                    return Status(400, "Unknown user or channel");
                note["id"] = (Notes.Select(n => int.Parse((string)n["id"])).DefaultIfEmpty(0).Max() + 1).ToString();
                Notes.Add(note);
                return Send(c, note.DeepClone());
            });
            g.MapPut("/notes", async (HttpContext c) =>
            {
                var note = (await JsonNode.ParseAsync(c.Request.Body)).AsObject();
                var old = MyNote((string)note["id"], (string)note["userId"]);
                if (old == null || (string)old["channelPartnerId"] != (string)note["channelPartnerId"])
                    return Status(400, "No such note of yours");
                Notes[Notes.IndexOf(old)] = note;
                return Send(c, note.DeepClone());
            });
            // Only the note's owner, by the bearer token issued to them, deletes it.
            g.MapDelete("/notes/{noteId}", (HttpContext c, string noteId) =>
            {
                var note = Notes.Select(n => n.AsObject()).FirstOrDefault(n => (string)n["id"] == noteId && n["userId"] != null);
                return note != null && Issued(c, (string)note["userId"]) && Notes.Remove(note) ? Results.Ok() : Results.NotFound();
            });
        }
    }
}
