/*
 * Chooses the login helper: Product builds get the product helper and every other product type
 * gets the Vod helper. A guard shows the ask-for-login dialog when no user is logged in.
 */
using Utilities;

namespace FenveRa
{
    public abstract partial class LoginHelper
    {
        public static LoginHelper createLoginHelper(BaseActivity activity, ProductType productType, bool changingProfile)
        {
            return productType == ProductType.Product ? new ProductLoginHelper(activity) : new VodLoginHelper(activity, changingProfile);
        }

        /// <summary>
        /// False, with the ask-for-login dialog shown, when nobody is logged in.
        /// </summary>
        public static bool IsLoggedInOrPopDialog(BaseActivity activity, string message)
        {
            if (User.isLoggedIn)
            {
                return true;
            }
            // Uses the build's product type rather than one from the caller, with a Close button
            // and no extra action.
            createLoginHelper(activity, BuildConfig.productType, false).showAskForLoginDialog(message, "Close", null);
            return false;
        }
    }
}
