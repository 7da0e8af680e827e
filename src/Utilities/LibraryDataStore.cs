/*
 * Reads locally downloaded seasons, movies and series for one channel from the on-device database
 * and turns each row into a LibraryItem marked as downloaded. All three methods follow one
 * pattern. On each subscription they open a fresh connection from UtilitiesClass, set the busy
 * timeout and make sure the table exists. They then filter rows by channelId, emit one list and
 * complete. Nothing runs until subscribe, and each subscription repeats the query.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Utilities
{
    public class LibraryDataStore : ILibraryDataStore
    {
        public IObservable<List<LibraryItem>> getDownloadedSeasons(string channelId)
        {
            // The query runs synchronously inside subscribe, on the subscribing thread. Because
            // the lambda returns Disposable.Empty, disposing the subscription cannot stop work
            // that has already started.
            return Observable.Create<List<LibraryItem>>(observer => {
                // The using block disposes the connection only after OnNext and OnCompleted
                // return, so subscriber handlers run while the connection is still open.
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    // With this timeout set, a locked database makes the connection wait up to
                    // this long instead of failing at once.
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    // CreateTable creates the table if it is absent, so a channel with nothing
                    // downloaded yet yields an empty list instead of a missing-table error.
                    database.CreateTable<SeasonLocal>();

                    // The filter is lazy: Count and the foreach below each run it against the
                    // database.
                    var data = database.Table<SeasonLocal>().Where(s => s.channelId == channelId);
                    var result = new List<LibraryItem>();

                    // When no rows match, the empty list is still emitted, so subscribers never
                    // receive null.
                    if (data.Count() > 0)
                    {
                        foreach (var season in data)
                        {
                            // Season thumbnails go through FilePath.FromFile, while movies and
                            // series build the FilePath by hand with type File.
                            result.Add(new LibraryItem
                            {
                                title = season.name,
                                thumbPath = FilePath.FromFile(season.thumbPath),
                                id = season.id,
                                isDownloaded = true,
                                type = LibraryItemType.Season
                            });
                        }
                    }

                    observer.OnNext(result);
                    observer.OnCompleted();
                }

                return Disposable.Empty;
            });
        }

        public IObservable<List<LibraryItem>> getDownloadedMovies(string channelId)
        {
            return Observable.Create<List<LibraryItem>>(observer => {
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<MovieLocal>();

                    // Same steps as for seasons, against MovieLocal rows.
                    var data = database.Table<MovieLocal>().Where(m => m.channelId == channelId);
                    var result = new List<LibraryItem>();
                    if (data.Count() > 0)
                    {
                        foreach (var movie in data)
                        {
                            result.Add(new LibraryItem
                            {
                                title = movie.name,
                                thumbPath = new FilePath()
                                {
                                    type = FilePathType.File,
                                    filePath = movie.thumbPath,
                                },
                                id = movie.id,
                                isDownloaded = true,
                                type = LibraryItemType.Movie
                            });
                        }
                    }

                    observer.OnNext(result);
                    observer.OnCompleted();
                }

                return Disposable.Empty;
            });
        }

        public IObservable<List<LibraryItem>> getDownloadedSeries(string channelId)
        {
            return Observable.Create<List<LibraryItem>>(observer => {
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<SeriesLocal>();

                    var data = database.Table<SeriesLocal>().Where(s => s.channelId == channelId);
                    var result = new List<LibraryItem>();
                    if (data.Count() > 0)
                    {
                        foreach (var series in data)
                        {
                            result.Add(new LibraryItem
                            {
                                title = series.name,
                                thumbPath = new FilePath()
                                {
                                    type = FilePathType.File,
                                    filePath = series.thumbPath,
                                },
                                id = series.id,
                                isDownloaded = true,
                                type = LibraryItemType.Series
                            });
                        }
                    }

                    observer.OnNext(result);
                    observer.OnCompleted();
                }

                return Disposable.Empty;
            });
        }
    }
}
