using System;
using Android.Content;
using Android.Views;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Shares an episode's link through the device's share sheet; offline there is no link and nothing is shared.
    /// </summary>
    public class MiniMediaShareClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private NavigationActivity navActivity;
        private MiniMediaEpisode episode;

        public MiniMediaShareClickListener(NavigationActivity navActivity, MiniMediaEpisode episode)
        {
            this.navActivity = navActivity;
            this.episode = episode;
        }

        public void OnClick(View v)
        {
            MiniMediaRepository.getShareUrl(User.GetCurrentChannelId(), episode.id).applySchedulers().Subscribe(url =>
            {
                if (!string.IsNullOrEmpty(url))
                {
                    navActivity.StartActivity(new Intent(Intent.ActionSend).PutExtra(Intent.ExtraText, episode.name + " " + url).SetType("text/plain"));
                }
            });
        }
    }
}
