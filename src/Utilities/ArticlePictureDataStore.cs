/*
 * Keeps records of downloaded article pictures in the app's SQLite database, one Picture row per
 * content type, and exposes save, look-up and delete as observables. Each operation opens its own
 * connection from UtilitiesClass.getDatabaseConnection when subscribed and disposes it before
 * returning. It also sets the shared busy timeout, so a locked database is waited on rather than
 * failing at once. The methods other than deleteAllArticlePicture call CreateTable first, which
 * creates the table if it is missing, so they keep working after the table has been dropped. Only
 * database rows are touched here; the files on disk are handled by the callers.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using SQLite;

namespace Utilities
{
    public class ArticlePictureDataStore : IArticlePictureDataStore
    {
        public IObservable<System.Reactive.Unit> deleteAllArticlePicture()
        {
            return Observable.Create<System.Reactive.Unit>(observer =>
            {
                using (SQLiteConnection db = UtilitiesClass.getDatabaseConnection())
                {
                    db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    // Dropping the table removes the rows of every channel. The next call to any
                    // other method recreates it empty.
                    db.DropTable<Picture>();
                    observer.OnNext(System.Reactive.Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }

        public IObservable<System.Reactive.Unit> deleteArticlePicture(string fileName, string url, string channelId, string contentType)
        {
            return Observable.Create<System.Reactive.Unit>(observer =>
            {
                try
                {
                    using (SQLiteConnection db = UtilitiesClass.getDatabaseConnection())
                    {
                        db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        // Delete by object matches on the primary key, so only contentType selects
                        // the row. The other fields set below do not narrow the delete, and a
                        // missing row does not raise an error.
                        db.CreateTable<Picture>();
                        var del = new Picture
                        {
                            contentType = contentType,
                            filePath = fileName,
                            url = url,
                            channelId = channelId
                        };
                        db.Delete(del);
                        observer.OnNext(System.Reactive.Unit.Default);
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    // The failure goes to ErrorBus, and the subscriber is told.
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return Disposable.Empty;
            });
        }

        public IObservable<Picture> GetArticlePicture(string fileName, string contentType)
        {
            return Observable.Create<Picture>(observer =>
            {
                using (SQLiteConnection db = UtilitiesClass.getDatabaseConnection())
                {
                    db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    db.CreateTable<Picture>();

                    // A null or empty fileName switches the look-up to contentType. Otherwise the
                    // file path is the key and contentType is ignored.
                    if (String.IsNullOrEmpty(fileName))
                    {
                        var picture = db.Table<Picture>().Where(type => type.contentType == contentType);

                        // When nothing matches, a single null is emitted instead of completing
                        // empty, so subscribers must check for null. Because contentType is the
                        // primary key, the contentType branch yields at most one row.
                        if (picture.Count() > 0)
                        {
                            foreach (var articlePicture in picture)
                            {
                                observer.OnNext(articlePicture);
                            }

                        }
                        else
                        {
                            observer.OnNext(null);
                        }
                    }
                    else
                    {
                        var picture = db.Table<Picture>().Where(type => type.filePath == fileName);

                        if (picture.Count() > 0)
                        {
                            foreach (var articlePicture in picture)
                            {
                                observer.OnNext(articlePicture);
                            }

                        }
                        else
                        {
                            observer.OnNext(null);
                        }
                    }

                    observer.OnCompleted();
                    return Disposable.Empty;
                }
            });
        }

        public IObservable<System.Reactive.Unit> saveArticlePicture(string filePath, string url, string channelId, string contentType)
        {
            return Observable.Create<System.Reactive.Unit>(observer =>
            {
                try
                {
                    using (SQLiteConnection db = UtilitiesClass.getDatabaseConnection())
                    {
                        db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        db.CreateTable<Picture>();
                        var save = new Picture
                        {
                            contentType = contentType,
                            filePath = filePath,
                            url = url,
                            channelId = channelId
                        };
                        // InsertOrReplace overwrites any row with the same contentType, so saving
                        // a new picture for a type replaces the earlier record.
                        db.InsertOrReplace(save);
                        // Completes without OnNext, so subscribers see only completion or an
                        // error.
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }
                return Disposable.Empty;
            });
        }
    }
}
