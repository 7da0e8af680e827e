/*
 * Declares shared enums and the contracts for subscription, theme, season, push-notification and
 * account storage. Most methods return an IObservable, so nothing runs until a caller subscribes,
 * and operations with no result emit System.Reactive.Unit. NorsaniaAccountStoreInterface is the
 * exception: it works synchronously with Xamarin.Auth accounts. Several members appear in both a
 * repository and a data store with the same signature, so a repository can pass those calls
 * straight to its store.
 */
using System.Collections.Generic;
using System;

namespace Utilities
{
    /// <summary>
    /// Members without explicit values are numbered from 0 in declaration order, so reordering or
    /// inserting members changes their numeric values.
    /// </summary>
    public enum VideoAssetType
    {
        Movie,
        Episode,
        MiniMedia,
        Extra,
        Trailer
    }

    public enum PackageType
    {
        EzyStream,
        GARVANEX
    }

    public enum LibraryItemType
    {
        Movie,
        Season,
        Series,
        Episode
    }

    public enum LibraryEntitlementType
    {
        Movie,
        Season,
        Media
    }

    public enum ProductType
    {
        VOD,
        Product,
        GARVANEX
    }

    public enum LocatorDetailPageType
    {
        Normal,
        Contact,
        Region
    }

    public enum NorsaniaAuthState
    {
        None,
        Success,
        Error
    }

    public enum NoteType
    {
        Published,
        MyNote
    }

    /// <summary>
    /// The values are explicit, from 4001 to 4005, with Unknown as -1. Casting any other int to
    /// ThemeType does not become Unknown, because C# enum casts do no range check.
    /// </summary>
    public enum ThemeType
    {
        TileTwoByThree = 4001,
        SearchHome = 4002,
        CouponCategory = 4003,
        GalraRoCategory = 4004,
        Articles = 4005,
        Unknown = -1
    }

    public interface ISubscriptionRepository
    {
        IObservable<ChannelSubscription> getChannelSubscriptionData(string channelId);
        IObservable<SystemFunction> getSystemFunctions(string channelId);
        IObservable<SystemConfig> getSystemConfig(string channelId);
        IObservable<CustomisedMessage> getCustomisedMessage(string channelId);
        IObservable<List<ButtonPosition>> getMainButtonPositions(string channelId);
        IObservable<List<ButtonPosition>> getAccountButtonPositions(string channelId);
    }

    public interface IThemeRepository
    {
        /// <summary>
        /// The theme is built from both the channel and the caller's list of system function items.
        /// </summary>
        IObservable<ThemeModel> getTheme(string channelId, List<SystemFunctionItem> functionItems);
    }

    public interface ISeasonRepository
    {
        /// <summary>
        /// profileId defaults to null when omitted. The id is a string here, while
        /// ISeasonDataStore.getSeason takes an int.
        /// </summary>
        IObservable<Season> getSeasonData(string id, string channelId, string profileId = null);
        IObservable<String> getSingleSeriesId(string channelId);
        IObservable<System.Reactive.Unit> saveSeason(Season season, string channelId, string thumbPath, string bannerPath);
    }

    public interface IPushNotificationRepository
    {
        IObservable<List<Topic>> getNotificationTopics(string channelId);
        /// <summary>
        /// The topic and registration methods are keyed by the Firebase token, while the read-state
        /// methods are keyed by channelId.
        /// </summary>
        IObservable<List<UnsubscribedTopic>> getUnsubscribedNotificationTopics(string firebaseToken);
            IObservable<System.Reactive.Unit> unsubscribeFromTopic (string firebaseToken, string[] topicIds);
        IObservable<System.Reactive.Unit> sendRegistrationTokenToServer(string firebaseToken, string channelPartnerId, ProductType productType, string id);
        IObservable<List<PushNotification>> getRecentNotifications(string firebaseToken, string channelId);
        IObservable<System.Reactive.Unit> flagNotificationAsRead(int notificationId);
        IObservable<System.Reactive.Unit> updateAllNotificationsAsRead(string channelId);
        IObservable<System.Reactive.Unit> saveRecentNotifications(List<PushNotification> notifications, string channelId);
        /// <summary>
        /// This is named getUnreadNotificationsCount, unlike getUnreadNotificationCount in
        /// IPushNotificationDataStore.
        /// </summary>
        IObservable<int> getUnreadNotificationsCount(string channelId);
    }

    public interface ISeasonDataStore
    {
        IObservable<Season> getSeason(int id,string channelId);
        /// <summary>
        /// deleteSeason takes the same thumbnail and banner paths as saveSeason.
        /// </summary>
        IObservable<System.Reactive.Unit> deleteSeason(Season season, string channelId, string thumbPath, string bannerPath);
        IObservable<System.Reactive.Unit> saveSeason(Season season, string channelId, string thumbPath, string bannerPath);
        IObservable<System.Reactive.Unit> DeleteAllSeasons();
    }

    public interface NorsaniaAccountStoreInterface
    {
        /// <summary>
        /// GetAccount returns a single account, while getAccounts returns a sequence. deleteAccount
        /// takes no argument.
        /// </summary>
        void saveAccount(Xamarin.Auth.Account acc);
        System.Collections.Generic.IEnumerable<Xamarin.Auth.Account> getAccounts();
        Xamarin.Auth.Account GetAccount();
        void deleteAccount();
    }

    public interface IPushNotificationDataStore
    {
        /// <summary>
        /// Unlike the repository version, this takes only channelId and no Firebase token.
        /// </summary>
        IObservable<List<PushNotification>> getRecentNotifications(string channelId);
        IObservable<List<int>> getReadNotificationIds(string channelId);
        IObservable<int> getUnreadNotificationCount(string channelId);
        IObservable<System.Reactive.Unit> flagNotificationAsRead(int notificationId);
        IObservable<System.Reactive.Unit> updateAllNotificationsAsRead(string channelId);
        IObservable<System.Reactive.Unit> saveRecentNotifications(List<PushNotification> notifications, string channelId);
    }
}
