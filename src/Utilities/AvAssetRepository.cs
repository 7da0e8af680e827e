/*
 * Single access point for video and audio asset data, preferring the local data store and falling
 * back to the API. Each asset getter first queries the store. If a row exists and the device is
 * online, it also starts a background API call whose result isn't consumed here. If a row exists
 * offline and points at a local file, it records an offline play. It fetches from the API only
 * when no row exists and the device is online. Save and delete calls pass straight to the data
 * store, while DeleteAllAssets removes files on disk before the rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities {
    public class AvAssetRepository : IAvAssetRepository {
        /// <summary>
        /// Created lazily on first Instance access; the private constructor keeps every caller on
        /// this one object and its single data store.
        /// </summary>
        private static AvAssetRepository instance = null;
        private AvAssetDataStore dataStore;
        public static AvAssetRepository Instance {
            get {
                if (instance == null) {
                    instance = new AvAssetRepository();
                }
                return instance;
            }
        }

        private AvAssetRepository() {
            dataStore = new AvAssetDataStore();
        }

        public IObservable<VideoAsset> GetLocalVideoAsset(string id, string channelId, VideoAssetType contentType) {
            return dataStore.getVideoAsset(id, channelId, contentType);
        }

        public IObservable<AudioAsset> GetLocalAudioAsset(string id, string channelId) {
            return dataStore.getAudioAsset(id, channelId);
        }

        public bool VideoIsDownloaded(string id, string channelId, VideoAssetType contentType) {
            // Wait blocks for the store's result; the asset counts as downloaded only when that
            // result is non-null.
            return GetLocalVideoAsset(id, channelId, contentType).Wait() != null;
        }

        public bool AudioIsDownloaded(string id, string channelId) {
            return GetLocalAudioAsset(id, channelId).Wait() != null;
        }

        public IObservable<VideoAsset> getVideoAsset(string episodeId, string channelId, string profileId, VideoAssetType contentType, bool isAndroid, string osVersion, string firebaseToken = null) {
            return GetLocalVideoAsset(episodeId, channelId, contentType)
                .Do(videoAsset => {
                    // Side effects only: Do hands the same value on to SelectMany below.
                    bool hasLocalVl = (videoAsset != null);
                    bool hasInternet = InternetCheck.hasInternet();
                    // A row plus connectivity triggers the background call. An offline play is
                    // recorded only when the row exists, the device is offline and the path is a
                    // local file, so streaming rows saved without a file record nothing.
                    if (hasLocalVl && hasInternet) {
                        // Subscribed on a new thread with no handlers, so it doesn't delay the
                        // returned stream and its response isn't used by this pipeline.
                        ApiUtil.GetApiCallObservable<VideoAssetNetwork>(ApiUrlUtil.VideoAssetUrl(isAndroid, osVersion, channelId, profileId, episodeId, firebaseToken), ErrorHandleType.Ignore)
                        .SubscribeOn(NewThreadScheduler.Default)
                        .Subscribe();//background call to update local vl offline
                    } else if (hasLocalVl && !hasInternet && videoAsset.assetPath.IsLocalFile) {
                        //else no local path due to it's streaming vl
                        OfflineHelper.RecordOfflinePlay(channelId, episodeId, (int)OfflinePlayNetworkType.vl, 0, videoAsset.encrypted); //offline play
                    }
                })
                .SelectMany(videoAsset => {
                    // Trace: row found, emit it. No row and offline, emit null, so subscribers
                    // must handle a null asset. No row and online, fetch the VOD asset from the
                    // API. Connectivity is checked again here rather than reusing the Do step's
                    // value.
                    if (videoAsset != null || (!InternetCheck.hasInternet())) {
                        return Observable.Return(videoAsset);
                    } else {
                        return AvAssetApi.GetVodVideoAsset(isAndroid, osVersion, channelId, profileId, episodeId, firebaseToken);
                    }
                });
        }

        /// <summary>
        /// Audio counterpart of getVideoAsset with the same local-first flow. The background call
        /// passes null where video passes the token, and offline plays use the al network type with
        /// encrypted fixed to false.
        /// </summary>
        public IObservable<AudioAsset> getAudioAsset(string id, string channelId, string profileId, bool isAndroid, string osVersion) {
            return GetLocalAudioAsset(id, channelId)
                .Do(audioAsset => {
                    bool hasLocalAl = (audioAsset != null);
                    bool hasInternet = InternetCheck.hasInternet();
                    if (hasLocalAl && hasInternet) {
                        ApiUtil.GetApiCallObservable<AudioAssetNetwork>(ApiUrlUtil.AudioAssetUrl(isAndroid, osVersion, channelId, profileId, id, null), ErrorHandleType.Ignore)
                        .SubscribeOn(NewThreadScheduler.Default)
                        .Subscribe(); //background call to update local al offline
                    } else if (hasLocalAl && !hasInternet && audioAsset.assetPath.IsLocalFile) {
                        OfflineHelper.RecordOfflinePlay(channelId, id, (int)OfflinePlayNetworkType.al, 0, false); //offline play
                    }
                })
                .SelectMany(audioAsset => {
                    if (audioAsset != null || (!InternetCheck.hasInternet())) {
                        return Observable.Return(audioAsset);
                    } else {
                        return AvAssetApi.GetVodAudioAsset(id, channelId, profileId, isAndroid, osVersion);
                    }
                });
        }

        public IObservable<Unit> saveVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType) {
            return dataStore.saveVideoAsset(asset, id, channelId, filePath, contentType);
        }

        public IObservable<Unit> saveAudioAsset(AudioAsset asset, string id, string channelId, string filePath) {
            return dataStore.saveAudioAsset(asset, id, channelId, filePath);
        }

        public IObservable<Unit> DeleteVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType) {
            return dataStore.DeleteVideoAsset(asset, id, channelId, filePath, contentType);
        }

        public IObservable<Unit> DeleteAudioAsset(AudioAsset asset, string id, string channelId, string filePath) {
            return dataStore.DeleteAudioAsset(asset, id, channelId, filePath);
        }

        /// <summary>
        /// Order matters: files are deleted eagerly while this method runs, before the returned
        /// observable is even subscribed; the rows are removed only by that observable.
        /// </summary>
        public IObservable<Unit> DeleteAllAssets() {
            IObservable<List<VideoAssetLocal>> allVideoAssets = dataStore.GetAllDownloadedVideoAssets();
            IObservable<List<AudioAssetLocal>> allAudioAssets = dataStore.GetAllDownloadedAudioAssets();

            (List<VideoAssetLocal>, List<AudioAssetLocal>) tuple = allVideoAssets.Zip(allAudioAssets, (v, a) => (v, a)).Wait();
            List<VideoAssetLocal> allVideos = tuple.Item1;
            List<AudioAssetLocal> allAudios = tuple.Item2;

            foreach (VideoAssetLocal item in allVideos) {
                string path = item.assetFilePath;
                // Paths with no file on disk are skipped; their rows are still removed by
                // DeleteAllAssets below.
                if (File.Exists(path)) {
                    Console.WriteLine("deleting " + path);
                    File.Delete(path);
                }
            }
            
            foreach (AudioAssetLocal item in allAudios) {
                string path = item.assetFilePath;
                if (File.Exists(path)) {
                    Console.WriteLine("deleting " + path);
                    File.Delete(path);
                }
            }
            return dataStore.DeleteAllAssets();

        }
    }
}
