
/*
 * Reports device connectivity through Android's ConnectivityManager.
 */
namespace Utilities
{
    using Android.App;
    using Android.Content;
    using Android.Net;

    public class InternetCheck
    {
        public static bool hasInternet()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            var activeConnection = connectivityManager.ActiveNetworkInfo;
            // No active network gives false; a connection still being set up already counts as
            // true.
            return (activeConnection != null) && activeConnection.IsConnectedOrConnecting;
        }
    }
}
