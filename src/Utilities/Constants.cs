/*
 * Central store of build-time settings: API hosts, service keys, database and cast settings,
 * storyboard and font names, and user-facing titles and messages grouped by the screen or
 * validator that shows them. Two members compute their values at run time. api picks a host from
 * the build's product type. getApiUrl fetches a per-channel attribute from the server and returns
 * either the beta host or the regular host depending on it. Several message strings are fragments
 * that callers join with names or ids.
 */
using System;

namespace Utilities
{
    /// <summary>
    /// Static class, so members are read as Constants.X. const members are copied into calling
    /// assemblies at build time, while static fields are read at run time.
    /// </summary>
    public static class Constants
    {

        #region Staging
        /// <summary>
        /// Staging counterparts of the v1 product host and the v4 host.
        /// </summary>
        private const string stagingProductApi = "https://stagapi3.platform.example/v1";
        private const string stagingApi = "https://stagapi.platform.example/v4";

        #endregion

        #region Api

        /// <summary>
        /// Production hosts. api chooses between api4 and productApi, and getApiUrl chooses between
        /// vodApi and betaApi.
        /// </summary>
        private const string api4 = "https://api4.platform.example/v4";
        private const string vodApi = "https://vodapi.platform.example/v4";
        private const string betaApi = "https://betavodapi.platform.example/v4";
        private const string betaApi4 = "https://betaapi4.platform.example/v4";
        private const string productApi = "https://api3.platform.example/v1";

        /// <summary>
        /// Base address and key for the frequent-values service, kept side by side.
        /// </summary>
        public const string frequentValiuesApi = "https://apis.services.example";
        public const string frequentValuesKey = "YOUR_FREQUENT_VALUES_KEY";
        /// <summary>
        /// Stripe publishable key; as a const it is compiled into every assembly that reads it.
        /// </summary>
        public const string STRIPE_PUBLISHABLE_KEY = "YOUR_STRIPE_PUBLISHABLE_KEY";

        //website
        public const string BELDELOR_WEBSITE = "http://www.platform.example";
        /// <summary>
        /// These page links end in an open query parameter, so callers append the channel partner
        /// id; appending 12 gives a query ending in channelPartnerId=12.
        /// </summary>
        public const string TNC = "https://vodapi.platform.example/v3/page?pageName=terms-and-conditions&channelPartnerId=";
        public const string PRIVACY = "https://vodapi.platform.example/v3/page?pageName=privacy-policy&channelPartnerId=";
        /// <summary>
        /// This pair uses another host and ends in channelId= instead, so the value appended must
        /// be a channel id, not a channel partner id.
        /// </summary>
        public const string TNC_TALVEVO = "https://api3.platform.example/page?pageName=terms-and-conditions&channelId=";
        public const string PRIVACY_TALVEVO = "https://api3.platform.example/page?pageName=privacy-policy&channelId=";
        #endregion

        #region Database

        /// <summary>
        /// These are static fields rather than const because a TimeSpan cannot be a compile-time
        /// constant. They are also not readonly, so any code can reassign them.
        /// </summary>
        public static TimeSpan ONE_SECOND = TimeSpan.FromSeconds(1);
        public static TimeSpan TWO_SECONDS = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Static initializers run in textual order, so ONE_SECOND must stay declared above this
        /// line or it would be read as TimeSpan.Zero. TimeSpan is a struct, so reassigning
        /// ONE_SECOND later does not change this copy.
        /// </summary>
        public static TimeSpan DATABASE_BUSY_TIMEOUT = ONE_SECOND;
        /// <summary>
        /// File name of the local database.
        /// </summary>
        public const string DB_NAME = "beldelor.db";

        #endregion

        #region PDF Viewer

