/*
 * Shared enums and constant classes: build flavour, partner ids and names, tile button kinds,
 * carousel, file path, entitlement, error handling, note creation, layout component and
 * dynamic-field kinds, download check results, size numbers, and note API paths and codes. Enums
 * with explicit numbers keep those numbers when members are added or reordered. Enums without them
 * number members by position from zero, so inserting a member in the middle shifts every later
 * value.
 */
using Newtonsoft.Json;

namespace Utilities
{
    /// <summary>
    /// The followings are constant variables 
    /// </summary>
    /// 
    public enum BuildType
    {
        EzyChurch,
        EzyConnect,
        EzyRewards,
        ChannelPartner,
        MasterChannelPartner,
        MasterChannelPartnerHomepage,
        GARVANEX
    }
}

namespace DecoupledUtilities
{
    /// <summary>
    /// The ids are strings, so they compare as text; ChannelPartnerName has a constant with the
    /// same identifier for each id here.
    /// </summary>
    public static class ChannelPartnerId
    {
        public const string MIRILIX = "1486";

        public const string RESONATE = "241931";
    }

    public static class ChannelPartnerName
    {
        public const string MIRILIX = "MiriLix";

        public const string RESONATE = "Resonate";
    }
}

namespace Utilities
{
    //Community Home Page tile
    public enum ButtonType
    {
        /// <summary>
        /// No member has an explicit value, so each number is the member's position; adding a
        /// member anywhere but the end renumbers everything after it.
        /// </summary>
        CommunityHome, Events, Media, Resources, Resources2, Resources3, More,

        //App Home Page tile
        AppHome, AppHomeSeries, AppHomeVouchers, Search, Genre, Watchlist, Library,

        Services, Giving,

        // Social Pages
        Resonate, Social, FacebookPage, Bible, MiriLix,

        //Live steam Button
        Livestream,

        // External Link
        External, External2, External3,

        //PDF viewer
        Pdf, Pdf2, Pdf3,

        //Blog viewer

        Blog, Blog2, Blog3, Blog4,

        //Web
        Web3, Web4, Web5, Web6, Web7, Web8, Web9, Web10, Web11, Web12, Web13, Web14, Web15, Web16,

        //norsania
        Locator, NorsaniaPeopleSearch, NorsaniaRoster,

        //More page
        Notifications, Coupons, Settings, FamilyProfiles, ContactUs, Login, Logout, Register,
        SwitchProfile, SwitchChannel, Redeem,TileTwoByThree, ShoppingList, RecurringGiving, TransactionHistory,SearchHome, OrgSelect,

        //Under More Page
        RegionLocator, AccountInfo, SubscriptionCoupons, Downloads, ReturnToMasterChannel,

        //Community home Page form
        Note, NorsaniaFormOne, NorsaniaFormTwo, NorsaniaFormEmbed,

        //Livestream
        CustomLiveStream,

        Pdf4, Pdf5, Pdf6, audiostream1, audiostream2,

        Articles, ArticleLibrary,corporateMedia,

        Favourites,

        /// <summary>
        /// None is the last member, so it is not the default: default(ButtonType) is CommunityHome,
        /// at 0.
        /// </summary>
        None
    }

    
    /// <summary>
    /// Only 2, 3 and 5 are members; 0, the default, and values such as 4 cast to this type name no
    /// member.
    /// </summary>
    public enum CarouselType
    {
        Homepage = 2,
        Media = 3,
        Custom = 5
    }

    /// <summary>
    /// File is 0, so an unset FilePathType reads as File.
    /// </summary>
    public enum FilePathType
    {
        File = 0,
        Api = 1
    }

    /// <summary>
    /// Starts at 1, so the default 0 names no entitlement.
    /// </summary>
    public enum EntitlementType
    {
        Rent = 1,
        Own = 2,
        Free = 3,
        Moderation = 4,
        Technical = 5
    }

