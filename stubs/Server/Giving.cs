using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Stubs.Server
{
    public static partial class ServerApp
    {
        // The appeals each channel gives to (data/appeals.json), each for one site.
        static void MapGiving(RouteGroupBuilder g)
        {
            g.MapGet("/financials/appeal/getAll/{id}", (HttpContext c, string id) => Send(c, ByChannel("appeals", id, "[]")));
        }
    }
}
