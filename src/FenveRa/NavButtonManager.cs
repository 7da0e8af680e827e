/*
 * Maps a button type to the fragment it opens and to the tag that fragment is shown under. Most
 * types get a fixed page, and some choose by login state or by whether this is a product app.
 * Web-style types take the first URL configured for them in the system config. PDF types go
 * through createPdfTab, which opens the stored copy when offline and otherwise shows the PDF
 * online, possibly storing it as well. Types with no page, and web types whose config has no URL,
 * give null.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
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
                case ButtonType.TransactionHistory:
                    return TransactionHistoryFragment.NewInstance();
                case ButtonType.RecurringGiving:
                    return RecurringTransactionHistoryFragment.NewInstance();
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
                case ButtonType.ShoppingList:
                    return new GbOrderListFragment();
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
                    // These home-style types share one carousel page, which is told the type it is
                    // for.
                    return HomeCarouselFragment.newInstance(type);
                case ButtonType.Articles:
                case ButtonType.ArticleLibrary:
                    return new NewArticlesFragment();
                case ButtonType.Bible:
                    return BibleContentFragment.NewInstance(null, null);
                case ButtonType.Pdf: case ButtonType.Pdf2: case ButtonType.Pdf3: case ButtonType.Pdf4: case ButtonType.Pdf5: case ButtonType.Pdf6:
                case ButtonType.Blog: case ButtonType.Blog2: case ButtonType.Blog3: case ButtonType.Blog4:
                case ButtonType.Web3: case ButtonType.Web4: case ButtonType.Web5: case ButtonType.Web6: case ButtonType.Web7: case ButtonType.Web8: case ButtonType.Web9:
                case ButtonType.Web10: case ButtonType.Web11: case ButtonType.Web12: case ButtonType.Web13: case ButtonType.Web14: case ButtonType.Web15: case ButtonType.Web16:
                case ButtonType.Social: case ButtonType.FacebookPage: case ButtonType.External: case ButtonType.External2: case ButtonType.External3: case ButtonType.ContactUs:
                case ButtonType.Livestream: case ButtonType.CustomLiveStream: case ButtonType.NorsaniaFormOne: case ButtonType.NorsaniaFormTwo: case ButtonType.NorsaniaFormEmbed:
                    // Every listed web-style type is resolved from the config that NavDelegate
                    // holds when the page is made.
                    return createWebTab(type, NavDelegate.getInstance().config);
                case ButtonType.Media:
                    return new MediaFragment();
                case ButtonType.Search:
                case ButtonType.SearchHome:
                    return new SearchFragment();
                case ButtonType.Watchlist:
                    return WatchlistFragment.newInstance();
                case ButtonType.Library:
                case ButtonType.Downloads:
                    // Library and Downloads share one page; the flag is true only for Downloads.
                    return LibraryFragment.newInstance(type == ButtonType.Downloads);
                case ButtonType.NorsaniaPeopleSearch:
                    // Login state is checked when the page is created: a logged-in user gets the
                    // search page, anyone else gets NorsaniaAuthFragment.
                    return NorsaniaUser.isLoggedIn() ? new NorsaniaSearchFragment() : NorsaniaAuthFragment.NewInstance();
                case ButtonType.NorsaniaRoster:
                    return NorsaniaRosterFragment.NewInstance();
                case ButtonType.Register:
                    // Product apps get the Gb register page and other apps the dynamic one;
                    // AccountInfo below chooses the same way.
                    return BuildConfigUtil.IsProductApp() ? new GbRegisterFragment() : new DynamicRegisterFragment();
                case ButtonType.AccountInfo:
                    return BuildConfigUtil.IsProductApp() ? new AccountInfoFragment() : new DynamicAccountUpdateFragment();
                case ButtonType.Settings:
                    return new SettingsFragment();
                case ButtonType.Redeem:
                    return new RedeemFragment();
                case ButtonType.Note:
                    // NavButtonClickLogic handles its own Note case with a menu, so a click never
                    // reaches this branch; it serves other callers of createTab.
                    return NoteListFragment.NewInstance(NoteType.Published);
                case ButtonType.Coupons:
                    return GarvanexCouponListFragment.NewInstance(null, null);
                case ButtonType.SubscriptionCoupons:
                    return EntertainBookFragment.NewInstance();
                // Any type not listed gives no page, including most types that NavButtonClickLogic
                // handles itself.
                default:
                    return null;
            }
        }

        static Fragment createWebTab(ButtonType type, SystemConfig config)
        {
            // Named types read their own config list. The fallback finds the public SystemConfig
            // field named after the lower-cased type, so Web3 reads the field web3 and Web16 reads
            // web16.
            var (webType, items) = type switch
            {
                ButtonType.Pdf => (WebFragmentType.Pdf, config.pdf), ButtonType.Pdf2 => (WebFragmentType.Pdf, config.pdf2),
                ButtonType.Pdf3 => (WebFragmentType.Pdf, config.pdf3), ButtonType.Pdf4 => (WebFragmentType.Pdf, config.pdf4),
                ButtonType.Pdf5 => (WebFragmentType.Pdf, config.pdf5), ButtonType.Pdf6 => (WebFragmentType.Pdf, config.pdf6),
                ButtonType.Blog => (WebFragmentType.Blog, config.blog), ButtonType.Blog2 => (WebFragmentType.Blog, config.blog2),
                ButtonType.Blog3 => (WebFragmentType.Blog, config.blog3), ButtonType.Blog4 => (WebFragmentType.Blog, config.blog4),
                ButtonType.Social => (WebFragmentType.Social, config.facebook), ButtonType.FacebookPage => (WebFragmentType.Social, config.facebookPage),
                ButtonType.Livestream => (WebFragmentType.LiveStream, config.stream), ButtonType.CustomLiveStream => (WebFragmentType.LiveStream, config.customlivestream),
                ButtonType.NorsaniaFormOne => (WebFragmentType.NorsaniaTools, config.norsaniaFormone),
                ButtonType.NorsaniaFormTwo => (WebFragmentType.NorsaniaTools, config.norsaniaFormtwo),
                ButtonType.NorsaniaFormEmbed => (WebFragmentType.NorsaniaTools, config.norsaniaFormembed),
                ButtonType.External => (WebFragmentType.Default, config.external), ButtonType.External2 => (WebFragmentType.Default, config.external2),
                ButtonType.External3 => (WebFragmentType.Default, config.external3), ButtonType.ContactUs => (WebFragmentType.Default, config.contactUs),
                _ => (WebFragmentType.Default, (List<ConfigItem>)typeof(SystemConfig).GetField(type.ToString().ToLowerInvariant()).GetValue(config))
            };
            // Only the first item's configValue is used, and a null list gives a null URL.
            var url = items?[0].configValue;
            // A PDF type with a URL gets a PDF viewer, and any other type with a URL gets a web
            // page of its web type.
            if (url != null && webType == WebFragmentType.Pdf)
                return createPdfTab(type, url);
            // No URL means no page.
            return url == null ? null : WebFragment.newInstance(webType, url, false);
        }

        /// <summary>
        /// Offline, a PDF button opens its stored copy; online, an offline-capable app stores the PDF while it is shown.
        /// </summary>
        static Fragment createPdfTab(ButtonType type, string url)
        {
            var channelId = User.GetCurrentChannelId();
            // Offline, this looks up the stored PDF page for this button and channel and waits for
            // the answer. A lookup error becomes null through Catch, and then the viewer gets a
            // null path.
            if (OfflineHelper.IsOfflineMode)
                return PdfViewFragment.NewInstance(PdfPageRepository.Instance.GetPdfPage(type, channelId).Catch(Observable.Return<PdfPage>(null)).Wait()?.filePath, false);
            // Online in an offline-capable app, the PDF is also downloaded to storage while the
            // online link is shown.
            if (NavDelegate.getInstance().functions.offlineApp)
            {
                // The stored file name is the last URL segment: a URL ending in "/files/guide.pdf"
                // gives "guide.pdf".
                var path = PathUtil.GetPdfPageFilePathNew(channelId, url.Substring(url.LastIndexOf('/') + 1), false);
                new PdfPageDownloader(new AndroidDownloadCallback(Android.App.Application.Context, path)).download(type, url, channelId);
            }
            // The viewer opens the link that getPdfLink derives from the URL, whether or not a
            // download was started.
            return PdfViewFragment.NewInstance(UtilAndroid.getPdfLink(url), false);
        }

        public static string GetTagForButtonType(ButtonType type)
        {
            switch (type)
            {
                // These types use fixed tag constants instead of the generated tag.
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
                    // Other tags are the lower-cased type name plus "_fragment": Events gives
                    // "events_fragment" and Settings gives "settings_fragment".
                    return type.ToString().ToLowerInvariant() + "_fragment";
            }
        }
    }
}