   /// <summary>
   /// Both = 3 is the sum of ToObserver (1) and ToErrorBus (2); NoLicense and Throw follow as plain
   /// values 4 and 5.
   /// </summary>
   public enum ErrorHandleType
    {
        Ignore = 0,
        ToObserver = 1,
        ToErrorBus = 2,
        Both = 3,
        NoLicense = 4,
        Throw = 5
    }

    public enum CreateNoteType
    {
        CreateFromPublish,
        Create,
        Update
    }

    /// <summary>
    /// Center is first, so an unset alignment reads as Center, not None.
    /// </summary>
    public enum ComponentAlignment
    {
        Center,
        Left,
        Right,
        Top,
        Bottom,
        None
    }

    /// <summary>
    /// Image is first, so an unset component type reads as Image, not None.
    /// </summary>
    public enum ComponentType
    {
        Image,
        Bullet,
        Text,
        Button,
        Line,
        Hyperlink,
        None
    }

    // The media type an offline play is recorded under: 1 video, 2 audio.
    public enum OfflinePlayNetworkType
    {
        vl = 1,
        al = 2
    }

    /// <summary>
    /// The five ids run consecutively from 100 to 104, so FirstName is 100 and ConfirmPassword is
    /// 104.
    /// </summary>
    public enum MandatoryDynamicFieldIds
    {
        FirstName = 100,
        LastName = 101,
        Email = 102,
        Password = 103,
        ConfirmPassword = 104
    }
}

namespace Utilities
{
    public enum ContainerOrientation
    {
        Vertical,
        Horizontal
    }

    public enum DynamicRegisterFieldType
    {
        Text,
        Phone,
        Date,
        Gender,
        Dropdown,
        Password,
        Email,
        Country,
        State
    }
    // return status after trying to download
    public enum DownloadValidateResult
    {
        ALREADY_DOWNLOADED, // is downloaded already
        CONTENT_RESTRICTED, // not entitled
        NOT_ENOUGH_SPACE, // no enough space
        AUTHENTICATION_ERROR, // geo block, security
        IN_THE_QUEUE, // is in the queue
        HAS_DRM, //drm issues
        /// <summary>
        /// OK is last, so the default 0 is ALREADY_DOWNLOADED; success has to be set explicitly.
        /// </summary>
        OK
    }
}

namespace DecoupledUtilities
{
    public static class PrimitiveConstants
    {
        public const int DOWNLOAD_PROGRESS_MULTIPLIER = 100;
        public const int STUCK_DOWNLOAD_PROGRESS = 90;

        /// <summary>
        /// 100 * 1024 * 1024 is 104,857,600 bytes; the product is worked out in int, where it fits,
        /// then stored as a double here and as a long below.
        /// </summary>
        public const double ONE_HUNDRED_MEGABYTES = 100*1024*1024;
        public const long DUMMY_VIDEO_SIZE = 100 * 1024 * 1024;
    }

    /// <summary>
    /// The URL constants are paths beginning with "/" and carry no host.
    /// </summary>
    public static class NorsaniaConstants
    {
        // Base URLs
        public const string NORSANIA_AUTHORIZE_URL = "/apiv2/oauth2/authorise";

        public const string NORSANIA_REDIRECT_URL = "/apiv2_auth";

        public const string NORSANIA_ACCESS_TOKEN_URL = "/apiv2/oauth2/token";

        public const string NORSANIA_NOTE_SETTINGS_URL = "/apiv2/notes/settings";

        public const string NOTE_FOR_TYPE_HOUSEHOLD_CODE = "H";
        public const string NOTE_FOR_TYPE_HOUSEHOLD = "Household";
        public const string NOTE_FOR_TYPE_INDIVIDUAL = "Person";

        public const string NOTE_VISIBILITY_TYPE_ME = "me";
        public const string NOTE_VISIBILITY_TYPE_GROUP = "group";
        public const string NOTE_VISIBILITY_TYPE_ANYONE = "anyone";
    }
}
