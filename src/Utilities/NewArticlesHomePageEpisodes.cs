/*
 * Same section shape as the articles section, but its contents are mini media episodes.
 */
using System.Collections.Generic;
namespace Utilities
{
    public class NewArticlesHomePageEpisodes : NewArticlesHomepageModel
    {
        public List<MiniMediaEpisodeNetwork> contents;
    }
}
