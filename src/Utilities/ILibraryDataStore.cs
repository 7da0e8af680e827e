/*
 * Lists downloaded movies, seasons or series for a channel, each as a list of LibraryItem.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    public interface ILibraryDataStore
    {
        IObservable<List<LibraryItem>> getDownloadedMovies(string channelId);
        IObservable<List<LibraryItem>> getDownloadedSeasons(string channelId);
        IObservable<List<LibraryItem>> getDownloadedSeries(string channelId);
    }
}
