using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Stubs.Server;

// The device stand-in and the app keep process-wide state (HOME, the UI loop), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenveRa.Tests
{
    [CollectionDefinition(ServerFixture.Name)]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    // Starts stubs/Server in-process on a free loopback port and points the app at it (FENVERA_SERVER).
    public class ServerFixture : IDisposable
    {
        public const string Name = "server";
        public readonly WebApplication App = ServerApp.Start(0);
        public string Url => App.Urls.First();

        public ServerFixture() => Environment.SetEnvironmentVariable("FENVERA_SERVER", Url);

        public void Dispose() => App.StopAsync().Wait();
    }
}
