/*
 * Local store for movies, looked up by id and channel; save and delete both take thumbnail and
 * banner paths, and DeleteAllMovies takes no key.
 */
using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IMovieDataStore
    {
        IObservable<Movie> getMovie(string id, string channelId);      
        IObservable<Unit> saveMovie(Movie movie, string channelId,string thumbPath, string bannerPath);
        IObservable<Unit> DeleteMovie(Movie movie, string channelId, string thumbPath, string bannerPath);
        IObservable<Unit> DeleteAllMovies();
    }
}