        /// <summary>
        /// License key for the PDF viewer component.
        /// </summary>
        public const string PDF_VIEWER_KEY = "YOUR_SYNCFUSION_LICENSE_KEY";
        /// <summary>
        /// AES key and initialization vector strings for PDF data; they are read as a pair.
        /// </summary>
        public const string PDF_AES_KEY = "YOUR_PDF_AES_KEY";
        public const string PDF_AES_IV = "YOUR_PDF_AES_IV";

        #endregion

        #region Download Image

        public const int DOWNLOAD_PROGRESS_MULTIPLIER = 100;
        /// <summary>
        /// Both names are string consts declared in one statement, beside the numeric type ids
        /// below.
        /// </summary>
        public const string movie = "movie", series = "series";
        /// <summary>
        /// Aliases of DownloadItem's type constants. Because they are const, the DownloadItem
        /// values must also be compile-time constants, and they are fixed in each using assembly at
        /// build time.
        /// </summary>
        public const int VOD = DownloadItem.DOWNLOAD_ITEM_TYPE_MOVIE, MIN = DownloadItem.DOWNLOAD_ITEM_TYPE_MINI_MEDIA;

        #endregion

        #region ChromeCast

        /// <summary>
        /// Static array that is not readonly. It holds one ChannelPartner, and any caller can
        /// replace its elements at run time.
        /// </summary>
        public static ChannelPartner[] channelResetList =
        {
            ChannelPartner.BusinessMarket,
        };

        /// <summary>
        /// Evaluated on every read. ProductType.Product maps to productApi and every other product
        /// type maps to api4. Either host is passed through BuildConfig.onServer before it is
        /// returned.
        /// </summary>
        public static string api {
            get {
                switch (BuildConfig.productType)
                {
                    case ProductType.Product:
                        return BuildConfig.onServer(productApi);
                    default:
                        return BuildConfig.onServer(api4);
                }
            }
        }

        /// <summary>
        /// Nothing is cached: each call builds the URL, requests it and parses the reply again
        /// before returning a host.
        /// </summary>
        public static string getApiUrl()
        {
            string url;
            // The attribute id is 134 when isGalraRoGroup is true and 133 otherwise. The channel
            // id is the enum's integer value, so a partner whose value is 7 gives channelId=7.
            if (BuildConfigUtil.isGalraRoGroup())
            {
                url = "https://betavodapi.platform.example/v4/attribute/value?channelId=" + ((int)BuildConfig.channelPartner).ToString() + "&attributeId=134&attributeTable=channel_partners";
            }
            else
            {
                url = "https://betavodapi.platform.example/v4/attribute/value?channelId=" + ((int)BuildConfig.channelPartner).ToString() + "&attributeId=133&attributeTable=channel_partners";
            }
            // The reply is parsed as ApiType, and only its value field decides the result.
            var apiSettings = DecoupledUtilities.JsonUtil.ParseObjectFromJson<ApiType>(RestClient.GET(url, 4));
            // Only the exact, case-sensitive value "beta" selects betaApi. Any other value, such
            // as "Beta" or an empty string, falls through to vodApi.
            if (apiSettings.value == "beta")
                return Constants.betaApi;
            else
                return Constants.vodApi;

        }

        /// <summary>
        /// Two analytics tracking ids; callers choose which one to report to.
        /// </summary>
        public const string GALLANIX_GLOBAL_TRACKING_ID = "YOUR_GLOBAL_TRACKING_ID";
        public const string TVOD_GLOBAL_TRACKING_ID = "YOUR_TVOD_TRACKING_ID";
        #endregion

        #region Storyboard Id

        /// <summary>
        /// Storyboard names in iPhone and iPad pairs, one pair for each of the two app areas.
        /// </summary>
        public const string CHURCH_IPHONE_STORYBOARD = "iPhone_Church";
        public const string CHURCH_IPAD_STORYBOARD = "iPad_Church";
        public const string UTILITY_IPHONE_STORYBOARD = "iPhone_Utility";
        public const string UTILITY_IPAD_STORYBOARD = "iPad_Utility";


