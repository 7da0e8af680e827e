/*
 * Fills a given root view with an episode's synopsis, with HTML removed, and its tags as a
 * comma-separated list. Each text view comes from MiniMediaEpisodeHeaderView.Bind, which is given
 * a fixed id and a factory for a new TextView.
 */
using System.Linq;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The tablet episode screen's description: the episode's synopsis and tags, in the root view it is given.
    /// </summary>
    public class MiniMediaEpisodeDescriptionView
    {
        /// <summary>
        /// Static, so every instance uses the same two ids.
        /// </summary>
        static readonly int synopsisId = View.GenerateViewId(), tagsId = View.GenerateViewId();
        readonly NavigationActivity activity;
        readonly View rootView;
        readonly MiniMediaEpisode episode;

        public MiniMediaEpisodeDescriptionView(NavigationActivity activity, View view, MiniMediaEpisode episode)
        {
            this.activity = activity;
            rootView = view;
            this.episode = episode;
        }

        public void RefreshUI()
        {
            MiniMediaEpisodeHeaderView.Bind(rootView, synopsisId, () => new TextView(activity)).Text = StringUtil.RemoveHtml(episode.synopsis);
            // Null tags give an empty string; tags "Faith" and "Family" give "Faith, Family".
            MiniMediaEpisodeHeaderView.Bind(rootView, tagsId, () => new TextView(activity)).Text =
                string.Join(", ", episode.contentTags?.Select(tag => tag.name) ?? Enumerable.Empty<string>());
        }
    }
}
