// Stands in for the main API's account routes: login, register, password reset, account details, profiles' PINs, membership numbers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        public static readonly Dictionary<string, (string code, DateTime expires)> ResetCodes = new();
        // A login token names its user and carries the server's signature of that name, so that it stays valid after a restart.
        static readonly byte[] tokenKey = Encoding.UTF8.GetBytes("stubs/Server login tokens");

        static JsonArray Users => db["account"]["users"].AsArray();

        static JsonObject User(string id) => Users.Select(u => u.AsObject()).FirstOrDefault(u => (string)u["id"] == id);

        static JsonObject UserByEmail(string email) =>
            Users.Select(u => u.AsObject()).FirstOrDefault(u => string.Equals((string)u["email"], email?.Trim(), StringComparison.OrdinalIgnoreCase));

        static string Token(string userId) => "token-" + userId + "-" + Convert.ToHexString(HMACSHA256.HashData(tokenKey, Encoding.UTF8.GetBytes(userId))).ToLowerInvariant();

        // The user a token was issued to at login, if the server still has that user; else null.
        static string TokenUser(string token) => token?.Split('-') is ["token", var id, _] && token == Token(id) && User(id) != null ? id : null;

        // The user the request's bearer token was issued to, or null.
        static string BearerUser(HttpContext c) =>
            TokenUser(c.Request.Headers.Authorization.ToString() is var a && a.StartsWith("Bearer ") ? a[7..] : null);

        // Whether the request's bearer token was issued to the given user.
        static bool Issued(HttpContext c, string userId) => userId != null && BearerUser(c) == userId;

        static JsonObject Pick(JsonObject o, params string[] keys) => new(keys.Where(o.ContainsKey).Select(k => KeyValuePair.Create(k, o[k]?.DeepClone())));

        static IResult Status(int code, string message) => Results.Content(new JsonObject { ["message"] = message }.ToJsonString(), "application/json", null, code);

        static void MapAccount(RouteGroupBuilder g)
        {
            g.MapPost("/login", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var user = UserByEmail((string)body["email"]);
                if (user == null || (string)user["password"] != (string)body["password"])
                    return Status(401, "Your email or password is incorrect.");
                var account = Pick(user, "firstName", "lastName", "membershipNo");
                account["token"] = Token((string)user["id"]);
                account["user_id"] = (string)user["id"];
                return Send(c, account);
            });
            g.MapGet("/customers/{id}", (HttpContext c, string id) => Send(c, User(id) is { } u ? new JsonObject
            {
                ["id"] = id, ["email"] = (string)u["email"],
                ["profiles"] = new JsonArray(u["profiles"].AsArray().Select(p => (JsonNode)Pick(p.AsObject(), "id", "firstName", "lastName", "canAdministrateAccount", "age")).ToArray())
            } : null));
            g.MapGet("/users/{id}", (HttpContext c, string id) => Send(c, User(id) is { } u ? new JsonObject
            {
                ["id"] = id, ["email"] = (string)u["email"],
                ["channels"] = new JsonArray(Channels().Where(ch => u["channels"].AsArray().Any(id => (string)id == (string)ch["id"])).Select(ch => (JsonNode)Pick(ch, "id", "name", "logo", "primaryColour")).ToArray())
            } : null));
            g.MapPost("/users/profiles/pin", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var profile = User((string)body["userId"])?["profiles"].AsArray().FirstOrDefault(p => (string)p["id"] == (string)body["profileId"]);
                return profile != null && (string)profile["pin"] == (string)body["pin"] ? Results.Ok() : Status(401, "Incorrect PIN");
            });
            g.MapGet("/attribute", (HttpContext c) => Send(c, Channel(Q(c, "channelId")) == null ? null : (Q(c, "attributeTypeId") == "5004" ? db["grocery"][Q(c, "channelId")]?["attributes"] : db["account"]["attributes"][Q(c, "channelId")]) ?? new JsonArray()));
            g.MapGet("/countries", (HttpContext c) => Send(c, db["account"]["countries"]));
            g.MapPost("/register/{id}", async (HttpContext c, string id) =>
            {
                var body = (await JsonNode.ParseAsync(c.Request.Body)).AsObject();
                string email = (string)body["email"], password = (string)body["password"];
                if (Channel(id) == null || string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password) || password != (string)body["password_confirmation"])
                    return Send(c, new JsonObject { ["status_code"] = 400, ["message"] = "Please fill in every field." });
                if (UserByEmail(email) != null)
                    return Send(c, new JsonObject { ["status_code"] = 403, ["message"] = "The email has already been taken." });
                var userId = (9001 + Users.Count).ToString();
                var attributes = new JsonArray(body["attributes"]?.AsArray().Select(a => (JsonNode)Pick(a.AsObject(), "id", "value")).ToArray() ?? new JsonNode[0]);
                Users.Add(new JsonObject
                {
                    ["id"] = userId, ["email"] = email.Trim(), ["password"] = password, ["firstName"] = (string)body["firstName"], ["lastName"] = (string)body["lastName"],
                    ["membershipNo"] = "", ["attributes"] = attributes, ["channels"] = new JsonArray(id),
                    ["profiles"] = new JsonArray(new JsonObject { ["id"] = userId + "1", ["firstName"] = (string)body["firstName"], ["lastName"] = (string)body["lastName"], ["canAdministrateAccount"] = "1" })
                });
                return Send(c, new JsonObject { ["status_code"] = 200, ["message"] = "Registered" });
            });
            g.MapGet("/account/resetPassword", (HttpContext c) =>
            {
                var user = UserByEmail(Q(c, "email"));
                if (user == null)
                    return Status(401, "This email isn't registered.");
                var code = Random.Shared.Next(100000, 1000000).ToString();
                lock (ResetCodes) ResetCodes[(string)user["email"]] = (code, DateTime.UtcNow.AddMinutes(15));
                Console.WriteLine($"Email to {user["email"]}: your security code is {code}");
                return Results.Ok();
            });
            g.MapPost("/account/resetPassword", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var user = UserByEmail((string)body["email"]);
                lock (ResetCodes)
                {
                    if (user == null || !ResetCodes.TryGetValue((string)user["email"], out var sent) || sent.code != (string)body["securityCode"] || sent.expires < DateTime.UtcNow)
                        return Status(401, "Security code is expired");
                    ResetCodes.Remove((string)user["email"]);
                }
                user["password"] = (string)body["password"];
                return Results.Ok();
            });
            g.MapGet("/account/{id}", (HttpContext c, string id) => AsUser(c, id, () =>
            {
                var user = User(id);
                if (user == null)
                    return Results.NotFound();
                var model = Pick(user, "firstName", "lastName", "email", "attributes");
                model["userId"] = id;
                return Send(c, model);
            }));
            g.MapPut("/account/{id}", async (HttpContext c, string id) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var user = User(id);
                if (user == null)
                    return Results.NotFound();
                if (!Issued(c, id))
                    return Results.Unauthorized();
                if (UserByEmail((string)body["email"]) is { } other && other != user)
                    return Status(400, "This email address has already been taken.");
                foreach (var key in new[] { "firstName", "lastName", "email" }.Where(k => !string.IsNullOrEmpty((string)body[k])))
                    user[key] = (string)body[key];
                if (body["attributes"] is JsonArray attributes)
                    user["attributes"] = new JsonArray(attributes.Select(a => (JsonNode)Pick(a.AsObject(), "id", "label", "value")).ToArray());
                return Results.Ok();
            });
            g.MapPut("/users/membership-no", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var user = User((string)body["userId"]);
                if (user == null)
                    return Results.NotFound();
                if (!Issued(c, (string)body["userId"]))
                    return Results.Unauthorized();
                user["membershipNo"] = (string)body["membershipNo"];
                return Results.Ok();
            });
            // Only a number on the channel's member list passes; one on its on-hold list is refused as on hold, every other as not found.
            g.MapGet("/users/membership-no/check", (HttpContext c) =>
            {
                var number = (string)User(Q(c, "userId"))?["membershipNo"];
                var members = db["account"]["members"][Q(c, "channelPartnerId")]?.AsArray().Select(m => (string)m);
                return members != null && members.Contains(number) ? Results.Ok()
                    : db["account"]["onHold"][Q(c, "channelPartnerId")]?.AsArray().Any(m => (string)m == number) == true ? Status(406, "Membership on hold") : Status(404, "Membership number not found");
            });
        }
    }
}
