/*
 * getEpisode takes a string id and an optional profile, while IEpisodeDataStore uses an int id.
 */
using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IEpisodeRepository
    {
        IObservable<SeasonEpisode> getEpisode(string id, string channelId, string profileId = null);
        IObservable<Unit> saveEpisode(SeasonEpisode episode, string channelId, string episodeThumbPath,string seasonThumbPath);
    }
}
