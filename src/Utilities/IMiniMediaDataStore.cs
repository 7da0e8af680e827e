/*
 * Local store for mini-media episodes and their series. saveEpisode records both image paths along
 * with the episode's PdfItem list; GetPdfs and GetReadableItemLists read by id and channel.
 * Deletion works on one episode at a time or on all of them.
 */
using System;
using System.Reactive;
using System.Collections.Generic;
using Utilities;

namespace Utilities
{
    public interface  IMiniMediaDataStore
    {
        IObservable<Unit> saveEpisode(MiniMediaEpisode episode, string channelId, string episodeImagePath, string seriesImagePath, List<PdfItem> pdfItems);
        IObservable<Series> getSeries(string id, string channelId);
        IObservable<List<MiniMediaEpisode>> getDownloadedEpisodes(string channelId);
        IObservable<List<PdfItem>> GetPdfs(string id, string channelId);
        IObservable<ReadableItemLists> GetReadableItemLists(string id, string channelId);
        IObservable<Unit> DeleteEpisode(MiniMediaEpisode episode, string channelId);
        IObservable<Unit> DeleteAllEpisodes();

    }
}
