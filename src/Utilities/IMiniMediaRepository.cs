/*
 * Repository for mini-media episodes and series; the saveEpisode, DeleteEpisode and
 * DeleteAllEpisodes signatures match IMiniMediaDataStore's.
 */
using System;
using System.Reactive;
using System.Collections.Generic;
using Utilities;

namespace Utilities
{
    public interface IMiniMediaRepository
    {
        IObservable<Unit> saveEpisode(MiniMediaEpisode episode, string channelId, string episodeImagePath, string seriesImagePath, List<PdfItem> pdfItems);
        /// <summary>
        /// Takes the series id, then the profile, then the channel; all three are strings, so
        /// swapping them still compiles.
        /// </summary>
        IObservable<Series> getSeries(string seriesId, string profileId, string channelId);
        IObservable<List<PdfItem>> GetLocalPdfs(string id, string channelId);
        /// <summary>
        /// Returns a bool synchronously, unlike the observable members.
        /// </summary>
        bool PdfIsDownloaded(string id, string channelId);
        IObservable<List<MiniMediaEpisode>> getLatestEpisodes(string channelId);
        IObservable<List<MiniMediaEpisode>> getDownloadedEpisodes(string channelId);
        IObservable<Unit> DeleteEpisode(MiniMediaEpisode episode, string channelId);
        IObservable<Unit> DeleteAllEpisodes();
    }
}
