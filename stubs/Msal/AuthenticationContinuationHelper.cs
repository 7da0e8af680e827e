// Stand-in for MSAL's Android sign-in continuation: the device has no interactive sign-in, so there is nothing to continue.
using Android.App;
using Android.Content;

namespace Microsoft.Identity.Client
{
    public static class AuthenticationContinuationHelper
    {
        public static void SetAuthenticationContinuationEventArgs(int requestCode, Result resultCode, Intent data) { }
    }
}
