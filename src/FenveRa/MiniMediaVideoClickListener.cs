/*
 * Handles a tap on an episode's video entry. Playback is refused with a go-online dialog when
 * offline mode is on and the mini-media video is not downloaded. Otherwise an analytics event is
 * sent and, for a non-empty id, playback goes to the player utility along with channel, thumbnail,
 * voucher-only flag, registration token and donation info.
 */
using System;
using System.Runtime;
using Android.Views;
using Utilities;

namespace FenveRa
{
    public class MiniMediaVideoClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private NavigationActivity navActivity;
        private MiniMediaEpisode episode;

        public MiniMediaVideoClickListener(NavigationActivity navActivity, MiniMediaEpisode episode)
        {
            this.navActivity = navActivity;
            this.episode = episode;
        }

        public void OnClick(View v)
        {
            // The download check names the MiniMedia video asset type, whereas the audio check
            // takes no type.
            var isAssetDownloaded = AvAssetRepository.Instance.VideoIsDownloaded(episode.id, User.GetCurrentChannelId(), VideoAssetType.MiniMedia);
            var offline = OfflineHelper.IsOfflineMode && !isAssetDownloaded;
            if (offline)
            {
                UtilAndroid.ShowGoOnlineDialog(navActivity, "Title Unavailable", "You have deleted this media. Please connect to the Internet to access it.");
                return;
            }

            AnalyticsAndroid.getInstance().sendEvent(GaEventFactory.getPlayVideoFromSeriesListEvent(episode.name));
            var episodeId = episode.id;
            if (!string.IsNullOrEmpty(episodeId))
            {
                // No asset is fetched in this class; the player utility receives the ids and token
                // directly.
                var registrationToken = FirebaseRegistrationHelper.getRegistrationToken(navActivity);
                bool prdTitleVoucherOnly = episode.series != null && episode.series.voucherOnly == 1;
                AVPlayerUtil.playMiniMediaVideo(navActivity, User.getCurrentChannel().id, episodeId, episode.name,
                    episode.thumbPath.Path, prdTitleVoucherOnly, registrationToken, episode.donationInfo);
            }
        }
    }
}
