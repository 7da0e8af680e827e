/*
 * Wraps one MovieDataStore behind a lazily created singleton and passes local save, delete, search
 * and lookup calls straight to it. GetMovie chooses its source on each call: online it fetches
 * from MovieApi and maps the result to Movie, offline it reads the copy stored for the channel.
 */
namespace Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Disposables;
    using System.Reactive.Subjects;
	using SQLite;

	public class MovieRepository : IMovieRepository
	{
		private static MovieRepository instance = null;
		private readonly MovieDataStore dataStore;

		public static MovieRepository Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MovieRepository();
				}
				return instance;
			}
		}

		private MovieRepository()
		{
			dataStore = new MovieDataStore();
		}

		public IObservable<Unit> saveMovie(Movie movie, string channelId, string thumbPath, string bannerPath)
		{
			return dataStore.saveMovie(movie, channelId, thumbPath, bannerPath);
		}

		public IObservable<Unit> DeleteMovie(Movie movie, string channelId, string thumbPath, string bannerPath)
        {
			return dataStore.DeleteMovie(movie, channelId, thumbPath, bannerPath);
		}

		public IObservable<Unit> DeleteAllMovies()
		{
			return dataStore.DeleteAllMovies();
		}

		public IObservable<List<SearchItem>> SearchLocalMovie(string keyword, string channelId)
		{
			return dataStore.SearchMovie(keyword, UtilitiesClass.ChannelIdToList(channelId));
		}

		public IObservable<Movie> GetLocalMovie(string id, string channelId)
		{
			return dataStore.getMovie(id, channelId);
		}

		public bool MovieIsDownloaded(string id, string channelId)
		{
			// Wait blocks the caller until the lookup completes and returns its last value, so the
			// result is true only when that value is non-null; an empty sequence makes Wait throw
			// instead of returning false.
			return GetLocalMovie(id, channelId).Wait() != null;
		}

		public IObservable<Movie> GetMovie(string id, string channelId, string profileId = null)
		{
			if (InternetCheck.hasInternet())
			{
				// profileId is used only on this network path; the offline lookup ignores it.
				return MovieApi.GetMovieObservable(id, profileId)
						.Select(MovieMapper.NetworkToMovie);
			}
			else
			{
				return dataStore.getMovie(id, channelId);
			}
		}
	}
}