        #endregion

        #region Search Bar Default Setting
        /// <summary>
        /// SEARCH_BUFFER and SEARCH_THRESHOLD are plain ints with no unit stated here;
        /// SEARCH_PLACEHOLDER is the prompt text shown in the empty search bar.
        /// </summary>
        public const int SEARCH_BUFFER = 500;
        public const int SEARCH_THRESHOLD = 3;
        public const string SEARCH_PLACEHOLDER = "Search by keyword";
        #endregion

        /// <summary>
        /// Tab bar tint colour as a hex string.
        /// </summary>
        public const string TAB_BAR_TINT = "#383838";

        #region FontStyle

        /// <summary>
        /// Name of the light font face, looked up by string.
        /// </summary>
        public const string FONT_LIGHT = "HelveticaNeue-Light";

        #endregion

        #region Chromecast
        /// <summary>
        /// Cast receiver application ids: a general one, plus DRM ones for production and staging.
        /// </summary>
        public const string APP_ID = "CC1AD845";
        public const string APP_ID_DRM = "YOUR_DRM_RECEIVER_APP_ID";
        public const string APP_ID_DRM_STAGING = "YOUR_DRM_STAGING_RECEIVER_APP_ID";
        /// <summary>
        /// MIME types sent with cast media: the DASH manifest type for DRM titles and MP4 for all
        /// others.
        /// </summary>
        public const string CONTENT_TYPE_DRM = "application/dash+xml";
        public const string CONTENT_TYPE_NON_DRM = "video/mp4";
        /// <summary>
        /// Warns that DRM titles may take a while to start on the cast device.
        /// </summary>
        public const string CHROMECAST_DRM_MESSAGE = "Please Note: Your Chromecast can take up to 30 seconds to start playing this premium content";
        #endregion

        #region Message - EpisodeTable
        /// <summary>
        /// Empty-library texts, one for each content kind.
        /// </summary>
        public const string NO_MOVIE_LIBRARY ="You don’t have any movies in your library yet.";
        public const string NO_SEASON_LIBRARY ="You don’t have any seasons in your library yet.";
        public const string NO_MEDIA_LIBRARY ="You don’t have any media in your library yet.";
		/// <summary>
		/// Fragments joined around a channel name. START ends with a space and END begins with one,
		/// so START + "X" + END reads "Sorry, there are no free movies available from X at the
		/// moment."
		/// </summary>
		public const string NO_FREE_MOVIE_LIBRARY_START = "Sorry, there are no free movies available from ";
		public const string NO_FREE_SEASON_LIBRARY_START = "Sorry, there are no free seasons available from ";
		public const string NO_FREE_CONTENT_END = " at the moment.";
        /// <summary>
        /// Each watchlist and search text comes in two wordings that differ in how they name
        /// content. The \r\n\r\n inserts a blank line between the apology and the hint.
        /// </summary>
        public const string NO_WATCHLIST_MIRILIX = "You haven't added anything to your Watchlist yet.\r\n\r\n You can tap the + icon on any movie, season or episode to add it to your Watchlist.";
        public const string NO_WATCHLIST = "You haven't added anything to your Watchlist yet.\r\n\r\n You can tap the + icon on any media to add it to your Watchlist.";
        public const string NO_SEARCH_MIRILIX = "Sorry, there are no results for your search.\r\n\r\n You can search for a movie, show or episode name.";
        public const string NO_SEARCH = "Sorry, there are no results for your search.\r\n\r\n You can search for a topic, series or episode name.";
		#endregion

		#region Message - RatingValidator
		/// <summary>
		/// Heading and body shown when a rating restriction blocks playback. NEW_PIN_MESSAGE asks
		/// the account holder to choose their own PIN before adding another profile.
		/// </summary>
		public const string RESTRICTED_HEADING = "Sorry, You are not allowed to play this title.";
		public const string RESTRICTED_MESSAGE = "Please ask your parent/caregiver about watching this.";
        public const string NEW_PIN_MESSAGE = "Before creating an additional profile, please choose a PIN number for your own profile. You will need to enter this PIN number to access for your own profile in the future.";
        #endregion

