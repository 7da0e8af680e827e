// The host's part: the phone (the stand-in device, which keeps the app's storage between runs) starts the app's
// launcher with the launch extras given as `am start -e key value ...` gives them, and shows its screen on the console
// (the app's own log goes to stderr). A `push` message is one that the app's server sends to the app's current channel.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Android;
using Android.OS;

Bundle extras = null;
for (var i = 0; i < args.Length; i += 3)
{
    if (args[i] != "-e" || i + 2 >= args.Length)
    {
        Console.Error.WriteLine("usage: Phone [-e key value]...");
        return 1;
    }
    extras ??= new Bundle();
    extras.PutString(args[i + 1], args[i + 2]);
}
var device = new Device(Path.Combine(Path.GetTempPath(), "fenvera-phone"));
if (Utilities.BuildConfig.server != null)
{
    device.Sender = data => new HttpClient().PostAsync(Utilities.BuildConfig.server.TrimEnd('/') + "/push?channelPartnerId=" + Utilities.User.GetCurrentChannelId(),
        new StringContent(data, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.EnsureSuccessStatusCode();
}
var screen = Console.Out;
Console.SetOut(Console.Error);
device.Launch(typeof(FenveRa.SplashActivity).Assembly, extras);
device.Pump(1000, 30000);
device.Run(Console.In, screen);
return 0;
