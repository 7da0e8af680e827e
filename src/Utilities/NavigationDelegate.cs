/*
 * Builds the app's navigation menus from configured button lists. A single shared NavDelegate is
 * filled by init with the main and account ButtonData lists, the feature switches, the config, a
 * preference helper and an optional theme. Later calls turn those lists into labelled NavButton
 * objects. Each getter copies its list and, when offline mode is on, drops types that cannot work
 * offline. It then drops types that do not suit the login state, channel count or profile count,
 * and maps each remaining type to a NavButton in list order. The main list is split into the first
 * five entries for the bottom tabs and the rest for an overflow menu. init must run before any
 * getter, because the getters dereference the stored lists, config and helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DecoupledUtilities;

namespace Utilities
{
    //---------------------- NavDelegate-----------------
    public class NavDelegate
    {
        /// <summary>
        /// Bottom tab limit. The tab loops below run from index 0 through BOTTOM_LAST_TAB_INDEX
        /// inclusive, which is five iterations and matches this value. The loops never read
        /// BOTTOM_TAB_MAX_NUM, so changing only this constant leaves the tab count unchanged.
        /// </summary>
        public const int BOTTOM_TAB_MAX_NUM = 5;
        public const int BOTTOM_LAST_TAB_INDEX = 4;

        /// <summary>
        /// Ordered main navigation entries as stored by init. init may replace entry 0 with a theme
        /// home button, and because init stores the reference it was given, that change is visible
        /// in the caller's list too. The getters never alter this list, because they work on
        /// copies.
        /// </summary>
        public List<ButtonData> mainButtonList;
        /// <summary>
        /// Ordered account-menu entries; they are read only through a copy in getAccountButtons.
        /// </summary>
        private List<ButtonData> accButtonList;
        /// <summary>
        /// Provides the channel count; every getter passes it to filterSpecialCaseButtons.
        /// </summary>
        private IPreferenceHelper prefHelper;

        /// <summary>
        /// Theme chosen at init. Only its themeTypeId is read, and only when functions.articles is
        /// false.
        /// </summary>
        public ThemeModel themeModel;
        /// <summary>
        /// Feature switches. articles selects the Articles home in init, and hideMirilix,
        /// showResonate and customResources decide whether FamilyProfiles is shown.
        /// </summary>
        public SystemFunction functions;
        public CustomisedMessage customisedMessage;
        /// <summary>
        /// Supplies labels for config-backed button types. For each such type, a null list drops
        /// the button. A non-null list gives the label from entry 0, so it needs at least one
        /// entry.
        /// </summary>
        public SystemConfig config;

        /// <summary>
        /// True once init has stored non-null values for both button lists, the functions and the
        /// config. It does not look at prefHelper or themeModel, so a true value does not mean
        /// every input the getters use is present.
        /// </summary>
        public bool initialized
        {
            get
            {
                if (accButtonList == null || mainButtonList == null || functions == null || config == null)
                {
                    return false;
                }

                return true;
            }
        }

        //note private props
        private static NavDelegate instance;

        /// <summary>
        /// Private, so the only way to obtain an instance is through getInstance.
        /// </summary>
        private NavDelegate()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards, so state
        /// set by init is shared by every caller.
        /// </summary>
        public static NavDelegate getInstance()
        {
            if (instance == null)
            {
                instance = new NavDelegate();
            }

            return instance;
        }

        /// <summary>
        /// Maps the theme's numeric type id to a ThemeType by exact match. Any id other than the
        /// three listed gives Unknown. getButtonTypeFromTheme turns Unknown into None, and init
        /// then leaves the main list unchanged.
        /// </summary>
        private static ThemeType convertTypeIdToEnum(int typeId)
        {
            switch (typeId)
            {
                case 4001:
                    return ThemeType.TileTwoByThree;
                case 4002:
                    return ThemeType.SearchHome;
                case 4003:
                    return ThemeType.CouponCategory;
                default:
                    return ThemeType.Unknown;
            }
        }

        /// <summary>
        /// Stores every input and, when a theme is given, swaps the first main entry for the
        /// theme's home button. With a non-null theme, func must be non-null. mainButtons must also
        /// hold at least one entry whenever the theme resolves to a button, because entry 0 is
        /// removed and replaced.
        /// </summary>
        public void init(SystemFunction func, SystemConfig conf, CustomisedMessage customisedMessageList, List<ButtonData> mainButtons, List<ButtonData> accButtons, IPreferenceHelper pref, ThemeModel theme)
        {
            functions = func;
            config = conf;
            customisedMessage = customisedMessageList;
            mainButtonList = mainButtons;
            accButtonList = accButtons;
            prefHelper = pref;
            themeModel = theme;

            // Without a theme the main list keeps its original first entry, even when
            // functions.articles is true, since the articles check sits inside this block.
            if (theme != null)
            {
                // functions.articles takes priority over the theme's type id, and the id is
                // converted only when articles is false. Example: articles false and themeTypeId
                // 4002 give ThemeType.SearchHome, then ButtonType.SearchHome.
                var button = getButtonTypeFromTheme(functions.articles ? ThemeType.Articles : convertTypeIdToEnum(themeModel.themeTypeId));

                if (button != ButtonType.None)
                {
                    // Removing and then inserting at index 0 keeps the list length and the order
                    // of the other entries. The new ButtonData sets only its type, so the old
                    // first entry's replaceName and androidIcon are not carried over.
                    mainButtonList.RemoveAt(0);

                    mainButtonList.Insert(0, new ButtonData() { type = button });
                }
            }
        }

        //filters the account buttons
        public List<NavButton> getAccountButtons()
        {
            // Returns the account menu: copy, offline filter when offline mode is on, login-state
            // filter, then label mapping. Unlike the main-button getters, it places no cap on how
            // many entries are returned.
            var accountButtons = accButtonList.ToList(); //forces object copy so as to not effect the actual list

            if (OfflineHelper.IsOfflineMode)
            {
                // FilterOfflineButtons removes entries from the list it is given, which is why it
                // receives the copy rather than accButtonList.
                accountButtons = FilterOfflineButtons(accountButtons);
            }

            // Types that map to no button, or whose config list is null, are also dropped during
            // mapping, so the result can be shorter than the filtered list.
            var navQueue = getNavButtonQueueFromButtonTypeList(filterSpecialCaseButtons(accountButtons, prefHelper));
            // Converting the queue to a list keeps the mapped order.
            return navQueue.ToList();
        }

        //filters the main buttons
        public List<NavButton> getMainButtons()
        {
            // Returns up to five bottom tabs: the first entries, in list order, that survive both
            // filters and the label mapping.
            var result = new List<NavButton>();
            var mainButtons = mainButtonList.ToList(); //forces object copy so as to not effect the actual list

            if (OfflineHelper.IsOfflineMode)
            {
                mainButtons = FilterOfflineButtons(mainButtons);
            }
            // Login-state filtering runs after the offline filter, so a button must pass both to
            // appear.
            mainButtons = filterSpecialCaseButtons(mainButtons, prefHelper);

            var navQueue = getNavButtonQueueFromButtonTypeList(mainButtons);
            // The inclusive bound gives indices 0 to 4, so at most five dequeues. Example: seven
            // mapped buttons yield the first five; three yield all three through the early return.
            for (var i = 0; i <= BOTTOM_LAST_TAB_INDEX; i++)
            {
                // Dequeue on an empty Queue throws InvalidOperationException, so this check must
                // stay before it. It also lets lists shorter than five return normally.
                if (navQueue.Count == 0)
                {
                    return result;
                }

                result.Add(navQueue.Dequeue());
            }

            return result;
        }

        /// <summary>
        /// Builds its result from mainButtonList with the same copy, filter, mapping and five-item
        /// cap as the parameterless getMainButtons. For the same state, both overloads return
        /// buttons with equal labels and types.
        /// </summary>
        public List<NavButton> getMainButtons(List<ButtonData> buttons)
        {
            var result = new List<NavButton>();
            // Copied before filtering for the same reason as in the other getters: the offline
            // filter removes entries from the list it receives.
            var mainButtons = mainButtonList.ToList();

            if (OfflineHelper.IsOfflineMode)
            {
                mainButtons = FilterOfflineButtons(mainButtons);
            }

            mainButtons = filterSpecialCaseButtons(mainButtons, prefHelper);
            var navQueue = getNavButtonQueueFromButtonTypeList(mainButtons);
            // Same inclusive five-step loop and empty-queue guard as the parameterless overload.
            for (var i = 0; i <= BOTTOM_LAST_TAB_INDEX; i++)
            {
                if (navQueue.Count == 0)
                {
                    return result;
                }

                result.Add(navQueue.Dequeue());
            }

            return result;
        }

        //buttons that do not fit into the bottom tabs
        public List<NavButton> getMainOverflowButtons()
        {
            // Returns the main buttons left after the first five, for a menu beyond the bottom
            // tabs. It repeats the filtering and mapping of getMainButtons, so the split point
            // matches the tabs that method returns.
            var result = new List<NavButton>();
            var mainButtons = mainButtonList.ToList();

            if (OfflineHelper.IsOfflineMode)
            {
                mainButtons = FilterOfflineButtons(mainButtons);
            }

            mainButtons = filterSpecialCaseButtons(mainButtons, prefHelper);
            var navQueue = getNavButtonQueueFromButtonTypeList(mainButtons);

            // Skips the five entries that getMainButtons returns as tabs.
            for (var i = 0; i <= BOTTOM_LAST_TAB_INDEX; i++)
            {
                if (navQueue.Count == 0)
                {
                    // only four or less buttons in main button list, therefore empty list of more menu
                    return new List<NavButton>();
                }

                // The dequeued button is discarded; only the advance through the queue matters.
                navQueue.Dequeue();
            }

            // With exactly five buttons, the loop ends with an empty queue, both checks below
            // fail, and an empty list is returned. Example: six buttons leave one, which is added
            // here; the next check then sees zero and is skipped.
            if (navQueue.Count == 1)
            {
                result.Add(navQueue.Dequeue());
            }

            // With two or more left, all are drained in order. Example: eight buttons leave three,
            // returned as entries six to eight. Together with the check above, every remaining
            // button ends up in the result.
            if (navQueue.Count > 1)
            {
                while (navQueue.Count != 0)
                {
                    result.Add(navQueue.Dequeue());
                }
            }

            return result;
        }


        /// <summary>
        /// Maps a theme to the button init puts first in the main list; CouponCategory gives
        /// Coupons. Unknown and any theme not listed give None, which init treats as no
        /// replacement.
        /// </summary>
        private ButtonType getButtonTypeFromTheme(ThemeType themeType)
        {
            switch (themeType)
            {
                case ThemeType.TileTwoByThree:
                    return ButtonType.TileTwoByThree;
                case ThemeType.SearchHome:
                    return ButtonType.SearchHome;
                case ThemeType.CouponCategory:
                    return ButtonType.Coupons;
                case ThemeType.Articles:
                    return ButtonType.Articles;
                default:
                    return ButtonType.None;
            }
        }

        // performs the actual switch case
        private Queue<NavButton> getNavButtonQueueFromButtonTypeList(List<ButtonData> buttonDataList)
        {
            // Turns each ButtonData into a labelled NavButton, keeping input order. Most types get
            // a fixed label. Config-backed types take their label from entry 0 of the matching
            // config list and give no button when that list is null. Types without a case, such as
            // More, give null and are skipped, so the queue can be shorter than the input.
            var result = new Queue<NavButton>();

            foreach (var data in buttonDataList)
            {
                NavButton navButton;

                switch (data.type)
                {
                    case ButtonType.CommunityHome:
                        navButton = new NavButton("Home", ButtonType.CommunityHome);
                        break;
                    case ButtonType.Events:
                        navButton = new NavButton("Events", ButtonType.Events);
                        break;
                    case ButtonType.Media:
                        navButton = new NavButton("Media", ButtonType.Media);
                        break;
                    case ButtonType.Resources:
                        navButton = new NavButton("Resources", ButtonType.Resources);
                        break;
                    case ButtonType.Resources2:
                        // First config-backed case. A null resource2 list drops the button;
                        // otherwise entry 0's configItem becomes the label. Every case below that
                        // reads config follows the same rule, and all of them need config itself
                        // to be non-null.
                        navButton = config.resource2 == null
                            ? null
                            : new NavButton(config.resource2[0].configItem, ButtonType.Resources2);
                        break;
                    case ButtonType.Resources3:
                        navButton = config.resource3 == null
                            ? null
                            : new NavButton(config.resource3[0].configItem, ButtonType.Resources3);
                        break;
                    case ButtonType.Pdf:
                        navButton = config.pdf == null
                            ? null
                            : new NavButton(config.pdf[0].configItem, ButtonType.Pdf);
                        break;
                    case ButtonType.Pdf2:
                        navButton = config.pdf2 == null
                            ? null
                            : new NavButton(config.pdf2[0].configItem, ButtonType.Pdf2);
                        break;
                    case ButtonType.Pdf3:
                        navButton = config.pdf3 == null
                            ? null
                            : new NavButton(config.pdf3[0].configItem, ButtonType.Pdf3);
                        break;
                    case ButtonType.Pdf4:
                        navButton = config.pdf4 == null
                            ? null
                            : new NavButton(config.pdf4[0].configItem, ButtonType.Pdf4);
                        break;
                    case ButtonType.Pdf5:
                        navButton = config.pdf5 == null
                            ? null
                            : new NavButton(config.pdf5[0].configItem, ButtonType.Pdf5);
                        break;
                    case ButtonType.Pdf6:
                        navButton = config.pdf6 == null
                            ? null
                            : new NavButton(config.pdf6[0].configItem, ButtonType.Pdf6);
                        break;
                    case ButtonType.Livestream:
                        navButton = new NavButton("Watch Live", ButtonType.Livestream);
                        break;
                    case ButtonType.Bible:
                        navButton = new NavButton("Bible", ButtonType.Bible);
                        break;
                    case ButtonType.Services:
                        navButton = new NavButton("Services", ButtonType.Services);
                        break;
                    // AppHomeVouchers comes out as a Coupons button labelled Discounts, so callers
                    // see type Coupons, not AppHomeVouchers. The replaceName step below keeps that
                    // mapped type.
                    case ButtonType.AppHomeVouchers:
                        navButton = new NavButton("Discounts", ButtonType.Coupons);
                        break;
                    // The label depends on the build: either of the two build checks gives Donate,
                    // and every other build gives Give. The type is Giving in both cases.
                    case ButtonType.Giving:
                        if (BuildConfigUtil.isEzyConnect() || BuildConfigUtil.isEzyRewards())
                            navButton = new NavButton("Donate", ButtonType.Giving);
                        else
                            navButton = new NavButton("Give", ButtonType.Giving);
                        break;
                    case ButtonType.TransactionHistory:
                        navButton = new NavButton("Transaction History", ButtonType.TransactionHistory);
                        break;
                    case ButtonType.RecurringGiving:
                        navButton = new NavButton("Recurring Giving", ButtonType.RecurringGiving);
                        break;
                    case ButtonType.Social:
                        navButton = new NavButton("Social", ButtonType.Social);
                        break;
                    case ButtonType.NorsaniaFormOne:
                        navButton = config.norsaniaFormone == null
                            ? null
                            : new NavButton(config.norsaniaFormone[0].configItem, ButtonType.NorsaniaFormOne);
                        break;
                    case ButtonType.NorsaniaFormTwo:
                        navButton = config.norsaniaFormtwo == null
                            ? null
                            : new NavButton(config.norsaniaFormtwo[0].configItem, ButtonType.NorsaniaFormTwo);
                        break;
                    case ButtonType.NorsaniaFormEmbed:
                        navButton = new NavButton("Norsania Tools", ButtonType.NorsaniaFormEmbed);
                        break;
                    case ButtonType.CustomLiveStream:
                        navButton = new NavButton("Custom Live Stream", ButtonType.CustomLiveStream);
                        break;
                    case ButtonType.audiostream1:
                        navButton = new NavButton("Listen Live", ButtonType.audiostream1);
                        break;
                    case ButtonType.audiostream2:
                        navButton = new NavButton("Listen Live Two", ButtonType.audiostream2);
                        break;
                    case ButtonType.corporateMedia:
                        navButton = new NavButton("Corporate Media", ButtonType.corporateMedia);
                        break;
                    case ButtonType.FacebookPage:
                        navButton = config.facebookPage == null
                            ? null
                            : new NavButton(config.facebookPage[0].configItem, ButtonType.FacebookPage);
                        break;
                    case ButtonType.Blog:
                        navButton = config.blog == null
                            ? null
                            : new NavButton(config.blog[0].configItem, ButtonType.Blog);
                        break;
                    case ButtonType.Blog2:
                        navButton = config.blog2 == null
                            ? null
                            : new NavButton(config.blog2[0].configItem, ButtonType.Blog2);
                        break;
                    case ButtonType.Blog3:
                        navButton = config.blog3 == null
                            ? null
                            : new NavButton(config.blog3[0].configItem, ButtonType.Blog3);
                        break;
                    case ButtonType.Web3:
                        navButton = config.web3 == null
                            ? null
                            : new NavButton(config.web3[0].configItem, ButtonType.Web3);
                        break;
                    case ButtonType.Web4:
                        navButton = config.web4 == null
                            ? null
                            : new NavButton(config.web4[0].configItem, ButtonType.Web4);
                        break;
                    case ButtonType.Web5:
                        navButton = config.web5 == null
                            ? null
                            : new NavButton(config.web5[0].configItem, ButtonType.Web5);
                        break;
                    case ButtonType.Web6:
                        navButton = config.web6 == null
                            ? null
                            : new NavButton(config.web6[0].configItem, ButtonType.Web6);
                        break;
                    case ButtonType.Web7:
                        navButton = config.web7 == null
                            ? null
                            : new NavButton(config.web7[0].configItem, ButtonType.Web7);
                        break;
                    case ButtonType.Web8:
                        navButton = config.web8 == null
                            ? null
                            : new NavButton(config.web8[0].configItem, ButtonType.Web8);
                        break;
                    case ButtonType.Web9:
                        navButton = config.web9 == null
                            ? null
                            : new NavButton(config.web9[0].configItem, ButtonType.Web9);
                        break;
                    case ButtonType.Web10:
                        navButton = config.web10 == null
                            ? null
                            : new NavButton(config.web10[0].configItem, ButtonType.Web10);
                        break;
                    case ButtonType.Web11:
                        navButton = config.web11 == null
                            ? null
                            : new NavButton(config.web11[0].configItem, ButtonType.Web11);
                        break;
                    case ButtonType.Web12:
                        navButton = config.web12 == null
                            ? null
                            : new NavButton(config.web12[0].configItem, ButtonType.Web12);
                        break;
                    case ButtonType.Web13:
                        navButton = config.web13 == null
                            ? null
                            : new NavButton(config.web13[0].configItem, ButtonType.Web13);
                        break;
                    case ButtonType.Web14:
                        navButton = config.web14 == null
                            ? null
                            : new NavButton(config.web14[0].configItem, ButtonType.Web14);
                        break;
                    case ButtonType.Web15:
                        navButton = config.web15 == null
                            ? null
                            : new NavButton(config.web15[0].configItem, ButtonType.Web15);
                        break;
                    case ButtonType.Web16:
                        navButton = config.web16 == null
                            ? null
                            : new NavButton(config.web16[0].configItem, ButtonType.Web16);
                        break;
                    case ButtonType.Blog4:
                        navButton = config.blog4 == null
                            ? null
                            : new NavButton(config.blog4[0].configItem, ButtonType.Blog4);
                        break;
                    case ButtonType.External:
                        navButton = config.external == null
                            ? null
                            : new NavButton(config.external[0].configItem, ButtonType.External);
                        break;
                    case ButtonType.External2:
                        navButton = config.external2 == null
                            ? null
                            : new NavButton(config.external2[0].configItem, ButtonType.External2);
                        break;
                    case ButtonType.External3:
                        navButton = config.external3 == null
                            ? null
                            : new NavButton(config.external3[0].configItem, ButtonType.External3);
                        break;
                    case ButtonType.Search:
                        navButton = new NavButton("Search", ButtonType.Search);
                        break;
                    case ButtonType.MiriLix:
                        navButton = new NavButton("MiriLix", ButtonType.MiriLix);
                        break;
                    case ButtonType.Resonate:
                        navButton = new NavButton("Resonate", ButtonType.Resonate);
                        break;
                    case ButtonType.Genre:
                        navButton = new NavButton("Genre", ButtonType.Genre);
                        break;
                    case ButtonType.Watchlist:
                        navButton = new NavButton("Watchlist", ButtonType.Watchlist);
                        break;
                    case ButtonType.Library:
                        navButton = new NavButton("Library", ButtonType.Library);
                        break;
                    // AppHomeSeries, AppHome, Articles, TileTwoByThree, SearchHome and
                    // CommunityHome all share the Home label and differ only by type. That type is
                    // what init places first from the theme.
                    case ButtonType.AppHomeSeries:
                        navButton = new NavButton("Home", ButtonType.AppHomeSeries);
                        break;
                    case ButtonType.AppHome:
                        navButton = new NavButton("Home", ButtonType.AppHome);
                        break;
                    case ButtonType.Articles:
                        navButton = new NavButton("Home", ButtonType.Articles);
                        break;
                    case ButtonType.ArticleLibrary:
                        navButton = new NavButton("Article Library", ButtonType.ArticleLibrary);
                        break;
                    case ButtonType.Favourites:
                        navButton = new NavButton("Favourites", ButtonType.Favourites);
                        break;
                    case ButtonType.Locator:
                        navButton = config.locator == null
                            ? null
                            : new NavButton(config.locator[0].configItem, ButtonType.Locator);
                        break;
                    case ButtonType.NorsaniaPeopleSearch:
                        navButton = config.norsania == null
                            ? null
                            : new NavButton(config.norsania[0].configItem, ButtonType.NorsaniaPeopleSearch);
                        break;
                    case ButtonType.NorsaniaRoster:
                        navButton = new NavButton("Rosters", ButtonType.NorsaniaRoster);
                        break;
                    case ButtonType.Coupons:
                        navButton = new NavButton("Discounts", ButtonType.Coupons);
                        break;
                    case ButtonType.Notifications:
                        navButton = new NavButton("Notifications", ButtonType.Notifications);
                        break;
                    case ButtonType.SwitchChannel:
                        navButton = new NavButton("Switch Channel", ButtonType.SwitchChannel);
                        break;
                    case ButtonType.FamilyProfiles:
                        navButton = new NavButton("My Family Profiles", ButtonType.FamilyProfiles);
                        break;
                    case ButtonType.SwitchProfile:
                        navButton = new NavButton("Switch Profiles", ButtonType.SwitchProfile);
                        break;
                    case ButtonType.Settings:
                        navButton = new NavButton("Settings", ButtonType.Settings);
                        break;
                    case ButtonType.Logout:
                        navButton = new NavButton("Logout", ButtonType.Logout);
                        break;
                    case ButtonType.Login:
                        navButton = new NavButton("Login", ButtonType.Login);
                        break;
                    case ButtonType.Register:
                        navButton = new NavButton("Register Account", ButtonType.Register);
                        break;
                    case ButtonType.Redeem:
                        navButton = new NavButton("Redeem", ButtonType.Redeem);
                        break;
                    case ButtonType.TileTwoByThree:
                        navButton = new NavButton("Home", ButtonType.TileTwoByThree);
                        break;
                    case ButtonType.SearchHome:
                        navButton = new NavButton("Home", ButtonType.SearchHome);
                        break;
                    case ButtonType.OrgSelect:
                        navButton = new NavButton("Change Organisation", ButtonType.OrgSelect);
                        break;
                    case ButtonType.ContactUs:
                        navButton = config.contactUs == null
                            ? null
                            : new NavButton(config.contactUs[0].configItem, ButtonType.ContactUs);
                        break;
                    case ButtonType.ShoppingList:
                        navButton = new NavButton("Shopping List", ButtonType.ShoppingList);
                        break;
                    case ButtonType.RegionLocator:
                        navButton = new NavButton("Store Finder", ButtonType.RegionLocator);
                        break;
                    case ButtonType.AccountInfo:
                        navButton = new NavButton("My Details", ButtonType.AccountInfo);
                        break;
                    case ButtonType.SubscriptionCoupons:
                        navButton = new NavButton("Subscription Coupons", ButtonType.SubscriptionCoupons);
                        break;
                    case ButtonType.Downloads:
                        navButton = new NavButton("Downloads", ButtonType.Downloads);
                        break;
                    case ButtonType.ReturnToMasterChannel:
                        navButton = new NavButton("Back To Main Channel", ButtonType.ReturnToMasterChannel);
                        break;
                    case ButtonType.Note:
                        navButton = new NavButton("Notes", ButtonType.Note);
                        break;
                    // Types with no case end here and are filtered out by the null check below.
                    default:
                        navButton = null;
                        break;
                }

                if (navButton != null)
                {
                    // A non-empty replaceName rebuilds the button with that label but keeps the
                    // mapped type, which can differ from data.type, as with AppHomeVouchers.
                    // Because the button is rebuilt here, the icon has to be set after this step
                    // or it would be lost.
                    if (!string.IsNullOrEmpty(data.replaceName))
                    {
                        navButton = new NavButton(data.replaceName, navButton.type);
                    }

                    // androidIcon is stored as the alternate icon URL only when it is non-empty;
                    // otherwise alternateIconUrl stays null, since the constructor never sets it.
                    if (!string.IsNullOrEmpty(data.androidIcon))
                    {
                        navButton.setAlternateIconUrl(data.androidIcon);
                    }

                    result.Enqueue(navButton);
                }
            }

            // Queue order equals input order. getMainButtons and getMainOverflowButtons rely on
            // this to split tabs from overflow at the same point.
            return result;
        }

        /// <summary>
        /// Returns a new list without the types that do not suit the login state, channel count or
        /// profile count; the input list is left unchanged. The prefHelper parameter supplies the
        /// channel count, and every getter passes the stored field.
        /// </summary>
        private List<ButtonData>
            filterSpecialCaseButtons(List<ButtonData> buttonList, IPreferenceHelper prefHelper)
        {
            var modifiedButtonList = new List<ButtonData>(buttonList);

            // Removes the buttons that do not apply to the current login state,
            // channel count and profile count
            if (User.isLoggedIn)
            {
                // Logged-in rules, checked for each entry. An entry whose type matches none of the
                // checks falls through to false and is kept.
                modifiedButtonList.RemoveAll(data =>
                {
                    var buttonType = data.type;

                    // Login and Register are removed for every logged-in user, before any count is
                    // read.
                    if (buttonType == ButtonType.Login || buttonType == ButtonType.Register)
                    {
                        return true;
                    }

                    // Read once for each entry that reaches this point, not once per call; only
                    // the SwitchChannel check uses it.
                    var channelCount = prefHelper.getChannelCount();

                    // Hidden when there is exactly one channel or the build is a product app.
                    // Example: a count of 3 on a non-product build keeps the button; a count of 1
                    // removes it.
                    if (buttonType == ButtonType.SwitchChannel)
                    {
                        if (channelCount == 1 ||
                            BuildConfigUtil.IsProductApp())
                        {
                            return true;
                        }
                    }


                    if (buttonType == ButtonType.FamilyProfiles)
                    {
                        // Checks run in order. Product-app builds always hide the button.
                        // Otherwise it is hidden when hideMirilix is set while neither Resonate
                        // nor custom resources are on. Otherwise it shows only to a current
                        // profile with canAdmin. getCurrentProfile must return a non-null profile
                        // while logged in.
                        if (BuildConfigUtil.IsProductApp())
                            return true;
                        else if (functions.hideMirilix && !functions.showResonate && !functions.customResources)
                            return true;
                        else if (!User.getCurrentProfile().canAdmin)
                            return true;
                    }

                    // Same pattern as SwitchChannel, using the user's profile count: one profile
                    // or a product-app build hides it.
                    if (buttonType == ButtonType.SwitchProfile)
                    {
                        if (User.getProfileCount() == 1 ||
                            BuildConfigUtil.IsProductApp())
                        {
                            return true;
                        }
                    }


                    if (buttonType == ButtonType.AccountInfo)
                    {
                        // For the ZenteTra channel partner, My Details shows only in product-app
                        // builds. For every other partner, it shows only when the current channel
                        // is marked userSingleProfile.
                        if (BuildConfig.channelPartner == ChannelPartner.ZenteTra)
                        {
                            if (!BuildConfigUtil.IsProductApp())
                            {
                                return true;
                            }
                        }
                        else if (!User.getCurrentChannel().userSingleProfile.ToBool())
                        {
                            // Reached only for partners other than the one tested above, when
                            // userSingleProfile converts to false. getCurrentChannel must return a
                            // channel here, because its field is read directly.
                            return true;
                        }
                    }

                    return false;
                });
            }
            else
            {
                // Logged-out rule: the eight listed types need a signed-in user and are removed.
                // Login and Register stay, and no count is read in this branch.
                modifiedButtonList.RemoveAll(data =>
                {
                    var buttonType = data.type;

                    if (buttonType == ButtonType.SwitchChannel ||
                        buttonType == ButtonType.FamilyProfiles ||
                        buttonType == ButtonType.Logout ||
                        buttonType == ButtonType.SwitchProfile ||
                        buttonType == ButtonType.RecurringGiving ||
                        buttonType == ButtonType.TransactionHistory ||
                        buttonType == ButtonType.Redeem ||
                        buttonType == ButtonType.AccountInfo)
                    {
                        return true;
                    }

                    return false;
                });
            }

            return modifiedButtonList;
        }

        /// <summary>
        /// Removes, in place, every entry that cannot be used offline, and returns the same list
        /// object. PDF types are decided by whether the file is missing for the current channel.
        /// All other types are kept only when they are listed in offlineCompliantButtonTypes.
        /// Callers pass a copy, so the stored lists keep all their entries.
        /// </summary>
        private List<ButtonData> FilterOfflineButtons(List<ButtonData> buttonList)
        {
            buttonList.RemoveAll(buttonData =>
            {
                {
                    // The PDF check returns before the list lookup. For a type isPdf accepts, a
                    // present file keeps the button and a missing one removes it, regardless of
                    // the offline list.
                    if (UtilitiesClass.isPdf(buttonData.type))
                        return UtilitiesClass.isPdfMissing(buttonData.type, User.getCurrentChannel().id);

                    // Contains is the LINQ extension on the array, so each entry is checked by a
                    // linear scan.
                    return !offlineCompliantButtonTypes.Contains(buttonData.type);
                }
            });
            return buttonList;
        }

        //a list of buttons that do not show when the user is not logged in and when the user is logged in parties differently
        public static readonly ButtonType[] specialCaseButtonTypeArray =
        {
            ButtonType.SwitchChannel,
            ButtonType.FamilyProfiles,
            ButtonType.SwitchProfile,
            ButtonType.Settings,
            ButtonType.Login,
            ButtonType.Register,
            ButtonType.Logout,
            ButtonType.External,
            ButtonType.External2,
            ButtonType.External3,
            ButtonType.Giving,
            ButtonType.Redeem,
            ButtonType.OrgSelect,
            ButtonType.AccountInfo,
            ButtonType.ReturnToMasterChannel,
            ButtonType.FacebookPage,
            ButtonType.CustomLiveStream,
            ButtonType.audiostream1,
            ButtonType.audiostream2,
            ButtonType.Livestream,
            ButtonType.CustomLiveStream,
            ButtonType.Pdf,
            ButtonType.Pdf2,
            ButtonType.Pdf3,
            ButtonType.Pdf4,
            ButtonType.Pdf5,
            ButtonType.Pdf6
        };

        /// <summary>
        /// This New array holds every type in specialCaseButtonTypeArray, plus Blog to Blog4,
        /// Social and Web3 to Web16. filterSpecialCaseButtons applies its own per-type checks
        /// rather than reading either array.
        /// </summary>
        public static readonly ButtonType[] specialCaseButtonTypeArrayNew =
        {
            ButtonType.SwitchChannel,
            ButtonType.FamilyProfiles,
            ButtonType.SwitchProfile,
            ButtonType.Blog,
            ButtonType.Blog2,
            ButtonType.Blog3,
            ButtonType.Blog4,
            ButtonType.Social,
            ButtonType.Web3,
            ButtonType.Web4,
            ButtonType.Web5,
            ButtonType.Web6,
            ButtonType.Web7,
            ButtonType.Web8,
            ButtonType.Web9,
            ButtonType.Web10,
            ButtonType.Web11,
            ButtonType.Web12,
            ButtonType.Web13,
            ButtonType.Web14,
            ButtonType.Web15,
            ButtonType.Web16,
            ButtonType.Settings,
            ButtonType.Login,
            ButtonType.Register,
            ButtonType.Logout,
            ButtonType.External,
            ButtonType.External2,
            ButtonType.External3,
            ButtonType.Giving,
            ButtonType.Redeem,
            ButtonType.OrgSelect,
            ButtonType.AccountInfo,
            ButtonType.ReturnToMasterChannel,
            ButtonType.FacebookPage,
            ButtonType.CustomLiveStream,
            ButtonType.audiostream1,
            ButtonType.audiostream2,
            ButtonType.Livestream,
            ButtonType.CustomLiveStream,
            ButtonType.Pdf,
            ButtonType.Pdf2,
            ButtonType.Pdf3,
            ButtonType.Pdf4,
            ButtonType.Pdf5,
            ButtonType.Pdf6
        };

        /// <summary>
        /// List of Button Types that support Offline mode
        /// </summary>
        public static readonly ButtonType[] offlineCompliantButtonTypes =
        {
            ButtonType.Events,
            ButtonType.Notifications,
            ButtonType.ContactUs,
            ButtonType.Library,
            ButtonType.More,
            ButtonType.CommunityHome,
            ButtonType.Downloads,
            ButtonType.Search,
            ButtonType.SearchHome,
            ButtonType.TileTwoByThree,
            ButtonType.Pdf,
            ButtonType.Pdf2,
            ButtonType.Pdf3,
            ButtonType.Pdf4,
            ButtonType.Pdf5,
            ButtonType.Pdf6
        };
    }

    //---------------------- NavButton -----------------
    public class NavButton
    {
        /// <summary>
        /// Display model for one navigation entry: the label shown, the type used to act on it, and
        /// an optional icon URL that stays null unless setAlternateIconUrl is called.
        /// </summary>
        public string label;
        public ButtonType type;
        public string alternateIconUrl;

        /// <summary>
        /// Sets only the label and type. The label may come from a fixed string, a config entry or
        /// ButtonData.replaceName.
        /// </summary>
        public NavButton(string label, ButtonType type)
        {
            this.label = label;
            this.type = type;
        }

        /// <summary>
        /// Called during mapping with ButtonData.androidIcon, only when that value is non-empty.
        /// </summary>
        public void setAlternateIconUrl(string url)
        {
            alternateIconUrl = url;
        }
    }
}
