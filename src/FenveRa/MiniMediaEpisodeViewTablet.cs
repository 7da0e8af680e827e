/*
 * Refreshes the tablet layout of a mini-media episode. Each RefreshUI call builds a header view
 * and a description view over the same root view and refreshes both for the given activity and
 * episode; nothing is kept between calls.
 */
using Android.Views;
using Utilities;

namespace FenveRa
{
    public class MiniMediaEpisodeViewTablet
    {
        View rootView;

        public MiniMediaEpisodeViewTablet(View view)
        {
            rootView = view;
        }

        public void RefreshUI(NavigationActivity activity, MiniMediaEpisode episode)
        {
            var headerView = new MiniMediaEpisodeHeaderView(rootView);
            headerView.RefreshUI(activity, episode);
            var descriptionView = new MiniMediaEpisodeDescriptionView(activity, rootView, episode);
            descriptionView.RefreshUI();
        }
    }
}
