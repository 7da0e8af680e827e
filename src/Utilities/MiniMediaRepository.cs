/*
 * Single access point for mini-media episode and series data, choosing between MiniMediaApi and
 * the local MiniMediaDataStore. Reads with both sources check InternetCheck.hasInternet at call
 * time: the API when online, the store when offline. Local-only reads, saves and deletes go
 * straight to the store. The two downloaded checks block on the store's first result.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json.Linq;


namespace Utilities {
    public class MiniMediaRepository : IMiniMediaRepository {
        /// <summary>
        /// Created lazily on first Instance access; the private constructor makes every caller
        /// share this object and its store.
        /// </summary>
        private static MiniMediaRepository instance = null;
        private MiniMediaDataStore dataStore;
        public static MiniMediaRepository Instance {
            get {
                if (instance == null) {
                    instance = new MiniMediaRepository();
                }
                return instance;
            }
        }

        private MiniMediaRepository() {
            dataStore = new MiniMediaDataStore();
        }

        public IObservable<Unit> saveEpisode(MiniMediaEpisode episode, string channelId, string episodeImagePath, string seriesImagePath, List<PdfItem> pdfItems) {
            return dataStore.saveEpisode(episode, channelId, episodeImagePath, seriesImagePath, pdfItems);
        }

        public IObservable<Series> getSeries(string seriesId, string profileId, string channelId) {
            return InternetCheck.hasInternet()
                ? MiniMediaApi.getSeriesObservable(seriesId, profileId).Select(SeriesMapper.NetworkToSeries) // has internet
                : dataStore.getSeries(seriesId, channelId); // no internet
        }

        public IObservable<MiniMediaEpisode> GetMiniMediaEpisodeFromApi(string episodeId, string profileId) {
            // Offline this completes without emitting, so subscribers see no episode at all rather
            // than null or an error.
            return InternetCheck.hasInternet()
                ? MiniMediaApi.GetEpisodeObservable(episodeId, profileId)
                    .Select(MiniMediaEpisodeMapper.NetworkToMiniMediaEpisode) // has internet
                : Observable.Empty<MiniMediaEpisode>(); // no internet : no MM, rely on getting from AVAsset
        }

        public IObservable<List<SearchItem>> SearchLocalMiniMedia(string keyword, string channelId) {
            // The single channel id is turned into a list by ChannelIdToList, the form the store
            // search takes.
            return dataStore.SearchMiniMedia(keyword, UtilitiesClass.ChannelIdToList(channelId));
        }

        public IObservable<List<PdfItem>> GetLocalPdfs(string id, string channelId) {
            return dataStore.GetPdfs(id, channelId);
        }

        public IObservable<ReadableItemLists> GetLocalReadableItemLists(string id, string channelId) {
            return dataStore.GetReadableItemLists(id, channelId);
        }

        public IObservable<List<MiniMediaEpisode>> getLatestEpisodes(string channelId) {
            // Always queries the API, with no connectivity check, and maps each network episode in
            // order to the in-app model.
            return MiniMediaApi.getLatestEpisodesObservables(channelId)
                .Select(episodes => {
                    List<MiniMediaEpisode> local = new List<MiniMediaEpisode>();
                    foreach (MiniMediaEpisodeNetwork e in episodes) {
                        local.Add(MiniMediaEpisodeMapper.NetworkToMiniMediaEpisode(e));
                    }
                    return local;
                });
        }

        public IObservable<List<MiniMediaEpisode>> getDownloadedEpisodes(string channelId) {
            return dataStore.getDownloadedEpisodes(channelId);
        }

        public IObservable<Unit> DeleteEpisode(MiniMediaEpisode episode, string channelId) {
            return dataStore.DeleteEpisode(episode, channelId);
        }
        
        public IObservable<Unit> DeleteAllEpisodes() {
            return dataStore.DeleteAllEpisodes();
        }

        public static IObservable<string> getShareUrl(string channelId, string episodeId) {
            // Offline, no API call is made; the value comes from the local lambda instead.
            return InternetCheck.hasInternet()
                ? MiniMediaApi.getShareUrl(channelId, episodeId)
                : ObservableUtil.Create<string>(() => {
                    return "";
                });
        }

        public bool PdfIsDownloaded(string id, string channelId) {
            // FirstAsync().Wait() blocks for the first list emitted; the result is true only when
            // that list is non-null and has at least one item.
            List<PdfItem> savedPdfItems = GetLocalPdfs(id, channelId).FirstAsync().Wait();
            return savedPdfItems != null && savedPdfItems.Count > 0;
        }
        
        public bool MiniMediaIsDownloaded(string episodeId, string channelId) {
            // Blocks for the store's first result; a null episode means nothing is saved for this
            // id and channel.
            MiniMediaEpisode episode = dataStore.getMiniMediaEpisode(episodeId, channelId).FirstAsync().Wait();
            return episode != null;
        }
    }

}
