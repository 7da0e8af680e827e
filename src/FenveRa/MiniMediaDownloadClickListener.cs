/*
 * Download-button logic for one mini-media episode, filling in the steps of the generic
 * DownloadClickListener. A click first requires a logged-in user. The base class supplies
 * navActivity, channelId and downloadAsset; downloadAsset is the tuple that GetAssetObservable
 * produces. ValidateDownload and StartDownload read downloadAsset, so they rely on it being set.
 * The downloader made by StartDownload is kept so that CancelDownload can stop it.
 */
using System;
using System.Reactive;
using Android.Views;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Downloads a mini-media episode with its audio, video and documents once the documents' access check passes.
    /// </summary>
    public class MiniMediaDownloadClickListener : DownloadClickListener<(VideoAsset, AudioAsset, Unit)>
    {
        readonly MiniMediaEpisode episode;
        MiniMediaEpisodeDownloader downloader;

        public MiniMediaDownloadClickListener(NavigationActivity navActivity, MiniMediaEpisode episode) : base(navActivity)
        {
            this.episode = episode;
        }

        /// <summary>
        /// Voucher-only when the episode's series has the flag set to 1; an episode without a
        /// series is never voucher-only.
        /// </summary>
        protected override bool voucherOnly => episode.series != null && episode.series.voucherOnly == 1;

        public static DownloadButtonCallback Callback(NavigationActivity navActivity, MiniMediaEpisode episode, string channelId)
        {
            // The callback is given the episode's audio file path for this channel and a factory
            // that makes this episode's delete listener.
            return new DownloadButtonCallback(navActivity, PathUtil.GetAudioFilePath(channelId, episode.id, false), () => new MiniMediaDeleteListener(navActivity, episode));
        }

        public override DownloadValidateResult ValidateDownload()
        {
            // The checks run in this order, and the first one that matches decides: already
            // queued, then already stored for the channel, then DRM on the fetched video.
            if (navActivity.ItemIsDownloadingOrInQueue(Constants.MIN, episode.id))
                return DownloadValidateResult.IN_THE_QUEUE;
            if (MiniMediaRepository.Instance.MiniMediaIsDownloaded(episode.id, channelId))
                return DownloadValidateResult.ALREADY_DOWNLOADED;
            // A missing video asset (Item1 null) counts as having no DRM, so it passes.
            return downloadAsset.Item1?.drm != null ? DownloadValidateResult.HAS_DRM : DownloadValidateResult.OK;
        }

        public override IObservable<(VideoAsset, AudioAsset, Unit)> GetAssetObservable()
        {
            // The push registration token and the OS version are sent with the asset request.
            var regToken = FirebaseRegistrationHelper.getRegistrationToken(navActivity);
            return DownloadUtil.GetMiniMediaAssetPdfObservable(episode, true, UtilAndroid.getOsVersion(), regToken, User.GetCurrentChannelId());
        }

        public override void StartDownload(View downloadButton)
        {
            var callback = Callback(navActivity, episode, channelId);
            // The button is attached to the callback before the downloader is built, so the
            // callback has it from the start.
            callback.DownloadButton = downloadButton;
            downloader = new MiniMediaEpisodeDownloader(callback);
            // In the fetched tuple, video is Item1 and audio is Item2; download takes them in the
            // opposite order, audio first.
            downloader.download(episode, downloadAsset.Item2, downloadAsset.Item1, channelId);
        }

        public override void CancelDownload()
        {
            // Does nothing when no download was started here.
            downloader?.CancelDownload();
        }

        public override void QueueDownload()
        {
            base.QueueDownload();
            navActivity.OnItemPutInQueue(Constants.MIN, episode.id, episode.name, episode.thumbPath?.url);
        }

        public override void OnClick(View v)
        {
            // When nobody is logged in, the login prompt is shown and the download flow does not
            // start.
            if (LoginHelper.IsLoggedInOrPopDialog(navActivity, Constants.LOGIN_TO_DOWNLOAD_MESSAGE))
                base.OnClick(v);
        }
    }
}
