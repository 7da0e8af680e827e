/*
 * Stores, reads, searches and deletes downloaded movies as MovieLocal rows in the local SQLite
 * database, each method wrapped in an observable that does its work when run. Every method opens
 * its own connection, disposed by using, and sets the busy timeout. Each method except
 * DeleteAllMovies calls CreateTable first, so the table exists again after DeleteAllMovies drops
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public class MovieDataStore : IMovieDataStore
    {
        public IObservable<Unit> saveMovie(Movie movie, string channelId, string thumbPath, string bannerPath)
        {
            // Any exception from mapping or the insert is posted to ErrorBus and not rethrown.
            return ObservableUtil.CreateUnit(() =>
            {
                try
                {
                    using (var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<MovieLocal>();
                        var local = MovieMapper.MovieToLocal(movie, channelId, thumbPath, bannerPath);
                        // InsertOrReplace overwrites an existing row with the same primary key, so
                        // saving the same movie twice leaves one row.
                        connection.InsertOrReplace(local);
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
            });
        }

        public IObservable<Unit> DeleteMovie(Movie movie, string channelId, string thumbPath, string bannerPath)
        {
            return ObservableUtil.CreateUnit(() =>
            {
                try
                {
                    using (var connection = UtilitiesClass.getDatabaseConnection())
                    {
                        connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        connection.CreateTable<MovieLocal>();
                        var local = MovieMapper.MovieToLocal(movie, channelId, thumbPath, bannerPath);
                        // sqlite-net deletes by the mapped object's primary key, so the row
                        // removed is the one whose key matches what the mapper builds.
                        connection.Delete(local);
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
            });
        }

        public IObservable<Unit> DeleteAllMovies()
        {
            return ObservableUtil.CreateUnit(() =>
            {
                // Unlike save and delete there is no catch here; the whole table is dropped rather
                // than emptied.
                using (var connection = UtilitiesClass.getDatabaseConnection())
                {
                    connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    connection.DropTable<MovieLocal>();
                }
            });
        }
        
        public IObservable<Movie> getMovie(string id, string channelId)
        {
            return ObservableUtil.Create(() =>
            {
                using (var connection = UtilitiesClass.getDatabaseConnection())
                {
                    connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    connection.CreateTable<MovieLocal>();
                    // The key is built from both id and channelId through
                    // OfflineHelper.GetPrimaryKey, so the lookup is per channel; no match yields
                    // null.
                    var key = OfflineHelper.GetPrimaryKey(id, channelId);
                    var results = connection.Table<MovieLocal>().Where(m => m.primaryKey == key);
                    if (results.Count() > 0)
                    {
                        return MovieMapper.LocalToMovie(results.First());
                    }

                    return null;
                }
            });
        }

        public IObservable<List<SearchItem>> SearchMovie(string keyword, List<string> channelIdList)
        {
            return ObservableUtil.Create(() =>
            {
                using (var connection = UtilitiesClass.getDatabaseConnection())
                {
                    connection.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    connection.CreateTable<MovieLocal>();
                    // Case-insensitive substring match limited to the given channels; e.g. keyword
                    // "star" matches a stored name "Lone Star".
                    var results = connection.Table<MovieLocal>().Where(movie => movie.name.ToLower().Contains(keyword.ToLower())
                    && channelIdList.Contains(movie.channelId));
                    var searchItemList = new List<SearchItem>();
                    if (results.Count() > 0)
                    {
                        foreach (var item in results)
                        {
                            SearchItem searchItem = MovieMapper.LocalToSearchItem(item);
                            searchItemList.Add(searchItem);
                        }
                        return searchItemList;
                    }

                    // No match returns null rather than an empty list, so callers must check for
                    // null.
                    return null;
                }
            });
        }
    }
}
