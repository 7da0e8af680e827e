/*
 * Builds AnalyticsEvent records for user interactions, with one static method per interaction.
 * Each method returns a new instance with category, action and label set and value left
 * unassigned. Most methods fix both category and action, taking only the label, a title or name
 * passed through unchanged, null included. The link and event-detail methods instead take the
 * category from the caller and first check it against an allowed set, throwing
 * NotSupportedException for any other category, so callers must pass one of the listed categories.
 * Nothing is cached or shared between calls.
 */
using System;

namespace Utilities
{
    public static class GaEventFactory
    {
        /// <summary>
        /// Labels with the enum member name via ToString, so HamburgerItemLabel.LogIn yields the
        /// label "LogIn".
        /// </summary>
        public static AnalyticsEvent getHamburgerItemClickEvent(GaConst.HamburgerItemLabel item)
        {
            // A new instance is built on every call, so a caller may change the returned event
            // without affecting any other.
            return new AnalyticsEvent
            {
                category = GaConst.Category.Hamburger,
                action = GaConst.Action.ButtonPress,
                label = item.ToString()
            };
        }
        
        /// <summary>
        /// Same category and action as getHamburgerItemClickEvent; only the label source differs,
        /// coming from the ButtonType value's ToString.
        /// </summary>
        public static AnalyticsEvent getIosHamburgerItemClickEvent(ButtonType item)
        {
            return new AnalyticsEvent
            {
                category = GaConst.Category.Hamburger,
                action = GaConst.Action.ButtonPress,
                label = item.ToString()
            };
        }

