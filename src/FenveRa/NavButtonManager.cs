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
                case ButtonType.Events:
                    return EventsFragment.newInstance();
                case ButtonType.Services:
                    return ServicesFragment.newInstance();
                case ButtonType.Notifications:
                    return NotificationHistoryFragment.newInstance();
                case ButtonType.Locator:
                    return LocatorFragment.newInstance();
                case ButtonType.RegionLocator:
                    return GbStoreFinderRegionLocatorFragment.newInstance(null);
                case ButtonType.CommunityHome:
                    return new CommunityHomeFragment();
                case ButtonType.TileTwoByThree:
                    return new TileHomeFragment();
                case ButtonType.AppHome:
                case ButtonType.AppHomeSeries:
                case ButtonType.Resources:
                case ButtonType.Resonate:
                case ButtonType.MiriLix:
                case ButtonType.Genre:
                    return HomeCarouselFragment.newInstance(type);
                case ButtonType.NorsaniaPeopleSearch:
                    return NorsaniaUser.isLoggedIn() ? new NorsaniaSearchFragment() : NorsaniaAuthFragment.NewInstance();
                case ButtonType.NorsaniaRoster:
                    return NorsaniaRosterFragment.NewInstance();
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
