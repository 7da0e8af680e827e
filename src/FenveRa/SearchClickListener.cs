/*
 * Click handler for a search result that first looks up the result's channel and then switches to
 * that channel and opens the result. Both steps run inside the subscription, after the channel
 * data arrives.
 */
using System;
using Utilities;
using Android.Runtime;
using System.Reactive.Subjects;
using Android.App;
using Android.Preferences;
using Android.Content;
using Android.Views;
using System.Reactive.Linq;
using DecoupledUtilities;
using Android.Graphics;
using Java.Lang;

namespace FenveRa
{
  public class SearchClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
  {
    NavigationActivity navActivity;
    SearchItem item;
    SearchPresenter presenter;

    public SearchClickListener(NavigationActivity navActivity, SearchItem item, SearchPresenter presenter)
    {
      this.navActivity = navActivity;
      this.item = item;
      this.presenter = presenter;
    }

    public void OnClick(View v)
    {
      // The channel is looked up by the result's channelPartnerId rather than by the current
      // channel.
      ChannelRepository.Instance.getChannelData(item.channelPartnerId)
                       .applySchedulers()
                       .Subscribe(channel =>
                       {
                         // A null channel skips both steps, so the click has no visible effect.
                         if (channel != null)
                         {
                           // The channel is switched first, so the presenter opens the result
                           // against the new channel.
                           ChannelManager.changeChannel(navActivity, channel);
                           presenter.clickSearchResultsLink(item, channel, UtilAndroid.isTablet());
                         }
                       });
    }
  }
}
