using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The page a button opens and the tag it is shown under; a button whose page this build lacks
    /// gives no page.
    /// </summary>
    public static class NavButtonManager
    {
        public static Fragment createTab(ButtonType type)
        {
            switch (type)
            {
                case ButtonType.More:
                    return new MoreFragment();
                case ButtonType.Giving:
                    return GiveFragment.NewInstance(null);
                case ButtonType.Notifications:
                    return NotificationHistoryFragment.newInstance();
                case ButtonType.Register:
                    return BuildConfigUtil.IsProductApp() ? new GbRegisterFragment() : new DynamicRegisterFragment();
                case ButtonType.AccountInfo:
                    return BuildConfigUtil.IsProductApp() ? new AccountInfoFragment() : new DynamicAccountUpdateFragment();
                default:
                    return null;
            }
        }

        public static string GetTagForButtonType(ButtonType type)
        {
            switch (type)
            {
                case ButtonType.Resources:
                    return ConstAndroid.RESOURCES_FRAGMENT;
                case ButtonType.Resources2:
                    return ConstAndroid.RESOURCES2_FRAGMENT;
                case ButtonType.Resources3:
                    return ConstAndroid.RESOURCES3_FRAGMENT;
                case ButtonType.Resonate:
                    return ConstAndroid.RESONATE_FRAGMENT;
                case ButtonType.MiriLix:
                    return ConstAndroid.MIRILIX_FRAGMENT;
                default:
                    return type.ToString().ToLowerInvariant() + "_fragment";
            }
        }
    }
}