        #region Message - RegisterValidator
        /// <summary>
        /// Heading and body of the alert for an email address that already has an account.
        /// </summary>
        public const string REGISTER_DUPLICATE_HEADING = "Your email address is already active";
		public const string REGISTER_DUPLICATE_EMAIL = "You already created an account with this email address. Please use a different email address or reset your password to re-activate this account";
        /// <summary>
        /// Per-field texts. RegisterValidator stores these as dictionary values, and
        /// ProfileValidator reuses the name and birthday ones.
        /// </summary>
        public const string REGISTER_FIRST_NAME_EMPTY_ERROR = "Please enter a First Name";
        public const string REGISTER_LAST_NAME_EMPTY_ERROR = "Please enter a Last Name";
        public const string REGISTER_EMAIL_EMPTY_ERROR = "Please enter an Email";
        public const string REGISTER_EMAIL_INVALID_ERROR = "Invalid email format";
        public const string REGISTER_GENDER_EMPTY_ERROR = "Please select your Gender";
		public const string REGISTER_BIRTHDAY_EMPTY_ERROR = "Please enter your Birthday";
		public const string REGISTER_PHONE_EMPTY_ERROR = "Please enter your Phone number";
		public const string REGISTER_COMPANY_EMPTY_ERROR = "Please enter your company's name";
		public const string REGISTER_PASSWORD_EMPTY_ERROR = "Please enter a Password";
        public const string REGISTER_CONFIRM_PASSWORD_EMPTY_ERROR = "Please enter your password again";
        public const string REGISTER_CONFIRM_PASSWORD_INVALID_ERROR = "Passwords don't match";
		public const string REGISTER_TNC_ERROR = "You need accept the terms and conditions";
		/// <summary>
		/// Ends with a space so a field label can be appended: adding "Phone" gives "Please enter
		/// your Phone".
		/// </summary>
		public const string REGISTER_DYNAMIC_FIELD_ERROR = "Please enter your ";
		#endregion

        #region Message - Settings

        /// <summary>
        /// States the five-device limit and the 30-day reset, matching DEVICE_LIMIT_MSG further
        /// down.
        /// </summary>
        public const string SETTINGS_DEVICE_RESET_MSG = "You can have up to five devices authorised to play premium content on your account. This can be reset every 30 days as your devices change.";
        /// <summary>
        /// Two sign-up prompts; callers pick one of them.
        /// </summary>
        public const string MIRILIX_REGISTER_MESSAGE = "Sign up for premium online movies and avoid those awkward movie moments.";
        public const string NON_MIRILIX_REGISTER_MESSAGE = "Sign up for your free account now and we'll get you going in no time!";
        public const string NO_SYNOPSIS = "Sorry, no synopsis is available for this title.";

        #endregion

        #region Message - Store Locator
        /// <summary>
        /// Shown when a store search returns no branches.
        /// </summary>
        public const string EMPTY_STORE_LOCATOR_SEARCH_MESSAGE = "Sorry, we couldn't find any branches in that area";
        #endregion

        #region SubscriptionCoupon
        /// <summary>
        /// Titles and bodies for the coupon and membership-number alerts.
        /// </summary>
        public const string SUBSCRIPTION_COUPON_TITLE = "Sub. Coupon";
        public const string WE_HAVE_SENT_YOU_AN_EMAIL = "We've sent you an email.";
        public const string UPDATE_MEMBERSHIP_NUMBER_TITLE = "Update Membership Number";
        public const string UPDATE_MEMBERSHIP_NUMBER_MESSAGE = "Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation.";
        #endregion

