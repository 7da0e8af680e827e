/*
 * Reads and writes cached push notifications in the local SQLite table, usually filtered to one
 * channel. Every method returns a cold observable that does its work on subscription. Each
 * subscription opens a fresh connection, sets a busy timeout, creates the table if it is absent,
 * runs its query synchronously and disposes the connection on leaving the using block. Read
 * methods emit one value and then complete. The two flag-updating writes emit Unit before
 * completing, while saveRecentNotifications only completes.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Collections.Generic;
using SQLite;
using System.Linq;

namespace Utilities
{
    public class PushNotificationDataStore : IPushNotificationDataStore
    {
        public IObservable<List<PushNotification>> getRecentNotifications(string channelId)
        {
            return Observable.Create<List<PushNotification>>(observer =>
                {
                    using(var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        // This method alone uses Constants.TWO_SECONDS as its busy timeout; the
                        // others use DATABASE_BUSY_TIMEOUT. The timeout is how long SQLite waits
                        // on a locked database before failing.
                        connection.BusyTimeout = Constants.TWO_SECONDS;
                        // CreateTable runs before every query, so a first read on a fresh database
                        // finds an empty table instead of failing; sqlite-net keeps an existing
                        // table.
                        connection.CreateTable<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> notifications = connection.Table<PushNotificationLocal>();

                        // sqlite-net translates this filter to SQL. The query executes at ToList,
                        // and the rows are mapped in storage order without sorting; the repository
                        // sorts them.
                        TableQuery<PushNotificationLocal> channelNotifications = notifications.Where(n => n.channelId == channelId);

                        observer.OnNext(PushNotificationMapper.daotoPresenter(channelNotifications.ToList()));
                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                });
        }

        /// <summary>
        /// Counts every cached notification of the channel, whether read or unread.
        /// getUnreadNotificationCount is the method that filters on hasBeenRead.
        /// </summary>
        public IObservable<int> getUnreadNotificationsCount(string channelId)
        {
            return Observable.Create<int>(observer =>
                {
                    using(var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> notifications = connection.Table<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> channelNotifications = notifications.Where(n => n.channelId == channelId);

                        observer.OnNext(channelNotifications.Count());
                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                });
        }

        public IObservable<List<int>> getReadNotificationIds(string channelId)
        {
            return Observable.Create<List<int>>(observer =>
                {
                    using(var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> notifications = connection.Table<PushNotificationLocal>();

                        // The first ToList runs the SQL query, so the id projection happens in
                        // memory. The repository uses these ids to set read flags on freshly
                        // fetched server notifications.
                        var ids = notifications.Where(n => n.channelId == channelId && n.hasBeenRead == true).ToList().Select(n => n.id).ToList();

                        observer.OnNext(ids);
                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                });
        }

        public IObservable<int> getUnreadNotificationCount(string channelId)
        {
            return Observable.Create<int>(observer =>
                {
                    using(var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> notifications = connection.Table<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> unreadNotifications = notifications.Where(n => n.channelId == channelId && !n.hasBeenRead);

                        // Counts the channel's rows whose hasBeenRead is false. For example, three
                        // rows with one marked read gives 2.
                        observer.OnNext(unreadNotifications.Select(n => n.id).Count());
                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                });
        }

        public IObservable<Unit> updateAllNotificationsAsRead(string channelId)
        {
            return Observable.Create<Unit>(observer =>
                {
                    using(var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> notifications = connection.Table<PushNotificationLocal>();

                        // Each matching row is written back by its own Update call, keyed on id. A
                        // channel with no rows still emits Unit.
                        foreach (var n in notifications.Where(n => n.channelId == channelId)) {
                            n.hasBeenRead = true;
                            connection.Update(n);
                        }

                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                });
        }

        public IObservable<Unit> flagNotificationAsRead(int notificationId)
        {
            return Observable.Create<Unit>(observer =>
                {
                    using(var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<PushNotificationLocal>();

                        TableQuery<PushNotificationLocal> notifications = connection.Table<PushNotificationLocal>();


                        // Because id is the primary key, at most one row matches. An unknown id
                        // changes nothing and still emits Unit.
                        foreach (var n in notifications.Where(n => n.id == notificationId))
                        {
                            n.hasBeenRead = true;
                            connection.Update(n);
                        }

                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                });
        }

        /// <summary>
        /// Makes the channel's cached rows match the given list. It emits no value, only
        /// completion, so a caller that waits for OnNext receives nothing.
        /// </summary>
        public IObservable<Unit> saveRecentNotifications(List<PushNotification> notifications, string channelId)
        {
            return Observable.Create<Unit>(observer =>
                {
                    using(var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<PushNotificationLocal>();

                        // Loads only this channel's rows, so the delete pass below leaves the
                        // other channels' rows and their read flags alone.
                        var savedNotifications = connection.Table<PushNotificationLocal>().Where(n => n.channelId == channelId).ToList();

                        foreach(var n in savedNotifications) {
                            // Deletion runs before the upserts, so rows re-inserted below are not
                            // removed by this pass. A row stays when the list holds its id.
                            if (!notifications.Exists(p => p.id == n.id)) {
                                connection.Delete(n);
                            }
                        }

                        foreach(var n in notifications) {
                            var dao = PushNotificationMapper.presenterToDao(n);
                            // The caller model has no channelId and presenterToDao leaves it null,
                            // so the channel is stamped on each row here.
                            dao.channelId = channelId;

                            // Replacing a row by primary key stores whatever hasBeenRead the list
                            // carries, so earlier read flags survive only if the caller merged
                            // them in first.
                            connection.InsertOrReplace(dao);                    
                        }

                        observer.OnCompleted();
                        return Disposable.Empty;
                    }
                });
        }
    }
}
