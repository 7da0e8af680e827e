using System;
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using Utilities;

namespace FenveRa
{
    public static class AVPlayerUtil
    {
        public static void playVideo(Activity activity, VideoAsset asset, string name, string episodeId = null, DonationInfo donationInfo = null)
        {
            var intent = new Intent(activity, typeof(ExoPlayerActivity));
            intent.PutExtra(ExoPlayerActivity.EXTRA_ASSET, JsonConvert.SerializeObject(asset));
            intent.PutExtra(ExoPlayerActivity.EXTRA_NAME, name);
            intent.PutExtra(ExoPlayerActivity.EXTRA_EPISODE_ID, episodeId);
            if (donationInfo != null)
            {
                intent.PutExtra(ConstAndroid.PLAYER_DONATE_MESSAGE, donationInfo.message);
                intent.PutExtra(ConstAndroid.PLAYER_DONATE_BUTTON_TEXT, donationInfo.buttonName);
                intent.PutExtra(ConstAndroid.PLAYER_DONATE_APPEAL_ID, donationInfo.appealId);
            }
            activity.StartActivity(intent);
        }

        public static void playMiniMediaVideo(NavigationActivity navActivity, string channelId, string episodeId, string name, string thumbUrl, bool voucherOnly, string registrationToken, DonationInfo donationInfo)
        {
            AvAssetRepository.Instance.getVideoAsset(episodeId, channelId, User.getCurrentProfileId(), VideoAssetType.MiniMedia, true, UtilAndroid.getOsVersion(), registrationToken)
                .applySchedulers()
                .Subscribe(asset =>
                {
                    if (asset == null)
                        UtilAndroid.HandleAssetIsNull(navActivity);
                    else
                        playVideo(navActivity, asset, name, episodeId, donationInfo);
                }, ex => UtilAndroid.HandleUnauthorizeOrForbiddenError(navActivity, voucherOnly, ex as ApiException));
        }

        public static void playAudio(NavigationActivity navActivity, AudioPlayModel model)
        {
            var state = AudioPlayState.getInstance();
            state.title = model.episode.name;
            state.author = model.episode.author;
            state.thumbUrl = model.thumbUrl;
            var path = new FilePath { type = model.filePathType, url = model.contentUrl, filePath = model.contentFilePath };
            playVideo(navActivity, new VideoAsset { name = model.episode.name, assetPath = path }, model.episode.name, model.episode.id, model.episode.donationInfo);
        }
    }

    public class AudioPlayModel
    {
        public MiniMediaEpisode episode;
        public FilePathType filePathType;
        public string contentUrl, contentFilePath, thumbUrl;
    }

    public class AudioPlayState
    {
        static readonly AudioPlayState instance = new AudioPlayState();
        public string title, author, thumbUrl;

        public static AudioPlayState getInstance() => instance;
    }
}