        #region Message - SignIn
        /// <summary>
        /// Same wording as WE_HAVE_SENT_YOU_AN_EMAIL, but kept as a separate constant so either can
        /// change on its own.
        /// </summary>
        public const string UNAUTHORIZED_ENTERTAINMENT_TITLE = "We've sent you an email.";
        public const string UNAUTHORIZED_ENTERTAINMENT_MESSAGE = "You aren’t currently able to access this feature and we’ve sent you an email to explain. Would you like to browse in guest mode?";
        
        #endregion

        #region AskForLogin
        /// <summary>
        /// Login prompts, one for each gated feature.
        /// </summary>
        public const string ASK_FOR_LOGIN_TITLE = "Please Login";
        public const string ASK_FOR_LOGIN_COUPON_CATEGORY = "Access to this feature is restricted. Please register a new account for this app, or simply login if you have done so already."; 
        public const string ASK_FOR_LOGIN_PLAYER_MSG = "Please login or create an account to play this content";
        public const string ASK_FOR_LOGIN_WATCHLIST_MSG = "Please login or create an account to access your Watchlist";
        public const string ASK_FOR_LOGIN_LIBRARY_MSG = "Please login or create an account to access your Library";
        public const string ASK_FOR_LOGIN_GARVANEX_MSG = "Please login or create an account to automatically support your organisation when using our discounts";
        /// <summary>
        /// Ends without a trailing space, so the caller supplies a space before the word it
        /// appends.
        /// </summary>
        public const string ASK_FOR_LOGIN_SHOPPING_LIST_MSG = "Please login to create a";
        public const string ASK_FOR_LOGIN_DONATION_HISTORY_MSG = "Please login to view your donation history";
        public const string ASK_FOR_LOGIN_RECURRING_DONATION_MSG = "Please login to view your recurring donations";

        #endregion

        #region Message - Stripe
        /// <summary>
        /// Title and message pairs for payment results. The complete case has a second message for
        /// givers who are not logged in.
        /// </summary>
        public const string TITLE_TRANSACTION_COMPLETE = "Transaction Complete";
        public const string TITLE_TRANSACTION_FAIL = "Transaction Failed";
        public const string TITLE_TRANSACTION_CANCEL = "Transaction Cancelled";
        public const string MESSAGE_TRANSACTION_COMPLETE = "Thank you for your gift. We've sent you an email to confirm your transaction.";
        public const string MESSAGE_TRANSACTION_COMPLETE_NOT_LOGGED_IN = "Thank you for your gift. Next time, please consider making an account so we can send you a thank you email and a tax receipt at the end of the year.";
        public const string MESSAGE_TRANSACTION_FAIL = "Sorry, there was a problem processing your gift. Please try again, or contact your card issuer.";
        public const string MESSAGE_TRANSACTION_CANCEL = "Your transaction has been cancelled at your request. Please try again when you are ready.";
        #endregion

        #region CHURCH
        // Home Page - Empty Content
        public const string EMPTY_HOMEPAGE_MSG = "Your events, media and resource library will show here once you add them to your app.";
        /// <summary>
        /// Empty-state texts for the home page events, the media list and services.
        /// </summary>
        public const string EMPTY_HOMEPAGE_EVENTS = "There are presently no future events.";
        public const string EMPTY_MEDIA = "There is presently no media available.";
		public const string EMPTY_SERVICE = "Sorry, our services aren't displaying yet. Please contact our office.";
        #endregion

