/*
 * Groups the fixed vocabularies that describe analytics events. Categories and actions form an
 * event's first two fields, and screen names identify views. The two label enums supply named
 * labels. GaEventFactory stores Category and Action values directly, but calls ToString on
 * HamburgerItemLabel and NotificationLinkLabel values, so those member names become label text.
 */
using System;
namespace Utilities
{
    /// <summary>
    /// Holds only nested enums and an empty public constructor, with no instance state.
    /// </summary>
    public class GaConst
    {
        public GaConst(){
        }
        /// <summary>
        /// Members take implicit values from 0 in declaration order. Inserting or reordering
        /// members shifts the number of every later member, while appending at the end keeps
        /// existing values.
        /// </summary>
        public enum Category{
            Tabs,
            Hamburger,
            Movie,
            Season,
            Episode,
            Series,
            Watchlist,
            Carousel,
            Pdf,
            Blog,
            Search,
            Library,
            Services,
            Events,
            EventDetail,
            Locator,
            Notifications,
            Coupons,
            ServiceDetail,
            CommunityHome,
            Giving
        }

        /// <summary>
        /// Which action goes with which category is decided by GaEventFactory; the enum itself
        /// imposes no pairing.
        /// </summary>
        public enum Action{
            ButtonPress,
            KeywordSearch,
            GetDirections,
            AddToCalendar,
            GoToMovie,
            GoToSeason,
            GoToEpisode,
            GoToSeries,
            RemoveFromWatchlist,
            PlayVideo,
            PlayAudio,
            PlayTrailer,
            PlayEpisode,
            PlayExtra,
            AddToWatchlist,
            OpenPdf,
            GoToDetailPage,
            DialPhone,
            LinkToBrowser,
            NotificationLink,
            CouponLink,
            CancelRecurringTransaction,
            ContinueWithCard,
            DevicePay
        }

        /// <summary>
        /// None is the first member, so it is the default value (0) of an unassigned ScreenName.
        /// </summary>
        public enum ScreenName{
            None,
            Splash,
            OrganisationSelect,
            CommunityHome,
            Services,
            Events,
            EventInfo,
            Media,
            More,
            Carousels,
            Search,
            GenreCarousels,
            MovieInfo,
            SeasonInfo,
            EpisodeInfo,
            Series,
            Watchlist,
            Library,
            LocatorSearch,
            LocatorDetail,
            Notifications,
            CouponsList,
            CouponInfo,
            NorsaniaLogin,
            NorsaniaDirectorySearch,
            NorsaniaRoster,
            PersonInfo,
            NorsaniaNoteList,
            NorsaniaNoteEdit,
            NorsaniaHousehold,
            NorsaniaWorkFlow,
            ProfileSettings,
            Settings,
            ViewingHistory,
            ChannelSelect,
            Player,
            Pdf,
            Giving,
            LiveStream,
            TransactionHistory,
            RecurringGiving,
            RecurringGivingDetail,
            Blog,
            Social,
            Bible,
            WebPage,
            TileTwoByThree,
            SearchHome,
            ProductSelect,
            OrderList,
            ProductWelcome,
            RegionLocator,
            AccountInfo,
            ProductSearch,
            SubscriptionCoupons,
            GARVANEXPdf,
            NoteList,
            EditNote,
            BibleContent,
            CustomRegister,
            CustomPasswordReset,
            NorsaniaFormOne,
            NorsaniaFormTwo,
            NorsaniaFormEmbed
        }

        /// <summary>
        /// Used as label text via ToString, so renaming a member changes the label string the
        /// factory produces.
        /// </summary>
        public enum HamburgerItemLabel{
            ChangeChannel,
            FamilyProfiles,
            SwitchProfile,
            Notifications,
            Settings,
            LogIn,
            LogOut,
            Register
        }

        /// <summary>
        /// Renaming a member changes the label text that getNotificationLinkEvent emits.
        /// </summary>
        public enum NotificationLinkLabel {
            Movie,
            Season,
            Episode,
            Series,
            Pdf,
            Event,
            Coupon
        }
    }

}