        /// <summary>
        /// Uses the Tabs category with the ButtonType's ToString as label. The same ButtonType
        /// value gives the same label as getIosHamburgerItemClickEvent, so only the category tells
        /// the two apart.
        /// </summary>
        public static AnalyticsEvent getBottomTabsClickEvent(ButtonType type)
        {
            return new AnalyticsEvent
            {
                category = GaConst.Category.Tabs,
                action = GaConst.Action.ButtonPress,
                label = type.ToString()
            };
        }
        #region CarouselActionEvents
        /// <summary>
        /// The movie events for watchlist add, feature play, trailer and extra share the Movie
        /// category and differ only in action.
        /// </summary>
        public static AnalyticsEvent getAddMovieToWatchlistEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Movie,
                action = GaConst.Action.AddToWatchlist,
                label = title
            };
        }

        public static AnalyticsEvent getPlayMovieFeatureEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Movie,
                action = GaConst.Action.PlayVideo,
                label = title
            };
        }

        public static AnalyticsEvent getPlayMovieTrailerEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Movie,
                action = GaConst.Action.PlayTrailer,
                label = title
            };
        }

        public static AnalyticsEvent getPlayMovieExtraEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Movie,
                action = GaConst.Action.PlayExtra,
                label = title
            };
        }

        /// <summary>
        /// Season events mirror the movie ones but add PlayEpisode, for an episode started from the
        /// season list, instead of a PlayVideo feature event.
        /// </summary>
        public static AnalyticsEvent getAddSeasonToWatchlistEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Season,
                action = GaConst.Action.AddToWatchlist,
                label = title
            };
        }

        public static AnalyticsEvent getPlaySeasonTrailerEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Season,
                action = GaConst.Action.PlayTrailer,
                label = title
            };
        }

        public static AnalyticsEvent getPlaySeasonExtraEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Season,
                action = GaConst.Action.PlayExtra,
                label = title
            };
        }

        public static AnalyticsEvent getPlayEpisodeFromSeasonListEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Season,
                action = GaConst.Action.PlayEpisode,
                label = title
            };
        }

        /// <summary>
        /// The Episode category has only two events: watchlist add and feature play.
        /// </summary>
        public static AnalyticsEvent getAddEpisodeToWatchlistEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Episode,
                action = GaConst.Action.AddToWatchlist,
                label = title
            };

        }

        /// <summary>
        /// Uses PlayVideo under Episode, distinct from the Season-category PlayEpisode event.
        /// </summary>
        public static AnalyticsEvent getPlayEpisodeFeatureEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Episode,
                action = GaConst.Action.PlayVideo,
                label = title
            };
        }

        /// <summary>
        /// Series list events are split by media kind: video, audio and PDF each map to their own
        /// action under Series.
        /// </summary>
        public static AnalyticsEvent getAddSeriesToWatchlistEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Series,
                action = GaConst.Action.AddToWatchlist,
                label = title
            };
        }

        public static AnalyticsEvent getPlayVideoFromSeriesListEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Series,
                action = GaConst.Action.PlayVideo,
                label = title
            };
        }

        public static AnalyticsEvent getPlayAudioFromSeriesListEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Series,
                action = GaConst.Action.PlayAudio,
                label = title
            };
        }

        public static AnalyticsEvent getClickPdfFromSeriesListEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Series,
                action = GaConst.Action.OpenPdf,
                label = title
            };
        }

        /// <summary>
        /// Removal uses the Watchlist category whatever the content type, so only the title label
        /// tells what was removed.
        /// </summary>
        public static AnalyticsEvent getRemoveFromWatchlistEvent(string title) {
            return new AnalyticsEvent {
                category = GaConst.Category.Watchlist,
                action = GaConst.Action.RemoveFromWatchlist,
                label = title
            };
        }

        #endregion

        #region Search
        /// <summary>
        /// The raw query string becomes the label unchanged; no trimming or length limit is applied
        /// here.
        /// </summary>
        public static AnalyticsEvent getSearchQueryEvent(string query){
            return new AnalyticsEvent {
                category = GaConst.Category.Search,
                action = GaConst.Action.KeywordSearch,
                label = query
            };
        }
        #endregion

        #region LibraryActionEvents

        /// <summary>
        /// Validation runs before construction, so an unsupported category throws and no event is
        /// built. For example, Category.Movie throws, while Category.Search yields a GoToMovie
        /// event labelled with the title.
        /// </summary>
        public static AnalyticsEvent getLinkMovieEvent(GaConst.Category ec, string title){
            checkIfLinkCategoryIsValid(ec);
            return new AnalyticsEvent{
                category = ec,
                action = GaConst.Action.GoToMovie,
                label = title
            };
        }

        /// <summary>
        /// The four link methods share the same category check and differ only in action.
        /// </summary>
        public static AnalyticsEvent getLinkSeasonEvent(GaConst.Category ec, string title){
            checkIfLinkCategoryIsValid(ec);
            return new AnalyticsEvent{
                category = ec,
                action = GaConst.Action.GoToSeason,
                label = title
            };
        }

        public static AnalyticsEvent getLinkEpisodeEvent(GaConst.Category ec, string title){
            checkIfLinkCategoryIsValid(ec);
            return new AnalyticsEvent{
                category = ec,
                action = GaConst.Action.GoToEpisode,
                label = title
            };
        }

        public static AnalyticsEvent getLinkSeriesEvent(GaConst.Category ec, string title){
            checkIfLinkCategoryIsValid(ec);
            return new AnalyticsEvent{
                category = ec,
                action = GaConst.Action.GoToSeries,
                label = title
            };
        }

        /// <summary>
        /// Accepts exactly Library, Watchlist, Carousel and Search. Every other Category, such as
        /// Movie or Series, throws NotSupportedException.
        /// </summary>
        private static void checkIfLinkCategoryIsValid(GaConst.Category ec){
            if (ec != GaConst.Category.Library &&
                ec != GaConst.Category.Watchlist &&
                ec != GaConst.Category.Carousel &&
                ec != GaConst.Category.Search) {
                
                // The category text comes from ToString, so the message shows the member name, for
                // example "Movie".
                throw new NotSupportedException("The category [" + ec.ToString() +
                 "] is not supported for this method" +
                 "Supported categories: Library/Watchlist/Carousel/Search");
            }
        }

        #endregion
        
        #region LocatorActionEvents

        /// <summary>
        /// Locator events are labelled with the result's name. The four methods differ only by
        /// action: detail page, directions, website or phone.
        /// </summary>
        public static AnalyticsEvent getLocatorLinkEvent(string resultName) {
            return new AnalyticsEvent {
                category = GaConst.Category.Locator,
                action = GaConst.Action.GoToDetailPage,
                label = resultName
            };
        }

        /// <summary>
        /// Shares the GetDirections action with getEventDetailDirectionsEvent; the Locator category
        /// separates locator results from event details.
        /// </summary>
        public static AnalyticsEvent getLocatorDirectionsEvent(string resultName) {
            return new AnalyticsEvent {
                category = GaConst.Category.Locator,
                action = GaConst.Action.GetDirections,
                label = resultName
            };
        }

        public static AnalyticsEvent getLocatorWebsiteLinkEvent(string resultName) {
            return new AnalyticsEvent {
                category = GaConst.Category.Locator,
                action = GaConst.Action.LinkToBrowser,
                label = resultName
            };
        }

        public static AnalyticsEvent getLocatorPhoneLinkEvent(string resultName) {
            return new AnalyticsEvent {
                category = GaConst.Category.Locator,
                action = GaConst.Action.DialPhone,
                label = resultName
            };
        }
        #endregion
        
        #region CommunityActionEvents
        /// <summary>
        /// Allows Events, Services and CommunityHome; any other category throws before an event is
        /// built.
        /// </summary>
        public static AnalyticsEvent getEventsLinkEvent(GaConst.Category ec, string eventName){
            if (ec != GaConst.Category.Events &&
                ec != GaConst.Category.Services &&
                ec != GaConst.Category.CommunityHome){
                
                throw new NotSupportedException("The category [" + ec.ToString() +
                 "] is not supported for this method" + 
                 "Supported categories: Events, Services");
            }
            // The caller's category is stored unchanged, so Events, Services and CommunityHome
            // events differ only in category.
            return new AnalyticsEvent{
                category = ec,
                action = GaConst.Action.GoToDetailPage,
                label = eventName
            };
        }
        #endregion
        
        #region EventDetailActionEvents
        
        /// <summary>
        /// The switch admits only EventDetail and ServiceDetail, and the default branch throws.
        /// Passing Events here therefore fails, even though getEventsLinkEvent accepts it.
        /// </summary>
        public static AnalyticsEvent getEventDetailCalendarEvent(GaConst.Category ec, string eventName){
            switch(ec){
                case GaConst.Category.EventDetail:
                case GaConst.Category.ServiceDetail:
                    return new AnalyticsEvent {
                        category = ec,
                        action =GaConst.Action.AddToCalendar,
                        label = eventName
                    };
                default:
                    throw new NotSupportedException("The category [" + ec.ToString() +
                        "] is not supported for methodSupported categories:" + 
                        " EventDetail, ServiceDetail");
            }
        }

        /// <summary>
        /// Same category rule as getEventDetailCalendarEvent, with GetDirections as the action.
        /// </summary>
        public static AnalyticsEvent getEventDetailDirectionsEvent(GaConst.Category ec, string eventName){
            switch(ec){
                case GaConst.Category.EventDetail:
                case GaConst.Category.ServiceDetail:
                    return new AnalyticsEvent {
                        category = ec,
                        action = GaConst.Action.GetDirections,
                        label = eventName
                    };
                default:
                    throw new NotSupportedException("The category [" + ec.ToString() +
                    "] is not supported for this methodSupported categories: EventDetail, ServiceDetail");
            }
        }

        #endregion

        #region Notification
        /// <summary>
        /// The label is the NotificationLinkLabel member name; for example, Coupon yields "Coupon".
        /// </summary>
        public static AnalyticsEvent getNotificationLinkEvent(GaConst.NotificationLinkLabel label) {
            return new AnalyticsEvent {
                category = GaConst.Category.Notifications,
                action = GaConst.Action.NotificationLink,
                label = label.ToString()
            };
        }
        #endregion

        #region Coupons
        /// <summary>
        /// Coupon events are labelled with the coupon organisation name. Link, website and phone
        /// differ only in action, and the website and phone actions are shared with the locator
        /// events.
        /// </summary>
        public static AnalyticsEvent getCouponsLinkEvent(string couponOrgName) {
            return new AnalyticsEvent {
                category = GaConst.Category.Coupons,
                action = GaConst.Action.CouponLink,
                label = couponOrgName
            };
        }

        public static AnalyticsEvent getCouponsWebsiteLinkEvent(string couponOrgName) {
            return new AnalyticsEvent {
                category = GaConst.Category.Coupons,
                action = GaConst.Action.LinkToBrowser,
                label = couponOrgName
            };
        }

        public static AnalyticsEvent getCouponsPhoneLinkEvent(string couponOrgName) {
            return new AnalyticsEvent {
                category = GaConst.Category.Coupons,
                action = GaConst.Action.DialPhone,
                label = couponOrgName
            };
        }
        #endregion
        #region Giving
        /// <summary>
        /// Giving events are all labelled with the appeal name. They differ only by action:
        /// cancelling a recurring transaction, continuing with a card, or paying with the device.
        /// </summary>
        public static AnalyticsEvent getCancelRecurringTransactionEvent(string appealName)
        {
            return new AnalyticsEvent
            {
                category = GaConst.Category.Giving,
                action = GaConst.Action.CancelRecurringTransaction,
                label = appealName
            };
        }

        public static AnalyticsEvent getContinueWithCardEvent(string appealName)
        {
            return new AnalyticsEvent
            {
                category = GaConst.Category.Giving,
                action = GaConst.Action.ContinueWithCard,
                label = appealName
            };
        }

        public static AnalyticsEvent getPayWithDeviceEvent(string appealName)
        {
            return new AnalyticsEvent
            {
                category = GaConst.Category.Giving,
                action = GaConst.Action.DevicePay,
                label = appealName
            };
        }
        #endregion
    }

    /// <summary>
    /// Mutable event record in which category and action are enums and label and value are strings.
    /// No factory method sets value, so it stays null unless a caller assigns it.
    /// </summary>
    public class AnalyticsEvent{
        public GaConst.Category category;
        public GaConst.Action action;
        public string label;
        public string value;
    }
}
