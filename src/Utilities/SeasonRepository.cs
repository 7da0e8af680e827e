/*
 * Serves season data from SeasonApi or SeasonDataStore. getSeasonData picks the source from the
 * connectivity check at the moment it is called: the API when online, the local store otherwise.
 * Neither path falls back to the other. Search, save and delete always go to the store, and
 * getSingleSeriesId always goes to the API.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;

namespace Utilities
{
    // Singleton - Abstract the underlying dataSource for Season,
    //             if netWork is connected, it will pull data from ISeasonApi, and it will pull data from ISeasonDataSource.
    public class SeasonRepository : ISeasonRepository
    {
        private static SeasonRepository instance;

        private SeasonDataStore dataStore;

        /// <summary>
        /// Created on the first access and reused after that.
        /// </summary>
        public static SeasonRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SeasonRepository();
                }
                return instance;
            }
        }

        private SeasonRepository()
        {
            dataStore = new SeasonDataStore();
        }

        /// <summary>
        /// The connectivity check runs when this method is called, not when the observable is
        /// subscribed. On the offline path a non-numeric id throws a FormatException from
        /// Int32.Parse, while the online path passes the string through unchanged.
        /// </summary>
        public IObservable<Season> getSeasonData(string id, string channelId, string profileId)
        {
            if (InternetCheck.hasInternet())
            {
                return SeasonApi.getSeasonDataObservable(id, profileId);
            }
            else
            {
                return dataStore.getSeason(Int32.Parse(id), channelId);
            }
        }

        public IObservable<List<SearchItem>> SearchLocalSeason(string keyword, string channelId)
        {
            // channelId is expanded into a list by UtilitiesClass.ChannelIdToList before the store
            // search.
            return dataStore.SearchSeason(keyword, UtilitiesClass.ChannelIdToList(channelId));
        }

        public IObservable<string> getSingleSeriesId(string channelId)
        {
            return SeasonApi.getSingleSeriesIdObservable(channelId);
        }

        public IObservable<Unit> saveSeason(Season season, string channelId, string thumbPath, string bannerPath)
        {
            return dataStore.saveSeason(season, channelId, thumbPath, bannerPath);
        }

        /// <summary>
        /// The image paths are passed along with the season so the store receives them together.
        /// </summary>
        public IObservable<Unit> deleteSeason(Season season, string channelId, string thumbPath, string bannerPath)
        {
            return dataStore.deleteSeason(season, channelId, thumbPath, bannerPath);
        }

        public IObservable<Unit> DeleteAllSeasons()
        {
            return dataStore.DeleteAllSeasons();
        }
    }
}
