/*
 * Supplies the user's library as one LibraryItems value of movies, seasons and series. Downloaded
 * titles come from a single LibraryDataStore owned by the shared instance. When online, they are
 * merged with the network entitlements, so an entitled title that is also downloaded appears only
 * as its downloaded entry.
 */
using System;
using System.Reactive.Linq;
using System.Linq;
using System.Collections.Generic;

namespace Utilities
{
    public class LibraryRepository
    {
        static LibraryRepository instance;
        
        ILibraryDataStore dataStore;

        /// <summary>
        /// Created on first access and reused afterwards; the constructor is private, so this is
        /// the only way to get a repository.
        /// </summary>
        public static LibraryRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LibraryRepository();
                }
                return instance;
            }
        }
            
        LibraryRepository()
        {
            dataStore = new LibraryDataStore();
        }
            
        public IObservable<LibraryItems> getLibraryItems(string userId, string profileId, string channelId)
        {
            var source = getDownloadedLibraryItems(channelId);
            // Connectivity is checked when this method is called, not when the observable is
            // subscribed.
            if (InternetCheck.hasInternet())
            {
                var sourceNetwork = LibraryApi.getEntitlements(userId, profileId, channelId);
                return Observable.Zip(source, sourceNetwork, (titles, entitlements) =>
                {
                    // Iterates a ToList copy because calling Remove on the list being enumerated
                    // would throw. Example: downloaded movies [A] and entitled [A, B] leave
                    // entitlements [B], so the result is [A, B] with A being the downloaded entry.
                    foreach (var entitlementMovie in entitlements.movies.ToList())
                    {
                        if (titles.movies.Exists(dlMovie => dlMovie.id == entitlementMovie.id))
                        {
                            entitlements.movies.Remove(entitlementMovie);
                        }
                    }
                    foreach (var entitlementSeason in entitlements.seasons.ToList())
                    {
                        if (titles.seasons.Exists(dlSeason => dlSeason.id == entitlementSeason.id))
                        {
                            entitlements.seasons.Remove(entitlementSeason);
                        }
                    }
                    foreach (var entitlementSeries in entitlements.media.ToList())
                    {
                        if (titles.media.Exists(dlSeries => dlSeries.id == entitlementSeries.id))
                        {
                            entitlements.media.Remove(entitlementSeries);
                        }
                    }
                    // Appends to and returns the downloaded lists themselves, so the zipped
                    // downloaded LibraryItems is modified in place.
                    titles.movies.AddRange(entitlements.movies);
                    titles.seasons.AddRange(entitlements.seasons);
                    titles.media.AddRange(entitlements.media);
                    return new LibraryItems
                    {
                        movies = titles.movies,
                        seasons = titles.seasons,
                        media = titles.media
                    };
                });
            }
            else
            {
                return source;
            }
        }

        public IObservable<LibraryItems> getDownloadedLibraryItems(string channelId)
        {
            var sourceMovies = dataStore.getDownloadedMovies(channelId);
            var sourceSeasons = dataStore.getDownloadedSeasons(channelId);
            var sourceSeries = dataStore.getDownloadedSeries(channelId);
            // Zip emits once all three store observables have produced a value, pairing them in
            // order.
            return Observable.Zip(sourceMovies, sourceSeasons, sourceSeries, (movies, seasons, series) =>
            {
                return new LibraryItems { movies = movies, seasons = seasons, media = series };
            });
        }

        // Add any more cases to this here, if you add more nested items
        public IObservable<bool> NothingWasDownloaded(string channelId)
        {
            // True when the item set is null or each of the three lists is null or empty; a single
            // downloaded title of any kind makes it false.
            return getDownloadedLibraryItems(channelId).Select(libraryItems =>
            {
                if (libraryItems == null ||
                   (libraryItems.movies == null || libraryItems.movies.Count == 0) &&
                   (libraryItems.seasons == null || libraryItems.seasons.Count == 0) &&
                   (libraryItems.media == null || libraryItems.media.Count == 0))
                {
                    return true;
                }
                return false;
            });
        }
    }
   
}
