/*
 * Extends IDeviceInfo with download queue hooks: a DownloadNextItem overload for each of
 * mini-media episodes, movies and season episodes, a space check whose audio asset is optional,
 * and AllDownloadComplete.
 */
using Utilities;

namespace Utilities
{
    /// <summary>
    /// interface to handle downloads
    /// </summary>
    public interface IDownloadQueueHandler: IDeviceInfo
    {
        string GetChannelId();

        void AllDownloadComplete();

        void DownloadNextItem(MiniMediaEpisode episode, VideoAsset video, AudioAsset audio, string channelId);

        void DownloadNextItem(Movie movie, VideoAsset video, string channelId);

        void DownloadNextItem(SeasonEpisode episode, Season season, VideoAsset video, string channelId);

        bool EnoughSpaceForDownload(VideoAsset videoAsset, AudioAsset audioAsset = null);
    }
}
