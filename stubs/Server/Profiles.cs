// Stands in for the main API's profile and settings routes: profiles with PINs and restrictions, restriction templates, viewing history, quality, device reset, account deletion, vouchers.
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
        // Voucher codes the server holds (data/profiles.json "vouchers": code -> {voucherType, titleId, message}); a redeemed code is gone.
        static Dictionary<string, JsonObject> vouchers;
        public static Dictionary<string, JsonObject> Vouchers => vouchers ??= db["profiles"]["vouchers"].AsObject().ToDictionary(v => v.Key, v => v.Value.AsObject());
        static readonly Dictionary<string, int> qualities = new();

        static JsonNode Profiles(string key) => db["profiles"][key];

        static JsonObject Profile(JsonObject user, string profileId) =>
            user?["profiles"].AsArray().Select(p => p.AsObject()).FirstOrDefault(p => (string)p["id"] == profileId);

        static JsonObject ProfileOwner(string profileId) => Users.Select(u => u.AsObject()).FirstOrDefault(u => Profile(u, profileId) != null);

        static JsonArray Restrictions(JsonNode list, string profileId) => new(list?.AsArray().Select(r => (JsonNode)new JsonObject
        {
            ["profileId"] = int.Parse(profileId), ["profileRestrictionTypeId"] = (int)r["profileRestrictionTypeId"], ["restrictionValue"] = (int)r["restrictionValue"]
        }).ToArray() ?? new JsonNode[0]);

        static void SetProfile(JsonObject profile, JsonNode body)
        {
            foreach (var key in new[] { "firstName", "lastName", "gender", "dateOfBirth", "canAdministrateAccount", "profilePicture", "pin" }.Where(k => body[k] != null))
                profile[key] = (string)body[key];
            if (DateTime.TryParse((string)body["dateOfBirth"], out var born))
                profile["age"] = (int)((DateTime.Today - born).TotalDays / 365.25);
            if (body["restrictions"] != null)
                profile["restrictions"] = Restrictions(body["restrictions"], (string)profile["id"]);
        }

        static void MapProfiles(RouteGroupBuilder g)
        {
            g.MapGet("/users/profiles", (HttpContext c) =>
            {
                var profile = Profile(User(Q(c, "userId")), Q(c, "profileId"));
                var view = profile == null ? new JsonObject() : Pick(profile, "firstName", "lastName", "gender", "dateOfBirth", "profilePicture");
                view["id"] = int.TryParse(Q(c, "profileId"), out var id) ? id : 0;
                view["canAdministrateAccount"] = (string)profile?["canAdministrateAccount"] == "1";
                view["restrictions"] = (profile?["restrictions"] ?? Player("restrictions")[Q(c, "profileId")])?.DeepClone() ?? new JsonArray();
                return Send(c, view);
            });
            g.MapPut("/users/profiles", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var profile = Profile(User((string)body["userId"]), (string)body["profileId"]);
                if (profile == null)
                    return Results.NotFound();
                if (!Issued(c, (string)body["userId"]))
                    return Results.Unauthorized();
                if ((string)body["pin"] != (string)body["confirmPin"])
                    return Status(400, "The PINs don't match");
                SetProfile(profile, body);
                return Results.Ok();
            });
            g.MapPost("/users/profiles", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var user = User((string)body["userId"]);
                if (user != null && !Issued(c, (string)body["userId"]))
                    return Results.Unauthorized();
                if (user == null || string.IsNullOrWhiteSpace((string)body["pin"]) || string.IsNullOrWhiteSpace((string)body["firstName"]))
                    return Status(400, "Please complete the profile");
                var profiles = user["profiles"].AsArray();
                var profile = new JsonObject { ["id"] = (profiles.Max(p => long.Parse((string)p["id"])) + 1).ToString() };
                SetProfile(profile, body);
                profiles.Add(profile);
                return Results.Ok();
            });
            g.MapGet("/restrictions/templates", (HttpContext c) => Send(c, Profiles("templates")));
            g.MapGet("/users/profiles/playhistory", (HttpContext c) =>
            {
                var key = Q(c, "titleType") switch { "45001" => "movie", "45002" => "episode", "45003" => "minimedia", _ => null };
                if (key == null || Channel(Q(c, "channelPartnerId")) == null)
                    return Results.BadRequest();
                var items = Profiles("history")[Q(c, "profileId")]?.AsArray().Where(h => h["titleType"].ToString() == Q(c, "titleType")).Select(h =>
                {
                    var item = Pick(h.AsObject(), "name", "watchedAt", "posters");
                    item[key + "Id"] = (string)h["id"];
                    return (JsonNode)item;
                });
                return Send(c, new JsonObject { [key + "History"] = new JsonArray(items?.ToArray() ?? new JsonNode[0]) });
            });
            g.MapGet("/account/preferQuality", (HttpContext c) =>
            {
                var owner = ProfileOwner(Q(c, "profileId"));
                if (owner == null)
                    return Results.NotFound();
                var id = qualities.GetValueOrDefault((string)owner["id"], (int)Profiles("defaultQuality"));
                return Send(c, new JsonObject { ["qualityId"] = id, ["qualityName"] = (string)Profiles("qualities")[id.ToString()] });
            });
            g.MapPatch("/account/qualityPreferences/update", (HttpContext c) =>
            {
                if (User(Q(c, "userId")) == null || Profiles("qualities")[Q(c, "qualityPreference")] == null)
                    return Results.BadRequest();
                qualities[Q(c, "userId")] = int.Parse(Q(c, "qualityPreference"));
                return Results.Ok();
            });
            g.MapDelete("/account/resetDevices", (HttpContext c) =>
            {
                if (User(Q(c, "userId")) == null)
                    return Results.NotFound();
                lock (playingDevices) playingDevices.Remove(Q(c, "userId"));
                return Send(c, new JsonObject { ["status_code"] = 200, ["message"] = "Your devices have been reset." });
            });
            g.MapDelete("/users/{id}", async (HttpContext c, string id) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                var user = User(id);
                if (user == null || TokenUser((string)body["token"]) != id)
                    return Status(401, "Unauthorised");
                Users.Remove(user);
                return Send(c, new JsonObject { ["status_code"] = 200, ["message"] = "Your account has been deleted." });
            });
            g.MapPost("/vouchers/redeem", async (HttpContext c) =>
            {
                var body = await JsonNode.ParseAsync(c.Request.Body);
                string code = (string)body["voucherCode"], profileId = (string)body["profileId"];
                lock (Vouchers)
                {
                    if (ProfileOwner(profileId) == null || code == null || !Vouchers.Remove(code.Trim(), out var voucher))
                        return Status(403, "This voucher code is not valid.");
                    if (voucher["titleId"] != null)
                        Entitle(profileId, (string)voucher["titleId"]);
                    return Send(c, Pick(voucher, "voucherType", "message"));
                }
            });
        }
    }
}
