/*
 * Tracks downloads and offline usage for the app. One shared instance keeps a single list of
 * download items, where an isDownloading flag separates the active item from queued ones. The
 * OnItem* callbacks add, update and remove entries. Removing an item through the
 * cancel-or-complete callback starts the next one: its metadata and media assets are fetched, disk
 * space is checked through the IDownloadQueueHandler, and the item is handed to that handler to
 * download. Separate static methods record play and launch events into per-channel text stores
 * while offline; once a connection exists, they post each stored file to the API and delete it.
 */
using DecoupledUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Utilities
{
    public class OfflineHelper
    {
        /// <summary>
        /// Created lazily on first access to Instance and shared by every caller, so all users of
        /// the class see one download list.
        /// </summary>
        static OfflineHelper instance;

        /// <summary>
        /// Set only through GetInstance and may stay null. In that case the null-conditional calls
        /// return null or are skipped, and DownloadNext falls back to defaults.
        /// </summary>
        private IDownloadQueueHandler queueHandler;

        public static OfflineHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OfflineHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// Replaces the handler on the shared instance at each call, so the last handler passed
        /// receives all later download callbacks. Returns the same object as Instance.
        /// </summary>
        public static OfflineHelper GetInstance(IDownloadQueueHandler handler)
        {
            Instance.queueHandler = handler;
            return instance;
        }

        /// <summary>
        /// Check if app is in offline mode. Do not check for internet connection;
        /// </summary>
        /// <value><c>true</c> if network is off; otherwise, <c>false</c>.</value>
        public static bool IsOfflineMode { get; set; }

        /// <summary>
        /// Example: id "42" and channelId "7" give "42_" + the VideoAssetType name + "_7", since
        /// the enum is concatenated by its ToString text. The two overloads without a type both
        /// give "42_7".
        /// </summary>
        public static string GetPrimaryKey(string id, string channelId, VideoAssetType type)
        {
            return id + "_" + type + "_" + channelId;
        }
        public static string GetPrimaryKey(int id, string channelId)
        {
            return string.Format("{0}_{1}", id, channelId);
        }
        public static string GetPrimaryKey(string id, string channelId)
        {
            return id + "_" + channelId;
        }

        public static void RecordOfflinePlay(string channelId,
                                               string movieEpisodeId,
                                               int mediaType,
                                               int entitlementTypeId,
                                               bool encrypted)
        {
            // An event is stored only when offline mode is set and the device has no connection.
            // Otherwise the call does nothing.
            if (!IsOfflineMode || InternetCheck.hasInternet())
            {
                return;
            }
            var textStore = new OfflinePlayTextStore(channelId);
            // int.Parse throws on a non-numeric movieEpisodeId, so callers must pass a numeric id.
            // The timestamp uses DateTimeUtil's offline-data format.
            var playEvent = new OfflinePlayEvent
            {
                episodeId = int.Parse(movieEpisodeId),
                mediaType = mediaType,//1 video 2 audio
                entitlementTypeId = entitlementTypeId,
                isDrm = encrypted ? 1 : 0,
                playedAt = DateTimeUtil.FormatNowForOfflineData()
            };
            // Each call adds one record to that channel's store, which SendOfflineData later reads
            // back by channel id.
            textStore.PutSingleItem(playEvent);
        }
        public static void RecordOfflineLaunch(string channelId, string userId)
        {
            if (!IsOfflineMode || InternetCheck.hasInternet())
            {
                return;
            }
            var textStore = new OfflineLaunchTextStore(channelId);
            var lauchEvent = new OfflineLaunchEvent
            {
                channelPartnerId = channelId,
                userId = userId,
                openedAt = DateTimeUtil.FormatNowForOfflineData()
            };
            textStore.PutSingleItem(lauchEvent);
        }
        /// <summary>
        /// Without a connection nothing is sent, and the stored files remain for a later call.
        /// </summary>
        public static void SendOfflineData(IDeviceInfo deviceInfo, string profileId)
        {
            if (!InternetCheck.hasInternet())
            {
                return;
            }

            // The whole upload runs inside an observable that is passed through
            // RxUtil.applySchedulers and subscribed at the end. File scanning and posting
            // therefore begin only at that Subscribe.
            var observable = ObservableUtil.CreateUnit(() =>
           {
               //send offline playing data
               string[] offlinePlayFiles = PathUtil.ListOfflinePlayFiles("offlinePlay");
               foreach (var offlinePlayFile in offlinePlayFiles)
               {
                   // The file name without its extension is used as the channel id, both to reopen
                   // that channel's store and to build the URL.
                   var channelId = Path.GetFileNameWithoutExtension(offlinePlayFile);
                   var textStore = new OfflinePlayTextStore(channelId);
                   var playRecords = textStore.GetItemsList();
                   string url = ApiUrlUtil.OfflinePlayUrl(deviceInfo.IsAndroid(), deviceInfo.GetOsVersion(), channelId, profileId);
                   var playBackModel = new OfflinePlayModel
                   {
                       titleList = playRecords,
                   };

                   var offlinePlayCallObservable = ApiUtil.PostApiCallObservable(url, JsonConvert.SerializeObject(playBackModel), ErrorHandleType.ToObserver);
                   // Each post is subscribed separately, so the loop does not wait for responses.
                   // The file is deleted whether the post succeeds or fails, so each stored batch
                   // is posted at most once.
                   offlinePlayCallObservable.Subscribe(_ =>
                   {
                       File.Delete(offlinePlayFile);
                   }, error =>
                   {
                       Console.WriteLine(error);
                       File.Delete(offlinePlayFile);
                   });
               }
               //send offline launch data
               offlinePlayFiles = PathUtil.ListOfflinePlayFiles("offlineLaunch");
               foreach (var offlineLaunchFile in offlinePlayFiles)
               {
                   var channelId = Path.GetFileNameWithoutExtension(offlineLaunchFile);
                   var textStore = new OfflineLaunchTextStore(channelId);
                   string url = ApiUrlUtil.OfflineLaunchUrl();
                   // Launch records from every channel go to the same URL. The channel is carried
                   // inside each stored launch event, and the device token is attached here.
                   var launchModel = new OfflineLaunchModel()
                   {
                       applicationToken = deviceInfo.GetFirebaseToken(),
                       summary = textStore.GetItemsList()
                   };
                   var offlinePlayCallObservable = ApiUtil.PostApiCallObservable(url, JsonConvert.SerializeObject(launchModel), ErrorHandleType.ToObserver);
                   offlinePlayCallObservable.Subscribe(_ =>
                   {
                       File.Delete(offlineLaunchFile);
                   }, error =>
                   {
                       Console.WriteLine(error);
                       File.Delete(offlineLaunchFile);
                   });
               }
           });
            RxUtil.applySchedulers(observable).Subscribe();
        }

        /// <summary>
        /// Holds the active download and the queued ones in insertion order, and each entry's
        /// isDownloading flag tells them apart. The entry at index 0 is the one started after a
        /// cancel or completion.
        /// </summary>
        public List<DownloadItem> DownloadingItems { get; }

        /// <summary>
        /// CurrentDownloadProgress and CurrentDownloadTitle describe the latest active item for
        /// display. OnItemDownloadCancelOrComplete resets progress to 0 whenever it removes an
        /// item.
        /// </summary>
        public int CurrentDownloadProgress { get; set; }
        public string CurrentDownloadTitle { get; set; }

        private OfflineHelper()
        {
            DownloadingItems = new List<DownloadItem>();
        }

        public bool ItemIsDownloading(int downloadItemType, string downloadItemId)
        {
            return ItemIsInDownloadList(downloadItemType, downloadItemId, true);
        }

        public bool ItemIsDownloadingOrInQueue(int downloadItemType, string downloadItemId)
        {
            // True if the item exists with either flag value. OnItemDownloadStart and
            // OnItemPutInQueue use it as their duplicate guard, so a given type and id pair is
            // added at most once through those paths.
            return ItemIsInDownloadList(downloadItemType, downloadItemId, true) || ItemIsInDownloadList(downloadItemType, downloadItemId, false);
        }

        public bool ItemIsInQueue(int downloadItemType, string downloadItemId)
        {
            return ItemIsInDownloadList(downloadItemType, downloadItemId, false);
        }

        private bool ItemIsInDownloadList(int downloadItemType, string downloadItemId, bool downloading)
        {
            // Matches on type, id and flag together, so an entry with the same id but another type
            // is not found.
            return DownloadingItems.Exists(it => it.itemType == downloadItemType && it.itemId == downloadItemId && it.isDownloading == downloading);
        }

        public bool HasItemDownloading()
        {
            return DownloadingItems.Count > 0;
        }

        /// <summary>
        /// Adds an entry already marked downloading. Its channel comes from the handler, or is null
        /// when no handler is set.
        /// </summary>
        public void OnItemDownloadStart(int downloadItemType, string downloadItemId, string title, string thumbnailUrl)
        {
            if (ItemIsDownloadingOrInQueue(downloadItemType, downloadItemId))
            {
                return;
            }
            var downloadItem = new DownloadItem(downloadItemType, downloadItemId, queueHandler?.GetChannelId(), true, title, thumbnailUrl);
            DownloadingItems.Add(downloadItem);
            CurrentDownloadTitle = title;
        }

        public void OnItemDownloadProgress(int downloadItemType, string downloadItemId, int progressOf100)
        {
            // Progress reported for queued or unknown items is ignored.
            if (ItemIsDownloading(downloadItemType, downloadItemId))
            {
                DownloadingItems.Find(item => item.itemId == downloadItemId).progress = progressOf100;
                CurrentDownloadProgress = progressOf100;
            }
        }

        /// <summary>
        /// Queued entries are added with isDownloading false. They wait in the list until a later
        /// cancel or completion promotes them through DownloadNext.
        /// </summary>
        public void OnItemPutInQueue(int downloadItemType, string downloadItemId, string channelId, string title, string thumbnailUrl)
        {
            if (ItemIsDownloadingOrInQueue(downloadItemType, downloadItemId))
            {
                return;
            }
            var downloadItem = new DownloadItem(downloadItemType, downloadItemId, channelId, false, title, thumbnailUrl);
            DownloadingItems.Add(downloadItem);
        }

        /// <summary>
        /// Removes the item without starting another download and without resetting progress,
        /// unlike OnItemDownloadCancelOrComplete.
        /// </summary>
        public void OnItemDeleteFromQueue(int downloadItemType, string downloadItemId)
        {
            DownloadingItems.RemoveAll(item => item.itemType == downloadItemType && item.itemId == downloadItemId);
        }

        /// <summary>
        /// Drives the queue: removes the finished or cancelled item, then either reports completion
        /// to the handler or starts the first remaining entry. Example: [A downloading, B queued, C
        /// queued]; completing A leaves [B, C] and calls DownloadNext(B).
        /// </summary>
        public void OnItemDownloadCancelOrComplete(int downloadItemType, string downloadItemId)
        {
            DownloadingItems.RemoveAll(item => item.itemType == downloadItemType && item.itemId == downloadItemId);
            CurrentDownloadProgress = 0;
            if (DownloadingItems.Count == 0)
            {
                //all downloading complete
                queueHandler?.AllDownloadComplete();
            }
            else
            {
                var nextItem = DownloadingItems[0];
                DownloadNext(nextItem);
            }
        }

        /// <summary>
        /// Resolves what the handler needs for the next item and marks it downloading at once, so
        /// progress updates for it are accepted. It then fetches the item's metadata and asset URLs
        /// by item type. Every failure path (a null mini-media episode, a failed lookup or too
        /// little space) calls OnItemDownloadCancelOrComplete, which drops the item and moves on to
        /// the following one, so one failing item does not halt the queue.
        /// </summary>
        private void DownloadNext(DownloadItem nextItem)
        {
            var nextType = nextItem.itemType;
            var nextItemId = nextItem.itemId;
            // Items stored without a channel use the handler's current channel.
            var channelId = nextItem.channelId.IsNullOrEmpty() ? queueHandler?.GetChannelId() : nextItem.channelId;
            var profileId = User.getCurrentProfileId();
            var isAndroid = queueHandler != null && queueHandler.IsAndroid();
            // Without a handler, osVersion becomes "unknown", isAndroid is false and firebaseToken
            // is null.
            var osVersion = queueHandler?.GetOsVersion() ?? "unknown";
            var firebaseToken = queueHandler?.GetFirebaseToken();
            nextItem.isDownloading = true;
            switch (nextType)
            {
                case DownloadItem.DOWNLOAD_ITEM_TYPE_MINI_MEDIA:
                    // Mini media is fetched by id and profile only. Its asset lookup returns a
                    // video asset (Item1) and an audio asset (Item2), and both are checked against
                    // free space.
                    RxUtil.applySchedulers(MiniMediaRepository.Instance.GetMiniMediaEpisodeFromApi(nextItemId, profileId))
                        .Subscribe(episode =>
                        {
                            if (episode == null)
                            {
                                OnItemDownloadCancelOrComplete(nextType, nextItemId);
                            }
                            else
                            {
                                RxUtil.applySchedulers(DownloadUtil.GetMiniMediaAssetObservable(episode, isAndroid, osVersion, firebaseToken, channelId))
                                    .Subscribe(tuple =>
                                    {
                                        var videoAsset = tuple.Item1;
                                        var audioAsset = tuple.Item2;
                                        if (queueHandler != null)
                                        {
                                            if (queueHandler.EnoughSpaceForDownload(videoAsset, audioAsset))
                                            {
                                                CurrentDownloadTitle = episode.name;
                                                queueHandler.DownloadNextItem(episode, tuple.Item1, tuple.Item2, channelId);
                                            }
                                            else
                                            {
                                                OnItemDownloadCancelOrComplete(nextType, nextItemId);
                                            }
                                        }
                                    }, error =>
                                    {
                                        // A failed asset lookup skips the item too.
                                        OnItemDownloadCancelOrComplete(nextType, nextItemId);
                                    });
                            }
                        }, error =>
                        {
                            OnItemDownloadCancelOrComplete(nextType, nextItemId);
                        });
                    break;
                case DownloadItem.DOWNLOAD_ITEM_TYPE_MOVIE:
                    RxUtil.applySchedulers(MovieRepository.Instance.GetMovie(nextItemId, channelId, profileId))
                        .Subscribe(movie => {
                            RxUtil.applySchedulers(DownloadUtil.GetMovieAssetObservable(movie, isAndroid, osVersion, firebaseToken, channelId))
                                .Subscribe(videoAsset =>
                                {
                                    if (queueHandler != null)
                                    {
                                        // Movies have only a video asset, so null is passed for
                                        // the audio part of the space check.
                                        if (queueHandler.EnoughSpaceForDownload(videoAsset, null))
                                        {
                                            CurrentDownloadTitle = movie.name;
                                            queueHandler.DownloadNextItem(movie, videoAsset, channelId);
                                        }
                                        else
                                        {
                                            OnItemDownloadCancelOrComplete(nextType, nextItemId);
                                        }
                                    }
                                }, error => {
                                    OnItemDownloadCancelOrComplete(nextType, nextItemId);
                                });
                            }, error => {
                            OnItemDownloadCancelOrComplete(nextType, nextItemId);
                        });
                    break;
                case DownloadItem.DOWNLOAD_ITEM_TYPE_SEASON_EPISODE:
                    RxUtil.applySchedulers(SeasonEpisodeRepository.Instance.getEpisode(nextItemId, channelId, profileId))
                                        .Subscribe(episode =>
                                        {
                                            // Season episodes also return a pair. Only Item1 is
                                            // used as the video asset in the space check, and both
                                            // items are passed to DownloadNextItem.
                                            RxUtil.applySchedulers(DownloadUtil.GetSeasonEpisodeAssetObservable(episode, isAndroid, osVersion, firebaseToken, channelId))
                                                .Subscribe(tuple =>
                                                {
                                                    var videoAsset = tuple.Item1;
                                                    if (queueHandler != null)
                                                    {
                                                        if (queueHandler.EnoughSpaceForDownload(videoAsset, null))
                                                        {
                                                            CurrentDownloadTitle = episode.name;
                                                            queueHandler.DownloadNextItem(episode, tuple.Item2, videoAsset, channelId);
                                                        }
                                                        else
                                                        {
                                                            OnItemDownloadCancelOrComplete(nextType, nextItemId);
                                                        }
                                                    }
                                                }, error =>
                                                {
                                                    OnItemDownloadCancelOrComplete(nextType, nextItemId);
                                                });
                                        }, error =>
                                        {
                                            OnItemDownloadCancelOrComplete(nextType, nextItemId);
                                        });
                    break;
            }
        }
    }
}
