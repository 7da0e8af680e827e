/*
 * Handles a tap on an episode's audio entry. When offline mode is on and the audio is not
 * downloaded, it shows a go-online dialog and stops. Otherwise it logs an analytics event,
 * requests the audio asset for the current channel and profile, and passes the asset's path
 * details to the audio player. Request failures go to the shared unauthorized/forbidden handler.
 */
using System;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Newtonsoft.Json.Linq;
using Utilities;

namespace FenveRa
{
    public class MiniMediaAudioClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private NavigationActivity navActivity;
        private MiniMediaEpisode episode;

        public MiniMediaAudioClickListener(NavigationActivity navActivity, MiniMediaEpisode episode)
        {
            this.navActivity = navActivity;
            this.episode = episode;
        }

        public void OnClick(View v)
        {
            var isAssetDownloaded = AvAssetRepository.Instance.AudioIsDownloaded(episode.id, User.GetCurrentChannelId());
            // Offline mode alone does not block playback: a downloaded copy still plays, so the
            // dialog appears only when offline mode is on and no local audio exists.
            var offline = OfflineHelper.IsOfflineMode && !isAssetDownloaded;
            if (offline)
            {
                UtilAndroid.ShowGoOnlineDialog(navActivity, "Title Unavailable", "You have deleted this media. Please connect to the Internet to access it.");
                return;
            }


            AnalyticsAndroid.getInstance().sendEvent(GaEventFactory.getPlayAudioFromSeriesListEvent(episode.name));
            var episodeId = episode.id;
            // A null or empty id ends the tap here, after the analytics event has already been
            // sent, so nothing plays.
            if (!string.IsNullOrEmpty(episodeId))
            {
                var channel = User.getCurrentChannel();
                AvAssetRepository.Instance.getAudioAsset(episodeId, channel.id, User.getCurrentProfileId(), true, UtilAndroid.getOsVersion())
                    .applySchedulers()
                    .Subscribe((audioAsset) =>
                    {
                        // A null asset that arrives without an error is handled apart from request
                        // failures and never reaches the player.
                        if (audioAsset == null)
                        {
                            UtilAndroid.HandleAssetIsNull(navActivity);
                            return;
                        }

                        // present AudioPlayer
                        AVPlayerUtil.playAudio(navActivity, new AudioPlayModel
                        {
                            episode = episode,
                            filePathType = audioAsset.assetPath.type,
                            contentUrl = audioAsset.assetPath.url,
                            contentFilePath = audioAsset.assetPath.filePath,
                            thumbUrl = episode.series?.thumbPath?.Path
                        });

                    }, ex =>
                    {
                        // `as` yields null when the failure is not an ApiException, and that null
                        // still goes to the handler. The voucher-only flag is true only when the
                        // series exists and voucherOnly equals 1.
                        ApiException apiEx = ex as ApiException;
                        var prdTitleVoucherOnly = episode.series != null && episode.series.voucherOnly == 1;
                        UtilAndroid.HandleUnauthorizeOrForbiddenError(navActivity, prdTitleVoucherOnly, apiEx);
                    });
            }
        }
    }
}
