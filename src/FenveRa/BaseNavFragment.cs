/*
 * Base for fragments that open detail pages. Each navigation method switches the current channel
 * through ChannelManager, builds the target fragment and hands it to the hosting
 * NavigationActivity under a tag. Series and episode-carousel targets first ask
 * FlexLayoutRepository for a container and show a flex layout page when one exists, otherwise a
 * series page. GoToMediaPage maps numeric type ids onto these methods. The host must be a
 * NavigationActivity, because OnCreate casts Activity to that type.
 */
using System;
using System.Reactive.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Utilities;

namespace FenveRa
{
    public abstract class BaseNavFragment : BaseFragment, ContentDetailNavigator.IView, EventDetailNavigator.IView
    {
        /// <summary>
        /// Set by the cast in OnCreate; the cast throws if the host activity is of another type.
        /// </summary>
        NavigationActivity navActivity;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            navActivity = (NavigationActivity)Activity;
        }

        /// <summary>
        /// Returns false here; derived fragments may override it.
        /// </summary>
        public virtual bool callFragmentBackPressed()
        {
            return false;
        }

        public void goToEpisode(string translationId, Channel channel)
        {
            ChannelManager.changeChannel(navActivity, channel);
            // The channel switch runs on the calling thread before the fragment replacement is
            // posted to the UI thread.
            Activity.RunOnUiThread(() => 
            {
                var f = SeasonEpisodeFragment.newInstance(translationId);
                navActivity.replaceFragment(f, "episode_fragment");
            }); 
        }

        public void goToMovie(string id, Channel channel)
        {
            ChannelManager.changeChannel(navActivity, channel);
            Activity.RunOnUiThread(() => {
                var f = MovieFragment.newInstance(id);
                navActivity.replaceFragment(f, "movie_fragment");
            });
        }

        public void goToSeason(string id, Channel channel)
        {
            ChannelManager.changeChannel(navActivity, channel);
            Activity.RunOnUiThread(() => {
                var f = SeasonFragment.newInstance(id, false);
                navActivity.replaceFragment(f, "season_fragment");
            });
        }

        public void goToSeries(string serisId, Channel channel)
        {
            ChannelManager.changeChannel(navActivity, channel);

            // The container lookup runs on the schedulers chosen by applySchedulers, and the
            // handler still posts to the UI thread before replacing the fragment.
            FlexLayoutRepository.Instance.getContainer(serisId)
                .applySchedulers()
                .Subscribe(ctn =>
                {
                    Activity.RunOnUiThread(() =>
                    {
                        // A null container means there is no flex layout for this id, so the plain
                        // series page is shown.
                        if (ctn == null)
                        {
                            var f = SeriesFragment.NewInstance(serisId);
                            navActivity.replaceFragment(f, "series_fragment");
                        }
                        else
                        {
                            var f = FlexLayoutFragment.newInstance(ctn);
                            navActivity.replaceFragment(f, "flex_layout_fragment");
                        }
                    });
                });
        }

        public void goToEpisodeCarousel(string serisId, Channel channel, String name)
        {
            ChannelManager.changeChannel(navActivity, channel);
            FlexLayoutRepository.Instance.getContainer(serisId)
                .applySchedulers()
                .Subscribe(ctn =>
                {
                    Activity.RunOnUiThread(() =>
                    {
                        if (ctn == null)
                        {
                            // Unlike goToSeries, this passes the name to the series page and uses
                            // the "episodes" tag.
                            var f = SeriesFragment.NewInstance(serisId, name);
                            navActivity.replaceFragment(f, "episodes");
                        }
                        else
                        {
                            var f = FlexLayoutFragment.newInstance(ctn);
                            navActivity.replaceFragment(f, "flex_layout_fragment");
                        }
                    });
                });
        }

        public void GoToMediaPage(int typeId, string seasonOrEpisodeId, Channel channel)
        {

            // 46003 opens a movie, 46001 a season, 45002 an episode and 46002 a series. Any other
            // typeId does nothing.
            switch (typeId)
            {
                case 46003:
                    goToMovie(seasonOrEpisodeId, channel);
                    break;

                case 46001:
                    goToSeason(seasonOrEpisodeId, channel);
                    break;

                case 45002:
                    goToEpisode(seasonOrEpisodeId, channel);
                    break;

                case 46002:
                    goToSeries(seasonOrEpisodeId, channel);
                    break;
            }
        }

		public void goToEventDetail(EventItem ev)
		{
			Activity.RunOnUiThread(() => {
				// The page is built from the event's own fields, and no channel change is made.
				var f = EventDetailFragment.newInstance(ev.eventName, ev.startTime, ev.endTime, ev.description, ev.location, false, ev.geoLocation);
				navActivity.replaceFragment(f, "event_detail_fragment");
			});
		}

        public void goToArticles(string id, Channel channel)
        {
            // No channel change happens here. The channel's full article list is loaded, the
            // article whose id in string form equals id is found, and then its detail is requested
            // before the page is shown.
            ArticlesApi.getAllArticlesModelObservable(channel.id)
                        .applySchedulers()
                        .Subscribe(articles =>
                        {
                            ArticlesApi.getArticlesModelDetailObservable(articles.Find(attr => attr.id.ToString() == id).id.ToString())
                                .applySchedulers()
                                .Subscribe(article =>
                                {
                                    var f = NewArticlesDetailFragment.newInstance(article);
                                    navActivity.replaceFragment(f, "article_detail_fragment");
                                });
                        });
        }
    }
}
