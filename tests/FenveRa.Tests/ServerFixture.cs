using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Android;
using Android.App;
using Microsoft.AspNetCore.Builder;
using Stubs.Server;
using Utilities;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenveRa.Tests
{
    [CollectionDefinition(ServerFixture.Name)]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    // Starts stubs/Server in-process on a free loopback port and points the app at it (FENVERA_SERVER)
    // before any test runs, since the app reads the setting once; the app's home (HOME) is one temp folder,
    // which every test's Device keeps, as the app caches paths under it.
    public class ServerFixture
    {
        public const string Name = "server";
        public static WebApplication App { get; private set; }
        public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "fenvera-tests-" + Guid.NewGuid().ToString("N"));
        public string Url => App.Urls.First();

        [ModuleInitializer]
        internal static void StartServer()
        {
            Environment.SetEnvironmentVariable("HOME", DataDir);
            // The device's connection (network on/off) is the process's default proxy, which an HttpClient reads at its
            // first request: it is put in place before any test's first request, as the phone creates its device first.
            RuntimeHelpers.RunClassConstructor(typeof(Device).TypeHandle);
            App = ServerApp.Start(0);
            Environment.SetEnvironmentVariable("FENVERA_SERVER", App.Urls.First());
        }

        // The main screen of channel 20, loaded as the first run loads it.
        public static NavigationActivity StartMainScreen(Device device)
        {
            var loaded = false;
            new ChannelInitializer("20", PreferencesHelperAndroid.getInstance()).OnChannelSelected("token", () => loaded = true);
            Assert.True(device.PumpUntil(() => loaded, 60000));
            Application.Context.StartActivity(typeof(NavigationActivity));
            device.Pump();
            return (NavigationActivity)device.Top;
        }

        // A device showing that main screen; loggedIn keeps the login the app has stored, else it starts logged out.
        public static Device Start(bool loggedIn = false)
        {
            var device = new Device(DataDir);
            if (!loggedIn) UtilAndroid.resetUserSettings(true);
            StartMainScreen(device);
            return device;
        }

        // Logs in from the account menu as a user does; with wait, until the app holds the login.
        public static void LogIn(Device device, string email, string password, bool wait = true)
        {
            device.Tap("Account");
            device.Tap("Login");
            device.Type("Email", email);
            device.Type("Password", password);
            device.Tap("Log in");
            if (!wait) return;
            Assert.True(device.PumpUntil(() => User.isLoggedIn));
            device.Pump();
        }

        public static void Shows(Device device, string text) => Assert.True(device.PumpUntil(() => device.Screen().Contains(text)), device.Screen());
    }
}
