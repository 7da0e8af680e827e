/*
 * Local store for season episodes, looked up by an int id and channel; saving also records the
 * episode and season thumbnail paths.
 */
using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IEpisodeDataStore
    {
        IObservable<SeasonEpisode> getEpisode(int id, string channelId);
        IObservable<Unit> saveEpisode(SeasonEpisode episode, string channelId, string episodeThumbPath,string seasonThumbPath);
        IObservable<Unit> DeleteEpisode(SeasonEpisode episode, string channelId);
    }
}
