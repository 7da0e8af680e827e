/*
 * Routes download-queue callbacks to OfflineHelper and to the downloader classes. Queue lookups
 * and new entries go to the activity's OfflineHelper instance, with the current channel added when
 * an item is queued. Each DownloadNextItem overload builds the downloader for its media kind, with
 * a callback bound to this activity, and starts it at once. EnoughSpaceForDownload checks only the
 * assets it is given.
 */
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The download queue's host: it answers for the current channel and starts the next queued download.
    /// </summary>
    public partial class NavigationActivity : IDownloadQueueHandler
    {
        public bool ItemIsDownloadingOrInQueue(int downloadItemType, string downloadItemId)
        {
            return OfflineHelper.GetInstance(this).ItemIsDownloadingOrInQueue(downloadItemType, downloadItemId);
        }

        public void OnItemPutInQueue(int downloadItemType, string downloadItemId, string title, string thumbnailUrl)
        {
            // The channel id comes from GetChannelId at the moment of queueing, not from the
            // caller.
            OfflineHelper.GetInstance(this).OnItemPutInQueue(downloadItemType, downloadItemId, GetChannelId(), title, thumbnailUrl);
        }

        public string GetChannelId()
        {
            return User.GetCurrentChannelId();
        }

        public void AllDownloadComplete()
        {
        }

        public void DownloadNextItem(MiniMediaEpisode episode, VideoAsset video, AudioAsset audio, string channelId)
        {
            // The downloader takes audio before video, the reverse of this method's parameter
            // order.
            new MiniMediaEpisodeDownloader(MiniMediaDownloadClickListener.Callback(this, episode, channelId)).download(episode, audio, video, channelId);
        }

        public void DownloadNextItem(Movie movie, VideoAsset video, string channelId)
        {
            new MovieDownloader(new MovieDownloadCallback(this, movie)).download(movie, video, channelId);
        }

        public void DownloadNextItem(SeasonEpisode episode, Season season, VideoAsset video, string channelId)
        {
            new SeasonEpisodeDownloader(SeasonEpisodeDownloadClickListener.Callback(this, episode, channelId)).download(episode, season, video, channelId);
        }

        public bool EnoughSpaceForDownload(VideoAsset videoAsset, AudioAsset audioAsset = null)
        {
            // A null asset counts as fitting, so two nulls give true. Each asset that is given
            // must pass UtilAndroid's space check for its own path.
            return (videoAsset == null || !UtilAndroid.NotEnoughSpaceForDownload(videoAsset.assetPath.Path))
                && (audioAsset == null || !UtilAndroid.NotEnoughSpaceForDownload(audioAsset.assetPath.Path));
        }
    }
}
