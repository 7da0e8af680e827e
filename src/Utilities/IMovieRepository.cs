/*
 * GetMovie's profile defaults to null, saveMovie stores the image paths, and MovieIsDownloaded
 * answers synchronously with a bool.
 */
using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IMovieRepository
    {
        IObservable<Movie> GetMovie(string id, string channelId, string profileId = null);
        IObservable<Unit> saveMovie(Movie translation, string channelId, string thumbPath, string bannerPath);
        bool MovieIsDownloaded(string id, string channelId);
    }
}
