/*
 * Keeps records of downloaded audio and video assets in a local SQLite database and exposes each
 * operation as an observable. Nothing runs until something subscribes, and each subscription
 * repeats the work. Each subscription opens its own connection, sets the busy timeout and does one
 * read, write or drop. It then emits a single value and completes before Subscribe returns. Video
 * rows are keyed by id, channel and content type through OfflineHelper, audio rows by id and
 * channel, and the mappers convert between domain assets and the stored local rows.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Collections.Generic;
using SQLite;


namespace Utilities
{
  public class AvAssetDataStore : IAvAssetDataStore
  {
        #region --- file handling ---

        /// <summary>
        /// Emits the stored asset mapped back to a VideoAsset, or null when no row has the key,
        /// then completes; a missing asset is not an error, so subscribers must check for null.
        /// </summary>
        public IObservable<VideoAsset> getVideoAsset(string id, string channelId, VideoAssetType contentType)
        {
            // Returning Disposable.Empty is enough because the sequence has already completed and
            // the connection is closed by the time Subscribe returns, leaving nothing to cancel.
            return Observable.Create<VideoAsset>(observer =>
            {
               
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    // Creating the table first lets a lookup on a fresh database, or one emptied
                    // by DeleteAllAssets, find no rows instead of failing on a missing table.
                    database.CreateTable<VideoAssetLocal>();
                    var key = OfflineHelper.GetPrimaryKey(id, channelId, contentType);
                    var query = database.Table<VideoAssetLocal>().Where(video => video.primaryKey == key);
                    // Count and First each run a query; since the key is the primary key, at most
                    // one row can match.
                    if (query.Count() > 0)
                    {
                        var videoAsset = VideoAssetMapper.LocalToVideoAsset(query.First());
                        observer.OnNext(videoAsset);
                    }
                    else
                    {
                        observer.OnNext(null);
                    }
                    observer.OnCompleted();
                    return Disposable.Empty;
                }

            });
        }

        /// <summary>
        /// Audio keys leave out content type, so there is one audio row per id and channel pair.
        /// </summary>
        public IObservable<AudioAsset> getAudioAsset(string id, string channelId)
        {
            return Observable.Create<AudioAsset>(observer =>
            {

                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<AudioAssetLocal>();
                    var key = OfflineHelper.GetPrimaryKey(id, channelId);
                    var query = database.Table<AudioAssetLocal>().Where(audio => audio.primaryKey == key);
                    if (query.Count() > 0)
                    {
                        var audioAsset = AudioAssetMapper.LocalToAudioAsset(query.First());
                        observer.OnNext(audioAsset);
                    }
                    else
                    {
                        observer.OnNext(null);
                    }
                    observer.OnCompleted();
                    return Disposable.Empty;
                }

            });
        }

        public IObservable<List<AudioAssetLocal>> GetAllDownloadedAudioAssets()
        {
            return Observable.Create<List<AudioAssetLocal>>(observer =>
            {
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<AudioAssetLocal>();
                    // The always-true filter reads the whole table, giving an empty list rather
                    // than null when nothing has been saved.
                    var allAudio = database.Table<AudioAssetLocal>().Where(audio => true).ToList();
                    observer.OnNext(allAudio);
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
            });
        }

        public IObservable<List<VideoAssetLocal>> GetAllDownloadedVideoAssets()
        {
            return Observable.Create<List<VideoAssetLocal>>(observer =>
            {
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<VideoAssetLocal>();
                    var allVideo = database.Table<VideoAssetLocal>().Where(video => true).ToList();
                    observer.OnNext(allVideo);
                    observer.OnCompleted();
                    return Disposable.Empty;
                }
            });
        }

        /// <summary>
        /// Saving under a key that already exists replaces the earlier row, so saving the same
        /// asset again updates its stored fields, such as filePath, instead of adding a duplicate.
        /// </summary>
        public IObservable<Unit> saveVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType)
        {
            return Observable.Create<Unit>(observer =>
            {

                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<VideoAssetLocal>();
                    VideoAssetLocal video = VideoAssetMapper.VideoAssetToLocal(asset, id, channelId, filePath, contentType);
                    database.InsertOrReplace(video);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                // Unlike the read methods, this returns after the using block, but in both forms
                // the connection is disposed before Subscribe returns.
                return Disposable.Empty;
            });
        }

        public IObservable<Unit> saveAudioAsset(AudioAsset asset, string id, string channelId, string filePath)
        {
            return Observable.Create<Unit>(observer =>
            {

                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<AudioAssetLocal>();
                    AudioAssetLocal audio = AudioAssetMapper.AudioAssetToLocal(asset, id, channelId, filePath);
                    database.InsertOrReplace(audio);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// The mapped record is used only to find the row with the same primary key; a key with no
        /// row deletes nothing and still emits and completes normally.
        /// </summary>
        public IObservable<Unit> DeleteVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType)
        {
            return Observable.Create<Unit>(observer =>
            {
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<VideoAssetLocal>();
                    VideoAssetLocal video = VideoAssetMapper.VideoAssetToLocal(asset, id, channelId, filePath, contentType);
                    database.Delete(video);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Audio deletion matches on id and channel only, so it removes the single audio row for
        /// that pair.
        /// </summary>
        public IObservable<Unit> DeleteAudioAsset(AudioAsset asset, string id, string channelId, string filePath)
        {
            return Observable.Create<Unit>(observer =>
            {
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.CreateTable<AudioAssetLocal>();
                    AudioAssetLocal audio = AudioAssetMapper.AudioAssetToLocal(asset, id, channelId, filePath);
                    database.Delete(audio);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Dropping both tables removes every audio and video record at once, but only database
        /// rows are touched, not anything at the stored file paths; the other methods recreate the
        /// tables on their next call.
        /// </summary>
        public IObservable<Unit> DeleteAllAssets()
        {
            return Observable.Create<Unit>(observer =>
            {
                using (var database = UtilitiesClass.getDatabaseConnection())
                {
                    database.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    database.DropTable<AudioAssetLocal>();
                    database.DropTable<VideoAssetLocal>();
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }

        #endregion


    }


}
