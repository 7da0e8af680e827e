/*
 * Stores and looks up records that tie a button type to a PDF file path, URL and channel in a
 * SQLite table, and gathers the remote assets a download needs. PdfPageDataStore does its table
 * work inside Observable.Create, so nothing touches the database until a subscriber arrives.
 * PdfPageRepository is one shared wrapper over it that also deletes the channel's PDF files from
 * disk. DownloadUtil builds Zip pipelines that pair video, audio, season or PDF-check results, so
 * a caller gets one combined tuple per download. It also checks free space against a response's
 * Content-Length, wipes every stored asset at once and caches channel logos, while DownloadItem
 * describes one entry in a download list.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DecoupledUtilities;
using Utilities.FileStore;

namespace Utilities
{
    /// <summary>
    /// Each method opens its own connection per subscription, sets the busy timeout and closes the
    /// connection before returning, so no connection is held between calls.
    /// </summary>
    public class PdfPageDataStore : IPdfDataStore
    {
        /// <summary>
        /// Drops the whole Pdf table for every channel on subscribe, emits one Unit and completes.
        /// Later calls recreate the table through CreateTable before using it. Errors are not
        /// caught here.
        /// </summary>
        public IObservable<System.Reactive.Unit> deleteAllPdfUrl()
        {
            return Observable.Create<System.Reactive.Unit>(observer =>
            {
                using (var db = UtilitiesClass.getDatabaseConnection())
                {
                    db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                    db.DropTable<PdfPage>();
                    observer.OnNext(System.Reactive.Unit.Default);
                    observer.OnCompleted();
                }
                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        public IObservable<System.Reactive.Unit> deletePdfUrl(string fileName, string url, string channelId,
            ButtonType buttonType)
        {
            return Observable.Create<System.Reactive.Unit>(observer =>
            {
                try
                {
                    using (var db = UtilitiesClass.getDatabaseConnection())
                    {
                        db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        // CreateTable makes sure the table exists, so the delete runs against a
                        // real table even after deleteAllPdfUrl has dropped it.
                        db.CreateTable<PdfPage>();
                        // sqlite-net deletes by primary key, so only buttonType picks the row.
                        // filePath, url and channelId are carried along but do not narrow the
                        // match.
                        var pdfItem = new PdfPage
                        {
                            buttonType = buttonType.ToString(),
                            filePath = fileName,
                            url = url,
                            channelId = channelId
                        };
                        db.Delete(pdfItem);
                        observer.OnNext(System.Reactive.Unit.Default);
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    // The error goes both to the app-wide error bus and to the subscriber.
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        /// <summary>
        /// With no file name, this matches on button type; otherwise it matches on file path only
        /// and ignores button type. Each matching row is emitted in turn, and a single null is
        /// emitted when none match, so a subscriber always gets at least one value before
        /// completion.
        /// </summary>
        public IObservable<PdfPage> GetPdfPage(String fileName, ButtonType buttonType)
        {
            return Observable.Create<PdfPage>(observer =>
                {
                    using (var db = UtilitiesClass.getDatabaseConnection())
                    {
                        db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        db.CreateTable<PdfPage>();
                        if (String.IsNullOrEmpty(fileName))
                        {
                            var name =
                                buttonType
                                    .ToString(); // need to cache in a variable for LINQ Func<> to work, not string literal
                            var typeCheck = db.Table<PdfPage>().Where(type => type.buttonType == name);
                            // Count runs one query, and the foreach runs the query again to read
                            // the rows.
                            if (typeCheck.Count() > 0)
                            {
                                foreach (var media in typeCheck)
                                {
                                    observer.OnNext(media);
                                }
                            }
                            else
                            {
                                observer.OnNext(null);
                            }
                        }
                        else
                        {
                            var typeCheck = db.Table<PdfPage>().Where(type => type.filePath == fileName);
                            if (typeCheck.Count() > 0)
                            {
                                foreach (var media in typeCheck)
                                {
                                    observer.OnNext(media);
                                }
                            }
                            else
                            {
                                observer.OnNext(null);
                            }
                        }

                        observer.OnCompleted();
                        return System.Reactive.Disposables.Disposable.Empty;
                    }
                }
            );
        }

        /// <summary>
        /// Returns the row for this button type and channel, or null through LastOrDefault when
        /// there is none. Because buttonType is the key, at most one row can match, so the url
        /// ordering only chooses among that single candidate. Only SQLite errors become OnError,
        /// and they are written to the console rather than the error bus.
        /// </summary>
        public IObservable<PdfPage> GetPdfPage(ButtonType buttonType, string channelId)
        {
            return Observable.Create<PdfPage>(observer =>
            {
                try
                {
                    using (var db = UtilitiesClass.getDatabaseConnection())
                    {
                        db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        db.CreateTable<PdfPage>();
                        var typeString =
                            buttonType
                                .ToString(); // need to cache in a variable for LINQ Func<> to work, not string literal
                        var pdfPage = db.Table<PdfPage>()
                            .Where(pdf => pdf.buttonType == typeString && pdf.channelId == channelId)
                            .OrderBy(pdf => pdf.url).LastOrDefault();
                        observer.OnNext(pdfPage);
                        observer.OnCompleted();
                    }
                }
                catch (SQLite.SQLiteException error)
                {
                    Console.WriteLine(error.Message);
                    observer.OnError(error);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        /// <summary>
        /// Inserts the row, or replaces the existing one with the same button type, since
        /// buttonType is the primary key. Saving a PDF for one channel therefore overwrites the
        /// entry another channel stored under that button type. The sequence completes without
        /// emitting a value, so a subscriber sees only completion.
        /// </summary>
        public IObservable<System.Reactive.Unit> savePdfUrl(string filePath, string url, string channelId,
            ButtonType buttonType)
        {
            return Observable.Create<System.Reactive.Unit>(observer =>
            {
                try
                {
                    using (var db = UtilitiesClass.getDatabaseConnection())
                    {
                        db.BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT;
                        db.CreateTable<PdfPage>();
                        var pdfItem = new PdfPage
                        {
                            buttonType = buttonType.ToString(),
                            filePath = filePath,
                            url = url,
                            channelId = channelId
                        };
                        db.InsertOrReplace(pdfItem);
                        observer.OnCompleted();
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }
    }

    /// <summary>
    /// One row per button type, stored in a table named Pdf.
    /// </summary>
    [SQLite.Table("Pdf")]
    public class PdfPage
    {
        [SQLite.PrimaryKey] public string buttonType { get; set; }
        public string filePath { get; set; }
        public string url { get; set; }
        public string channelId { get; set; }
    }

    /// <summary>
    /// Singleton created on first access that forwards to one PdfPageDataStore; only
    /// deleteAllPdfPages adds work of its own.
    /// </summary>
    public class PdfPageRepository : IPdfPageRepository
    {
        public static PdfPageRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PdfPageRepository();
                }

                return instance;
            }
        }

        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        private PdfPageRepository()
        {
            dataStore = new PdfPageDataStore();
        }

        public IObservable<PdfPage> getPdfPage(string fileName, ButtonType buttonType)
        {
            return dataStore.GetPdfPage(fileName, buttonType);
        }

        private static PdfPageRepository instance;
        private PdfPageDataStore dataStore;

        public IObservable<PdfPage> GetPdfPage(ButtonType buttonType, string channelId)
        {
            return dataStore.GetPdfPage(buttonType, channelId);
        }

        public IObservable<System.Reactive.Unit> savePdfPage(string filePath, string url, string channelId,
            ButtonType buttonType)
        {
            return dataStore.savePdfUrl(filePath, url, channelId, buttonType);
        }

        /// <summary>
        /// File deletion happens immediately when this method is called, not on subscription, while
        /// the table drop waits for a subscriber. Only files directly in the channel's PDF folder
        /// are removed, whereas the table drop clears rows for every channel.
        /// </summary>
        public IObservable<System.Reactive.Unit> deleteAllPdfPages(String channelId)
        {
            var basePath = PathUtil.GetChannelPdfPath(channelId, false);
            if (Directory.Exists(basePath))
            {
                var pdfDirectory = new DirectoryInfo(basePath);
                var files = pdfDirectory.EnumerateFiles();
                foreach (var file in files)
                {
                    Console.WriteLine("deleting " + file.Name);
                    file.Delete();
                }
            }

            return dataStore.deleteAllPdfUrl();
        }

        public IObservable<System.Reactive.Unit> deletePdfPage(string fileName, string url, string channelId,
            ButtonType buttonType)
        {
            return dataStore.deletePdfUrl(fileName, url, channelId, buttonType);
        }
    }

    public static class DownloadUtil
    {
        /// <summary>
        /// Combines the episode's video and audio with a PDF check that runs only when the episode
        /// has PDFs. When pdfNum is zero or less, Observable.Return supplies a single Unit, so Zip
        /// still has a partner and emits one triple.
        /// </summary>
        public static IObservable<(VideoAsset, AudioAsset, System.Reactive.Unit)> GetMiniMediaAssetPdfObservable(
            MiniMediaEpisode episode,
            bool isAndroid,
            String osVersion,
            String firebaseToken,
            String channelId)
        {
            IObservable<System.Reactive.Unit> pdfObservable;

            if (episode.pdfNum > 0)
            {
                pdfObservable = MiniMediaApi.getPdfCheckObs(episode.id, User.getCurrentProfileId(), channelId,
                    isAndroid, osVersion);
            }
            else
            {
                pdfObservable = Observable.Return(System.Reactive.Unit.Default);
            }

            // Zip pairs items by position, so the result emits only as many triples as the shorter
            // source; a source that emits nothing yields no triple.
            return Observable.Zip(GetMiniMediaAssetObservable(episode, isAndroid, osVersion, firebaseToken, channelId),
                pdfObservable, (assets, unit) => { return (assets.Item1, assets.Item2, unit); });
        }

        /// <summary>
        /// Returns one (video, audio) pair, filling an absent media kind with a single null via
        /// Observable.Return so Zip still fires. For example, hasVideo true and hasAudio false
        /// yields (fetched video, null), and neither flag set yields (null, null).
        /// </summary>
        public static IObservable<(VideoAsset, AudioAsset)> GetMiniMediaAssetObservable(
            MiniMediaEpisode episode,
            bool isAndroid,
            String osVersion,
            String firebaseToken,
            String channelId)
        {
            var episodeId = episode.id;

            IObservable<VideoAsset> videoObservable;
            IObservable<AudioAsset> audioObservable;

            if (episode.hasAudio)
            {
                audioObservable = AvAssetRepository.Instance.getAudioAsset(
                    episodeId,
                    channelId,
                    User.getCurrentProfileId(),
                    isAndroid,
                    osVersion);
            }
            else
            {
                audioObservable = Observable.Return<AudioAsset>(null);
            }

            if (episode.hasVideo)
            {
                videoObservable = AvAssetRepository.Instance.getVideoAsset(
                    episodeId,
                    channelId,
                    User.getCurrentProfileId(),
                    VideoAssetType.MiniMedia,
                    isAndroid,
                    osVersion,
                    firebaseToken);
            }
            else
            {
                videoObservable = Observable.Return<VideoAsset>(null);
            }


            return Observable.Zip(videoObservable, audioObservable,
                (video, audio) => { return (video, audio); });
        }

        /// <summary>
        /// Reads the profile id once and passes it to both the video and the season request, then
        /// pairs their results with Zip.
        /// </summary>
        public static IObservable<(VideoAsset, Season)> GetSeasonEpisodeAssetObservable(SeasonEpisode episode,
            bool isAndroid, string osVersion, String firebaseToken, String channelId)
        {
            string userId = User.getCurrentProfileId();

            IObservable<VideoAsset> videoObservable =
                AvAssetRepository.Instance.getVideoAsset(
                    episode.id,
                    channelId,
                    userId,
                    VideoAssetType.Episode,
                    isAndroid,
                    osVersion,
                    firebaseToken);

            IObservable<Season> seasonObservable = SeasonRepository.Instance.getSeasonData(
                episode.seasonId,
                channelId,
                userId);

            return Observable.Zip(
                    videoObservable,
                    seasonObservable,
                    (video, season) => { return (video, season); }
                )
                ;
        }

        /// <summary>
        /// Looks up by movieEpisodeId rather than a movie id and returns the repository's
        /// observable unchanged.
        /// </summary>
        public static IObservable<VideoAsset> GetMovieAssetObservable(
            Movie movie,
            bool isAndroid,
            String osVersion,
            String firebaseToken,
            String channelId)
        {
            return AvAssetRepository.Instance.getVideoAsset(movie.movieEpisodeId,
                channelId,
                User.getCurrentProfileId(),
                VideoAssetType.Movie,
                isAndroid,
                osVersion,
                firebaseToken);
        }

        public static bool EnoughSpaceForDownload(string url, long availableDiskSizeInBytes)
        {
            var webClient = new WebClient();
            try
            {
                using var response = webClient.OpenRead(url);
                return CalculateUtil.EnoughDiskSpace(Convert.ToDouble(webClient.ResponseHeaders["Content-Length"]),
                    availableDiskSizeInBytes);
            }
            catch (WebException webException)
            {
                ErrorBus.postEvent(webException);
                return false;
            }
            finally
            {
                webClient.Dispose();
            }
        }

        public static void deleteAllAssets(string channelId)
        {
            // Each call here only builds an observable. Apart from the PDF files, which
            // deleteAllPdfPages removes at once, nothing is deleted until the subscription below.
            IObservable<System.Reactive.Unit> avDeletion = AvAssetRepository.Instance.DeleteAllAssets();
            IObservable<System.Reactive.Unit> episodeDeletion = SeasonEpisodeRepository.Instance.DeleteAllEpisodes();
            IObservable<System.Reactive.Unit> miniDeletion = MiniMediaRepository.Instance.DeleteAllEpisodes();
            IObservable<System.Reactive.Unit> movieDeletion = MovieRepository.Instance.DeleteAllMovies();
            IObservable<System.Reactive.Unit> seasonDeletion = SeasonRepository.Instance.DeleteAllSeasons();
            IObservable<System.Reactive.Unit> pdfDeletion = PdfPageRepository.Instance.deleteAllPdfPages(channelId);

            // Zip over six sources emits once, when each source has produced its first Unit.
            Observable.Zip(avDeletion, episodeDeletion, miniDeletion, movieDeletion, seasonDeletion, pdfDeletion,
                    (av, episode, mini, movie, season, pdf) =>
                    {
                        return (av, episode, mini, movie, season, pdf);
                    })
                .applySchedulers() // Execute all the deletes concurrently (see: https://stackoverflow.com/a/1859432)
                .Subscribe(_ => { });
            // Feed in as empty observable, ignore result because it doesn't matter. Just need to give it somewhere to go
        }

        /// <summary>
        /// Skips channels without a logo path. If the logo is already cached, it only refreshes the
        /// stored channel record. Otherwise it downloads only when there is internet, an Api-type
        /// path and a non-empty URL. On success it saves the bytes and updates the record, and a
        /// failed download leaves both stores untouched.
        /// </summary>
        public static void DownloadChannelLogo(Channel channel)
        {
            if (channel.logoPath == null)
            {
                return;
            }

            var channelLogoUrl = channel.logoPath.Path;

            var logoStore = new ChannelLogoFileStore(channel.id);

            if (logoStore.exists())
            {
                UpdateLogoInChannelFileStore(channel);
                return;
            }

            if (InternetCheck.hasInternet() && channel.logoPath.type == FilePathType.Api &&
                !String.IsNullOrEmpty(channelLogoUrl))
            {
                var webClient = new WebClient();
                webClient.DownloadDataAsync(new Uri(channelLogoUrl));
                webClient.DownloadDataCompleted += (sender, e) =>
                {
                    if (e.Error == null)
                    {
                        logoStore.put(e.Result);
                        UpdateLogoInChannelFileStore(channel);
                    }
                };
            }
        }

        /// <summary>
        /// Points the channel's logoPath at the local file when both the channel record and the
        /// logo file exist, then saves the channel in every case. The passed channel object is
        /// changed in place, so callers see the new logoPath.
        /// </summary>
        private static void UpdateLogoInChannelFileStore(Channel channel)
        {
            var channelId = channel.id;

            var channelFileStore = new ChannelFileStore(channelId);
            var logoFileStore = new ChannelLogoFileStore(channelId);

            if (channelFileStore.exists() && logoFileStore.exists())
            {
                channel.logoPath = new FilePath
                {
                    type = FilePathType.File,
                    filePath = logoFileStore.getFilePath()
                };
            }

            channelFileStore.put(channel);
        }
    }

    /// <summary>
    /// Type, item id and channel are readonly identity; isDownloading, progress, title and
    /// thumbnail are mutable state.
    /// </summary>
    public class DownloadItem
    {
        /// <summary>
        /// itemType holds one of these three values.
        /// </summary>
        public const int DOWNLOAD_ITEM_TYPE_MOVIE = 0;
        public const int DOWNLOAD_ITEM_TYPE_SEASON_EPISODE = 1;
        public const int DOWNLOAD_ITEM_TYPE_MINI_MEDIA = 2;
        public readonly int itemType;
        public readonly string itemId;
        public readonly string channelId;
        public bool isDownloading;
        public int progress;
        public string itemTitle;
        public string thumbnailUrl;

        public DownloadItem(int itemType, string itemId, string channelId, bool isDownloading, string itemTitle = "",
            string thumbnailUrl = "https://admin.media.example/static/images/adminfunctions/mini-media_placeholder.png")
        {
            this.itemType = itemType;
            this.itemId = itemId;
            this.channelId = channelId;
            this.isDownloading = isDownloading;
            this.itemTitle = itemTitle;
            this.thumbnailUrl = thumbnailUrl;
        }

        /// <summary>
        /// Equality checks type, item id and isDownloading. It ignores channelId, progress, title
        /// and thumbnail, so two items that differ only in progress are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DownloadItem)
            {
                var item = obj as DownloadItem;
                return itemType == item.itemType && itemId == item.itemId && isDownloading == item.isDownloading;
            }

            return false;
        }

        /// <summary>
        /// Uses only type and item id, a subset of what Equals compares, so equal items always hash
        /// alike. For example, type 2 with an id hashing to 100 gives 2*16+100 = 132.
        /// </summary>
        public override int GetHashCode()
        {
            return itemType * 16 + itemId.GetHashCode();
        }
    }
}
