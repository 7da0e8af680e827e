/*
 * Stores downloaded media episodes and their series in a local SQLite database and reads them back
 * as observables. Most methods open their own connection inside the observable callback, set a
 * busy timeout, create the tables they need if missing, query, emit one value and complete. The
 * connection is disposed when that callback ends. Episode and series rows are found by a composite
 * key built by OfflineHelper.GetPrimaryKey from an item id and a channel id, and episodes point to
 * their series through seasonId. Saving writes the series row before the episode, and deleting an
 * episode also removes its series once no episodes of it remain in that channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DecoupledUtilities;
using Newtonsoft.Json;
using SQLite;

namespace Utilities
{

    public class MiniMediaDataStore : IMiniMediaDataStore
    {

        /// <summary>
        /// Counts episodes whose seasonId matches across all channels, unlike the private overload
        /// below, which also filters by channel. It does not call CreateTable, so a
        /// SQLiteException, such as one for a missing table, is treated as an empty series.
        /// </summary>
        public static IObservable<Boolean> IsSeriesEmpty(String seriesId) =>
                ObservableUtil.Create<bool>(() =>
                {
                    using (SQLiteConnection conn = UtilitiesClass.getDatabaseConnection())
                    {
                        // Makes the connection wait up to this timeout for a locked database
                        // instead of failing at once.
                        conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;

                        var query = conn.Table<MiniMediaEpisodeLocal>()
                                        .Where(e => e.seasonId == seriesId);

                        // The query built above is deferred; the SQL only runs at Count(), which
                        // is why the try block only needs to wrap this line.
                        try
                        {
                            return query.Count() == 0;
                        }
                        catch (SQLiteException)
                        {
                            return true;
                        }
                    }
                });

        ///<summary>
        /// Function Getting the downloaded episodes at the channelId variable from our database
        ///</summary>
        public IObservable<List<MiniMediaEpisode>> getDownloadedEpisodes(String channelId) =>
        Observable.Create<List<MiniMediaEpisode>>(observer =>
        {
            // Reads every episode of the channel and pairs each one with its series row. Episodes
            // with no matching series row are left out, so the emitted list can be shorter than
            // the episode table, or empty.
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                // Creating both tables up front lets a fresh database return an empty list instead
                // of failing on a missing table.
                conn.CreateTable<MiniMediaEpisodeLocal>();
                conn.CreateTable<SeriesLocal>();
                List<MiniMediaEpisode> episodes = new List<MiniMediaEpisode>();

                var query = conn.Table<MiniMediaEpisodeLocal>()
                .Where(e => e.channelId == channelId);
                foreach (MiniMediaEpisodeLocal ep in query)
                {
                    // Runs one series lookup per episode. It matches on the id and channelId
                    // columns rather than the composite key.
                    var querySeries = conn.Table<SeriesLocal>().Where(s => s.id == ep.seasonId && s.channelId == channelId);
                    if (querySeries.Count() > 0)
                    {
                        var series = querySeries.First();
                        MiniMediaEpisode episode = MiniMediaEpisodeMapper.LocalToMiniMediaEpisode(ep, SeriesMapper.LocalToSeries(series));
                        episodes.Add(episode);
                    }
                }
                observer.OnNext(episodes);
                observer.OnCompleted();
            }
            // Return a Decimposable; whatever was created in the Create function should be disposed in the dispose() function
            return Disposable.Empty;
        });

        ///<summary>
        /// Function Getting the series with its downloaded episodes at the seriesId and channelId variables from our database
        ///</summary>
        public IObservable<Series> getSeries(String seriesId, String channelId) =>
        Observable.Create<Series>(observer =>
        {
            // Emits the series with its stored episodes attached, or null when no series row has
            // this key.
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.CreateTable<SeriesLocal>();

                var key = OfflineHelper.GetPrimaryKey(seriesId, channelId);
                var query = conn.Table<SeriesLocal>().Where(s => s.primaryKey == key);
                if (query.Count() > 0)
                {
                    var series = SeriesMapper.LocalToSeries(query.First());
                    List<MiniMediaEpisode> episodes = new List<MiniMediaEpisode>();
                    // Episodes are selected by seasonId and channelId columns, not by key. For
                    // example, seriesId "S" in channel "C" picks every row with seasonId "S" and
                    // channelId "C".
                    var queryEpisodes = conn.Table<MiniMediaEpisodeLocal>()
                        .Where(e => e.seasonId == seriesId && e.channelId == channelId);

                    foreach (MiniMediaEpisodeLocal ep in queryEpisodes)
                    {
                        episodes.Add(MiniMediaEpisodeMapper.LocalToMiniMediaEpisode(ep, series));

                    }
                    // Overwrites whatever episodes list the mapper produced with only the locally
                    // stored episodes.
                    series.episodes = episodes;

                    observer.OnNext(series);
                }
                else
                {
                    observer.OnNext(null);
                }


                observer.OnCompleted();
            }
            // Return a Decimposable; whatever was created in the Create function should be disposed in the dispose() function
            return Disposable.Empty;
        });

        /// <summary>
        /// Emits null when no episode row has this key. Here the mapper is called without a series,
        /// unlike the list queries above.
        /// </summary>
        public IObservable<MiniMediaEpisode> getMiniMediaEpisode(String episodeId, String channelId) =>
        ObservableUtil.Create<MiniMediaEpisode>(() =>
        {
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.CreateTable<MiniMediaEpisodeLocal>();
                var key = OfflineHelper.GetPrimaryKey(episodeId, channelId);
                var query = conn.Table<MiniMediaEpisodeLocal>().Where(s => s.primaryKey == key);
                if (query.Count() > 0)
                {
                    return MiniMediaEpisodeMapper.LocalToMiniMediaEpisode(query.First());
                }
                return null;
            }
        });

        /// <summary>
        /// Finds series that contain episodes whose name or author holds the keyword, ignoring
        /// case, limited to the given channels. It emits null when no episode matches, but it can
        /// emit an empty list when episodes match and none of their series rows exist.
        /// </summary>
        public IObservable<List<SearchItem>> SearchMiniMedia(String keyword, List<String> channelList) =>
        Observable.Create<List<SearchItem>>(observer =>
        {
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.CreateTable<MiniMediaEpisodeLocal>();
                conn.CreateTable<SeriesLocal>();

                // first get episode which matches the search criteria
                var query = conn.Table<MiniMediaEpisodeLocal>()
                .Where(e => (e.name.ToLower().Contains(keyword.ToLower())
                || e.author.ToLower().Contains(keyword.ToLower()))
                && channelList.Contains(e.channelId));

                if (query.Count() > 0)
                {
                    // get Series id of all the episodes to get the
                    // Series list
                    var seriesIdList = new HashSet<String>();
                    // The HashSet collapses duplicates. For example, three matching episodes, two
                    // in series A and one in series B, give the set {A, B}, which yields at most
                    // two search items.
                    foreach (MiniMediaEpisodeLocal ep in query)
                    {
                        seriesIdList.Add(ep.seasonId);
                    }

                    List<SearchItem> searchItems = new List<SearchItem>();
                    foreach (String seriesId in seriesIdList)
                    {
                        // A series id that exists in several listed channels yields only the first
                        // row found.
                        var querySeries = conn.Table<SeriesLocal>().Where(s => s.id == seriesId && channelList.Contains(s.channelId));
                        if (querySeries.Count() > 0)
                        {
                            var series = querySeries.First();
                            var searchItem = MiniMediaEpisodeMapper.LocalToSearchItem(series);
                            searchItems.Add(searchItem);
                        }
                    }

                    observer.OnNext(searchItems);
                }
                else
                {
                    observer.OnNext(null);
                }
                observer.OnCompleted();
            }
            return Disposable.Empty;
        });

        ///<summary>
        /// Function Getting list of pdfItems on offline mode at the episodeId variable from our database
        ///</summary>
        public IObservable<List<PdfItem>> GetPdfs(string id, String channelId) => Observable.Create<List<PdfItem>>(observer =>
        {
            //connect to our database
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                // Emits the PDF list of the episode with this key, or null when the episode is not
                // stored.
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.CreateTable<MiniMediaEpisodeLocal>();
                //this will get the certain episode by its episodeId + channelId(key)
                var key = OfflineHelper.GetPrimaryKey(id, channelId);
                var query = conn.Table<MiniMediaEpisodeLocal>().Where(e => e.primaryKey == key);
                //check if our episodeId is existing in the episodes table
                if (query.Count() > 0)
                {
                    var episode = MiniMediaEpisodeMapper.LocalToMiniMediaEpisode(query.First());
                    observer.OnNext(episode.pdfItems);
                }
                else
                {
                    observer.OnNext(null);
                }
                observer.OnCompleted();
                // Returning inside the using block still disposes the connection before the
                // subscription returns.
                return Disposable.Empty;
            }
        });
        /// <summary>
        /// Emits the episode's PDFs and bibles together, or null when the episode is not stored.
        /// </summary>
        public IObservable<ReadableItemLists> GetReadableItemLists(string id, String channelId) => Observable.Create<ReadableItemLists>(observer =>
        {
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.CreateTable<MiniMediaEpisodeLocal>();
                var key = OfflineHelper.GetPrimaryKey(id, channelId);
                var query = conn.Table<MiniMediaEpisodeLocal>().Where(e => e.primaryKey == key);
                if (query.Count() > 0)
                {
                    // Takes the first matching row, the same as First() in the other methods.
                    var episode = MiniMediaEpisodeMapper.LocalToMiniMediaEpisode(query.ToList()[0]);
                    var itemList = new ReadableItemLists
                    {
                        pdfs = episode.pdfItems,
                        bibles = episode.bibles
                    };
                    observer.OnNext(itemList);
                }
                else
                {
                    observer.OnNext(null);
                }
                observer.OnCompleted();
                return Disposable.Empty;
            }
        });

        /// <summary>
        /// Writes the episode and, when needed, its series. The thumbnail path is replaced by the
        /// local episode image path. The stored PDF list is the pdfItems argument serialized to
        /// JSON, not whatever the episode object carries.
        /// </summary>
        public IObservable<Unit> saveEpisode(MiniMediaEpisode episode, String channelId, String episodeImagePath, String seriesImagePath, List<PdfItem> pdfItems) =>
        Observable.Create<Unit>(observer =>
        {
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.CreateTable<MiniMediaEpisodeLocal>();
                conn.CreateTable<SeriesLocal>();
                var episodeLocal = MiniMediaEpisodeMapper.MiniMediaEpisodeToLocal(episode, channelId);
                episodeLocal.thumbPath = episodeImagePath;
                episodeLocal.pdfItems = JsonConvert.SerializeObject(pdfItems);

                var seriesId = episode.seasonId;
                var seriesKey = OfflineHelper.GetPrimaryKey(seriesId, channelId);
                // This query only runs if the else-if branch below is reached.
                var qrSeries = conn.Table<SeriesLocal>().Where(s => s.primaryKey == seriesKey);

                // When the episode carries a full series, that series is always written, replacing
                // any existing row along with its thumbnail path.
                if (episode.series != null)
                {
                    var series = SeriesMapper.SeriesToLocal(episode.series, channelId);
                    series.thumbPath = seriesImagePath;
                    conn.InsertOrReplace(series);

                }
                else if (qrSeries.Count() == 0)
                {
                    // Without a series object, a minimal series row is created only if none exists
                    // yet, so an existing row is left unchanged. A null season gives a null name
                    // and keeps the default voucherOnly value.
                    var series = SeriesMapper.NewSeriesLocal(channelId, false, seriesId, episode.season?.name, seriesImagePath);
                    if (episode.season?.voucherOnly?.ToBool() == true)
                    {
                        series.voucherOnly = 1;
                    }
                    conn.InsertOrReplace(series);
                }
                // InsertOrReplace overwrites any earlier row with the same primary key, so saving
                // an episode again updates it instead of duplicating it.
                conn.InsertOrReplace(episodeLocal);

                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }
            return Disposable.Empty;
        });

        /// <summary>
        /// Removes the episode row, then removes its series row if that was the last episode of the
        /// series in this channel.
        /// </summary>
        public IObservable<Unit> DeleteEpisode(MiniMediaEpisode episode, String channelId) => Observable.Create<Unit>(observer =>
        {
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.CreateTable<MiniMediaEpisodeLocal>();
                var episodeId = episode.id;
                var key = OfflineHelper.GetPrimaryKey(episodeId, channelId);
                // The episode must exist, because First() throws when no row has this key.
                var row = conn.Table<MiniMediaEpisodeLocal>().Where(ep => ep.primaryKey == key).First();

                conn.Delete(row);
                var seriesId = episode.seasonId;

                // Runs after the delete, so the episode just removed is no longer counted.
                if (IsSeriesEmpty(conn, seriesId, channelId))
                {
                    conn.CreateTable<SeriesLocal>();
                    var seriesKey = OfflineHelper.GetPrimaryKey(seriesId, channelId);
                    // Here First() also requires the series row to exist.
                    var series = conn.Table<SeriesLocal>().Where(series => series.primaryKey == seriesKey).First();
                    conn.Delete(series);
                }
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }
            return Disposable.Empty;
        });

        /// <summary>
        /// Drops both tables instead of deleting their rows. Later reads recreate the tables
        /// through CreateTable, and the static IsSeriesEmpty reports true until then.
        /// </summary>
        public IObservable<Unit> DeleteAllEpisodes() =>
        Observable.Create<Unit>(observer =>
        {
            using (var conn = UtilitiesClass.getDatabaseConnection())
            {
                conn.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                conn.DropTable<MiniMediaEpisodeLocal>();
                conn.DropTable<SeriesLocal>();
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }

            return Disposable.Empty;
        });

        /// <summary>
        /// Counts the series' episodes in one channel, using the caller's open connection so it
        /// sees the delete made on that connection.
        /// </summary>
        private Boolean IsSeriesEmpty(SQLiteConnection conn, String seriesId, String channelId)
        {
            var query = conn.Table<MiniMediaEpisodeLocal>()
                 .Where(e => e.seasonId == seriesId && e.channelId == channelId);
            return query.Count() == 0;

        }
    }
}
