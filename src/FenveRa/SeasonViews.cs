/*
 * Click handlers for season screen rows: one opens an episode view for a stored translation id by
 * swapping a fragment into the host activity, and the other starts playback through the presenter,
 * sending extras and trailers down a separate path from regular episodes.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Reactive.Linq;
using Utilities;

namespace FenveRa
{
    public class SeasonListButtonListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly NavigationActivity context;
        private string episodeTranslationId;
        private string episodeTitle;
        private string imageUrl;

        public SeasonListButtonListener(NavigationActivity context, string episodeTranslationId)
        {
            this.context = context;
            this.episodeTranslationId = episodeTranslationId;
        }

        public void OnClick(View v)
        {
            // A fresh fragment is built on every click from the id captured at construction.
            SeasonEpisodeFragment fragment = SeasonEpisodeFragment.newInstance(episodeTranslationId);
            context.replaceFragment(fragment, "episode_fragment");
        }
    }

    public class SeasonPlayButtonListener : Java.Lang.Object, View.IOnClickListener
    {
        private SeasonPresenter presenter;
        private SeasonTableItems item;
        public SeasonPlayButtonListener(SeasonPresenter presenter, SeasonTableItems item)
        {
            this.presenter = presenter;
            this.item = item;
        }

        public void OnClick(View v)
        {
            // Items flagged as extra or trailer skip the episode path. Note that playEpisode takes
            // the login flag before the item, the reverse of playExtraOrTrailer's argument order.
            if (item.isExtra || item.isTrailer)
            {
                // Login state and OS version are read at click time, not when the listener is
                // created.
                presenter.playExtraOrTrailer(item, Utilities.User.isLoggedIn, UtilAndroid.getOsVersion(), true);
            }
            else
            {
                presenter.playEpisode(Utilities.User.isLoggedIn, item, UtilAndroid.getOsVersion(), true);
            }
        }
    }
}
