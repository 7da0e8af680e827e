/*
 * Builds the articles home in code: a scroll view holding a media section above an articles
 * section. The presenter decides whether showMedia or hideMedia handles the first section. The
 * article list comes straight from ArticlesApi and becomes one button per article, and all rows
 * navigate through the base fragment's helpers.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The articles home: the latest media episodes, then the channel's articles; a tap opens the episode or the article.
    /// </summary>
    public class NewArticlesFragment : BaseNavFragment, NewArticlesPresenter.IView
    {
        LinearLayout media, articles;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var scroll = new ScrollView(Context);
            var page = new LinearLayout(Context);
            scroll.AddView(page);
            page.AddView(media = new LinearLayout(Context));
            page.AddView(articles = new LinearLayout(Context));
            return scroll;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // A current channel must exist, because its id is read directly for both requests.
            var channel = User.getCurrentChannel();
            new NewArticlesPresenter(this).showArticlesMedia(NavDelegate.getInstance().functions, channel.id);
            ArticlesApi.getAllArticlesModelObservable(channel.id).applySchedulers().Subscribe(list =>
            {
                foreach (var article in list)
                {
                    // Title and short description share one button, separated by a line break.
                    var row = new Button(Context) { Text = article.title + "\n" + article.short_description };
                    // The row keeps the channel read in OnActivityCreated, not the channel that is
                    // current when it is tapped.
                    row.Click += (s, e) => goToArticles(article.id.ToString(), channel);
                    articles.AddView(row);
                }
            }, e => showDefaultDialog("Error", e.Message));
        }


        public void showMedia(List<MiniMediaEpisode> episodes)
        {
            // The heading is added each time showMedia runs.
            media.AddView(new TextView(Context) { Text = "Latest media" });
            foreach (var episode in episodes)
            {
                var row = new Button(Context) { Text = episode.name };
                // Unlike article rows, these rows read the current channel at tap time.
                row.Click += (s, e) => goToSeries(episode.season.id, User.getCurrentChannel());
                media.AddView(row);
            }
        }

        public void hideMedia()
        {
            media.Visibility = ViewStates.Gone;
        }
    }
}