        #region Message - DownloadButton
        /// <summary>
        /// Download-button alerts, where each _TITLE is paired with the _MESSAGE of the same name.
        /// </summary>
        public const string TITLE_IS_DOWNLOADING_TITLE = "Download Progress";
        public const string TITLE_IS_DOWNLOADING_MESSAGE = "Your title is currently downloading.";
        public const string ADD_TO_QUEUE_TITLE = "Download Queued";
        public const string ADD_TO_QUEUE_MESSAGE = "We’ve added this title to your download queue, as you’re already downloading another title.";
        public const string ALREADY_DOWNLOADING_TITLE = "Download Already in Progress";
        /// <summary>
        /// PART1 ends with a space so the title can follow. PART2 starts without one, so the caller
        /// adds any separator between the title and it.
        /// </summary>
        public const string ALREADY_DOWNLOADING_MESSAGE_PART1 = "You are already downloading ";
        public const string ALREADY_DOWNLOADING_MESSAGE_PART2 = "Please try again once your first download is complete.";
        public const string ALREADY_DOWNLOADED_TITLE = "Title Downloaded";
        public const string ALREADY_DOWNLOADED_MESSAGE = "This title has already been downloaded.";
        public const string ALREADY_QUEUED_TITLE = "Title Currently Queued";
        public const string ALREADY_QUEUED_MESSAGE = "This title is already queued for download.";
        public const string DRM_DOWNLOAD_TITLE = "Title Unavailable For Download";
        public const string DRM_DOWNLOAD_MESSAGE = "Sorry, this title is unable to be downloaded. Please stay connected to the internet to watch this title.";
        public const string NOT_ENOUGH_SPACE_TITLE = "Storage Space Unavailable";
        public const string NOT_ENOUGH_SPACE_MESSAGE = "Sorry, there is not enough space available on your device for this download.";
        public const string PLAY_AFTER_DELETE_TITLE = "Title Unavailable";
        public const string PLAY_AFTER_DELETE_MESSAGE = "You have deleted this media. Please connect to the Internet to access it.";
        public const string RESTRICTED_DOWNLOAD_TITLE = "Sorry, You are not allowed to download this title.";
        public const string RESTRICTED_DOWNLOAD_MESSAGE = "Please ask your parent/caregiver about downloading this.";
        public const string DOWNLOAD_COMPLETE_NOTI_TITLE = "Download Complete";
        #endregion

        #region Message - CheckLogin
        /// <summary>
        /// Alert asking a guest to log in before downloading.
        /// </summary>
        public const string LOGIN_TO_DOWNLOAD_TITLE = "Please Login";
        public const string LOGIN_TO_DOWNLOAD_MESSAGE = "Please login or create an account to download this content";

        #endregion

        #region Message - NoConnection
        /// <summary>
        /// Connection-mode texts: one offers to go online, one covers having no connection at all,
        /// and the rest name features that need a connection.
        /// </summary>
        public const string SWITCH_TO_ONLINE_MODE_TITLE = "No Internet Available";
        public const string SWITCH_TO_ONLINE_MODE_MESSAGE = "Sorry, this content is only available when Online. Would you like to Go Online, or continue using other features Offline?";
        public const string SWITCH_TO_ONLINE_MODE_MESSAGE_NO_INTERNET = "Please connect to the internet to use our app online.";
        public const string CONNECT_TO_INTERNET_TITLE = "Please connect to the internet";
        public const string CONNECT_TO_INTERNET_MESSAGE = "You need to be connected to the internet to use this feature.";
        public const string SWITCH_TO_OFFLINE_MODE_MESSAGE = "It looks like your internet connection is running slow. Please check your connection, or switch to Offline Mode.";
        public const string AVAILABLE_ONLINE_TITLE = "Please Switch to Online Mode";
        public const string AVAILABLE_ONLINE_MESSAGE = "This feature is only available when the app is running on Online Mode";
        #endregion

        #region Message - EntitlementValidator
        /// <summary>
        /// Entitlement alerts. The limit of 5 in DEVICE_LIMIT_MSG matches
        /// SETTINGS_DEVICE_RESET_MSG.
        /// </summary>
        public const string STREAMING_LIMIT_TITLE = "Streaming Limit Reached";
        public const string STREAMING_LIMIT_MSG = "You are presently playing this title on too many devices. Please stop your play on another device to continue.";
        public const string DEVICE_LIMIT_TITLE = "Device Limit Reached";
        public const string DEVICE_LIMIT_MSG = "You may only use 5 devices on your account at a time. You may reset this at the Settings page.";
        public const string NOT_OWNED_MSG = "This title isn't currently in your library. Are you sure you want to play it?";
        public const string ENTITLEMENT_NOT_OWNED_NORMAL_TITLE = "We've sent you an email";
        public const string ENTITLEMENT_NOT_OWNED_VOUCHER_ONLY_TITLE = "Restricted Content";
        #endregion

