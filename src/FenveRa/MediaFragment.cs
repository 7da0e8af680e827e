/*
 * Adds a carousels column and an episodes column to the base page, below its progress bar. Once
 * the activity exists, it asks its presenter to load media for the current channel. The presenter
 * calls back with carousel rows, an episode list or an empty message. Every episode name and
 * carousel item opens the series page for its season. Episodes also get Watch and Listen buttons
 * when they have video or audio.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The media tab: the channel's mini-media carousels and its latest episodes, each to watch or listen to.
    /// </summary>
    public class MediaFragment : MediaPageFragment, MediaPresenter.IView
    {
        MediaPresenter presenter;
        LinearLayout carousels, episodesLayout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // With no parent, Add appends to the base class's page column, after the progress bar.
            carousels = Add(new LinearLayout(Context));
            episodesLayout = Add(new LinearLayout(Context));
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Created and started only after OnCreateView has made the columns, because the
            // presenter's callbacks write into them.
            presenter = new MediaPresenter(this);
            presenter.LoadMedia(User.GetCurrentChannelId());
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Media;
        }

        public void showEpisodes(List<MiniMediaEpisode> episodes)
        {
            // Clears earlier rows, so a second call replaces the list instead of appending to it.
            episodesLayout.RemoveAllViews();
            foreach (var episode in episodes)
            {
                var row = Add(new LinearLayout(Context), episodesLayout);
                AddImage(episode.thumbPath, row);
                AddButton(episode.name, row).Click += (s, e) => navigationActivity.replaceFragment(SeriesFragment.NewInstance(episode.seasonId), "series_fragment");
                // Joins the season name and the author with a pipe: a season named "Term 2" and
                // author "Author" give "Term 2 | Author".
                AddText(row).Text = episode.season.name + " | " + episode.author;
                if (episode.hasVideo)
                    AddButton("Watch", row).SetOnClickListener(new MiniMediaVideoClickListener(navigationActivity, episode));
                if (episode.hasAudio)
                    AddButton("Listen", row).SetOnClickListener(new MiniMediaAudioClickListener(navigationActivity, episode));
            }
        }

        public void showEmptyMediaMessage(string message) => AddText(episodesLayout).Text = message;

        public void addCarousel(StandardCarouselRow row)
        {
            // Each row adds a header and one button per item to the same column, so successive
            // carousels stack in the order they arrive.
            AddText(carousels).Text = row.header;
            foreach (var item in row.items)
                AddButton(item.title, carousels).Click += (s, e) => navigationActivity.replaceFragment(SeriesFragment.NewInstance(item.seasonId), "series_fragment");
        }
    }
}
