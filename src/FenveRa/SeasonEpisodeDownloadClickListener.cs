/*
 * Handles the download button for a season episode. OnClick passes the click to the base
 * DownloadClickListener only once the user is logged in. The overrides supply the checks, the
 * asset and the start, queue and cancel steps. The asset is the episode's video asset paired with
 * its season; ValidateDownload and StartDownload read it from downloadAsset, so it must already be
 * fetched. The static Callback builds the button callback from the episode's file path and a
 * delete listener.
 */
using System;
using System.Reactive.Linq;
using Android.Views;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Downloads a season's episode with its season's artwork, as a movie downloads.
    /// </summary>
    public class SeasonEpisodeDownloadClickListener : DownloadClickListener<(VideoAsset, Season)>
    {
        readonly SeasonEpisode episode;
        /// <summary>
        /// Set when a download starts; CancelDownload does nothing before then.
        /// </summary>
        SeasonEpisodeDownloader downloader;

        public SeasonEpisodeDownloadClickListener(NavigationActivity navActivity, SeasonEpisode episode) : base(navActivity)
        {
            this.episode = episode;
        }

        public static DownloadButtonCallback Callback(NavigationActivity navActivity, SeasonEpisode episode, string channelId)
        {
            return new DownloadButtonCallback(navActivity, PathUtil.GetEpisodeVideoFilePath(channelId, "season", episode.id), () => new SeasonEpisodeDeleteListener(navActivity, episode));
        }

        public override DownloadValidateResult ValidateDownload()
        {
            // The checks run in this order, so an episode already queued reports IN_THE_QUEUE
            // before restrictions, DRM, an existing file or free space are looked at.
            if (navActivity.ItemIsDownloadingOrInQueue(DownloadItem.DOWNLOAD_ITEM_TYPE_SEASON_EPISODE, episode.id))
                return DownloadValidateResult.IN_THE_QUEUE;
            // Blocks the calling thread until the restriction check returns its last value; true
            // means restricted.
            if (new VideoContentRestrictionValidator(User.getCurrentProfileId(), User.getUserId(), episode.insights).getContentRestrictions().Wait())
                return DownloadValidateResult.CONTENT_RESTRICTED;
            var asset = downloadAsset.Item1;
            if (asset.drm != null)
                return DownloadValidateResult.HAS_DRM;
            // A path that already points to a local file means the episode is on the device.
            if (asset.assetPath.type == FilePathType.File)
                return DownloadValidateResult.ALREADY_DOWNLOADED;
            // Free space is checked against the asset's own path.
            return UtilAndroid.NotEnoughSpaceForDownload(asset.assetPath.Path) ? DownloadValidateResult.NOT_ENOUGH_SPACE : DownloadValidateResult.OK;
        }

        public override IObservable<(VideoAsset, Season)> GetAssetObservable()
        {
            var regToken = FirebaseRegistrationHelper.getRegistrationToken(navActivity);
            // The request carries the registration token, the OS version and the current channel.
            return DownloadUtil.GetSeasonEpisodeAssetObservable(episode, true, UtilAndroid.getOsVersion(), regToken, User.GetCurrentChannelId());
        }

        public override void StartDownload(View downloadButton)
        {
            // A new callback tied to the pressed button and a new downloader are made for each
            // start.
            var callback = Callback(navActivity, episode, channelId);
            callback.DownloadButton = downloadButton;
            downloader = new SeasonEpisodeDownloader(callback);
            downloader.download(episode, downloadAsset.Item2, downloadAsset.Item1, channelId);
        }

        public override void CancelDownload()
        {
            downloader?.CancelDownload();
        }

        public override void QueueDownload()
        {
            base.QueueDownload();
            // The queue entry shows the episode's name and its season thumbnail, or no image when
            // the season has none.
            navActivity.OnItemPutInQueue(DownloadItem.DOWNLOAD_ITEM_TYPE_SEASON_EPISODE, episode.id, episode.name, episode.seasonThumbPath?.url);
        }

        public override void OnClick(View v)
        {
            if (LoginHelper.IsLoggedInOrPopDialog(navActivity, Constants.LOGIN_TO_DOWNLOAD_MESSAGE))
                base.OnClick(v);
        }
    }
}