        #region No Internet - Talvevo

        /// <summary>
        /// Texts for connection failures and retries.
        /// </summary>
        public const string TITLE_INTERNET = "Connection Error";
        public const string MESSAGE_INTERNET = "Unable to connect to our server. Please check your connection.";
        public const string CHECK_INTERNET_TITLE = "Sorry";
        public const string INTERNET_SLOW_MESSAGE = "Something went wrong, Please try again.";
        public const string MAKE_SELECTION_AGAIN_MESSAGE = "Please try making your selection again. If this problem continues, please check your internet connection.";

        #endregion

        #region StorageAccount
        /// <summary>
        /// Account store name, kept as a string.
        /// </summary>
        public const string NORSANIA_ACCOUNT_STORE = "Norsania";
        #endregion

        #region Redeem voucher
        /// <summary>
        /// Prompt, success and error titles for voucher redemption.
        /// </summary>
        public const string REDEEM_VOUCHER_TITLE = "Redeem voucher";
        public const string REDEEM_VOUCHER_MESSAGE = "Please enter your voucher code";
        public const string REDEEM_VOUCHER_SUCCESS_TITLE = "Redeem Successful";
		public const string REDEEM_VOUCHER_ERROR_TITLE = "Sorry, there's a problem with your code";
		#endregion

		/// <summary>
		/// Welcome blocks numbered 1 to 3, followed by picker and form labels for the pickup
		/// ordering screens.
		/// </summary>
		public const string TALVEVO_WELCOME_BLOCK_1 = "Place a pick up order with your closest Talvevo Norrato store.";
		public const string TALVEVO_WELCOME_BLOCK_2 = "This is a great tool to create a shopping list and have us pack it for you, ready for pickup.";
		public const string TALVEVO_WELCOME_BLOCK_3 = "To get started, create an account with your Dulux Account number, then select the products you'd like us to pack for you. Your usual trade pricing matrix applies to these orders, and with the exception of mixed paint, your order can be changed in store.";
		public const string TALVEVO_EMPTY_ORDER = "You haven't added anything to your order yet.\r\n\r\n You can tap the + icon to add a product.";
		/// <summary>
		/// Region id stored as a string, not an int.
		/// </summary>
		public const string TALVEVO_PA_REGION_ID = "1";
		public const string TALVEVO_STORE_SELECT_TITLE = "Select a Store";
		public const string TALVEVO_REGION_SELECT_TITLE = "Select a Region";
		/// <summary>
		/// Label pair chosen by whether a store is the favourite pickup store.
		/// </summary>
		public const string TALVEVO_STORE_IS_FAVOURITED = "FAVOURITE PICKUP STORE";
		public const string TALVEVO_STORE_IS_NOT_FAVOURITED = "SET AS PICKUP STORE";
		public const string TALVEVO_SELECT_REGION_PLACEHOLDER_MESSAGE = "Please select your region";
		public const string TALVEVO_SELECT_STORE_PLACEHOLDER_MESSAGE = "Please select a store";
		public const string TALVEVO_SELECT_STORE_PLACEHOLDER_EMPTY_MESSAGE = "Sorry, there are presently no stores in this region.";
		public const string TALVEVO_FREE_FORM_HEADER = "Can't find what you're looking for?";
		public const string TALVEVO_FREE_FORM_SUBHEADER = "Please describe what you'd like to purchase and we'll do our best to find it for you and add it to your order.";
	}
}
