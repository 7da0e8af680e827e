/*
 * Serves episode data from SeasonEpisodeDataStore, the local store, and from SeasonEpisodeApi.
 * getEpisode tries the local store first and calls the API only when the store emits null, mapping
 * that result to the presenter form. Every other method passes its arguments on to the data store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Utilities
{
    public class SeasonEpisodeRepository : IEpisodeRepository
    {
        private static SeasonEpisodeRepository instance;
        private SeasonEpisodeDataStore dataStore;

        /// <summary>
        /// Created on the first access and reused after that; the data store is built once in the
        /// private constructor.
        /// </summary>
        public static SeasonEpisodeRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SeasonEpisodeRepository();
                }
                return instance;
            }
        }

        private SeasonEpisodeRepository()
        {
            dataStore = new SeasonEpisodeDataStore();
        }

        public IObservable<SeasonEpisode> getEpisode(string id, string channelId, string profileId = null)
        {
            // The string id is parsed to an int for the local lookup. A non-numeric id throws a
            // FormatException here, before any observable is returned, while the API path keeps
            // the original string.
            return dataStore.getEpisode(Int32.Parse(id), channelId).SelectMany(episode =>
            {
                if (episode == null)
                {
                    return SeasonEpisodeApi.getEpisodeObservable(id, profileId).Select(epNao =>
                    {
                        // The null-conditionals mean that an episode with no nested season or no
                        // posters gives a null season thumb URL instead of throwing.
                        return SeasonEpisodeMapper.networkToPresenter(epNao, epNao.season?.posters?.thumb);
                    });
                }
                else
                {
                    return Observable.Return(episode);
                }
            });
        }

        public IObservable<Unit> saveEpisode(SeasonEpisode episode, string channelId, string episodeThumbPath, string seasonThumbPath)
        {
            return dataStore.saveEpisode(episode, channelId, episodeThumbPath, seasonThumbPath);
        }

        public IObservable<Unit> DeleteEpisode(SeasonEpisode episode, string channelId)
        {
            return dataStore.DeleteEpisode(episode, channelId);
        }

        public IObservable<List<SearchItem>> SearchLocalEpisode(string keyword, string channelId)
        {
            // channelId is expanded into a list by UtilitiesClass.ChannelIdToList before the store
            // search.
            return dataStore.SearchEpisode(keyword, UtilitiesClass.ChannelIdToList(channelId));
        }

        public IObservable<List<bool>> EpisodesAreDownloaded(IEnumerable<SeasonEpisode> episodeList)
        {
            // Only the ids are passed to the store, so the store gets nothing else about each
            // episode.
            var episodeIds = episodeList.Select(episode => episode.id);
            return dataStore.EpisodesAreDownloaded(episodeIds);
        }

        public IObservable<Unit> DeleteAllEpisodes()
        {
            return dataStore.DeleteAllEpisodes();
        }
    }
}
