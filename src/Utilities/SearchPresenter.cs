/*
 * Runs keyword searches and turns the results into per-channel groups for the view. Online, it
 * logs the query and searches a set of channels derived from the functions and config. It zips the
 * results with those channels' names, then groups them by channel partner id, orders the groups
 * with sortChannels and labels them. Offline, or when the view reports no connection, it searches
 * local media, episodes, seasons and movies and shows them as one group. Both paths end in
 * ShowSearchChannelGroupResult, and clickSearchResultsLink routes a tapped item by its showType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
namespace Utilities
{
    public class SearchPresenter
    {
        IView view;
        IAnalytics analytics;
        ContentDetailNavigator navigator;

        /// <summary>
        /// Subscription of the current online search; only online searches are tracked here.
        /// </summary>
        IDisposable disposable;

        public SearchPresenter(IView view, IAnalytics analytics, ContentDetailNavigator navigator)
        {
            this.view = view;
            this.analytics = analytics;
            this.navigator = navigator;
        }

        /// <summary>
        /// Disposes the running online search so it can no longer deliver results; a second call
        /// does nothing because the field is cleared.
        /// </summary>
        void cancelSearch()
        {
            if (disposable != null)
			{
				disposable.Dispose();
				disposable = null;
            }
        }

        public void search(string keyword, SystemFunction functions, SystemConfig config, string channelId)
        {
            // A blank or whitespace-only keyword does nothing, not even show progress.
            keyword = keyword.Trim();
            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }
            
            // The local branch runs when offline mode is on or when the view reports no
            // connection.
            if (!OfflineHelper.IsOfflineMode && view.hasInternet())
            {
                view.showProgress();
			
                analytics.sendEvent(GaEventFactory.getSearchQueryEvent(keyword));
                
			    var channels = VodSearchApi.getSearchChannels(functions, config, channelId);
                var result = VodSearchApi.getSearchResults(keyword, channels);

                // Cancelling before the new subscription is stored stops an earlier, slower search
                // from replacing these results.
                this.cancelSearch();
            
                var names = ChannelRepository.Instance.getChannelNames(channels);
				
                // Zip combines the first result list with the first list of channel names, so the
                // view updates only after both arrive.
                this.disposable = RxUtil.applySchedulers(result)
				    .Zip(names, (results, channelNames) =>
				    {
					    // filter all distinct channel partner ids from the results
					    var ids = results
					            .Select(r => r.channelPartnerId)
					            .Distinct()
					            .ToList();

					    // sort channel groups
					    sortChannels(ids, functions, config, channelId);

					    // rearrange items by channel
					    var channelGroups = new List<SearchChannelGroup>();
					    // Groups follow the order of ids after sortChannels; because List.Sort is
					    // not stable, channels with equal priority may not keep their first-seen
					    // order. Items in each group keep the order the results came in.
					    foreach (var cid in ids)
					    {
						    var items = results
							    .Where(r => r.channelPartnerId == cid)
							    .ToList();
						    channelGroups.Add(new SearchChannelGroup {
							    channelId = cid,
							    items = items
						    });
					    }

					    // fill the channel group names
					    foreach (var cg in channelGroups)
					    {
						    // A channel missing from the name list, or one with an empty name,
						    // leaves channelName unset.
						    var name = channelNames
							    .FirstOrDefault(channel => channel.id == cg.channelId)?.name;
						    if (!string.IsNullOrEmpty(name))
						    {
							    cg.channelName = name;
						    }
					    }
					    return channelGroups;
				    })
				    .Subscribe(channelGroups =>
				    {
					    // On error, the second handler only hides progress and shows no message.
					    ShowSearchChannelGroupResult(channelGroups);
				    }, error => view.hideProgress());
            }
            else
            {
                view.showProgress();
                
                var mediaObs = MiniMediaRepository.Instance.SearchLocalMiniMedia(keyword, channelId);
                var episodeObs = SeasonEpisodeRepository.Instance.SearchLocalEpisode(keyword, channelId);
                var seasonObs = SeasonRepository.Instance.SearchLocalSeason(keyword, channelId);
                var movieObs = MovieRepository.Instance.SearchLocalMovie(keyword, channelId);
                
                // Each of the four local searches must emit before the combined list is built;
                // null lists are skipped, and the order is media, episodes, seasons, movies.
                RxUtil.applySchedulers(Observable.Zip(mediaObs, episodeObs, seasonObs, movieObs, (media, episode, season, movie) =>
                {
                    var list = new List<SearchItem>();
                    if (media != null)
                    {
                        list.AddRange(media);
                    }
                    if (episode != null)
                    {
                        list.AddRange(episode);
                    }
                    if (season != null)
                    {
                        list.AddRange(season);
                    }
                    if (movie != null)
                    {
                        list.AddRange(movie);
                    }
                    return list;
                })).Subscribe(result =>
                {
                    var channelGroups = new List<SearchChannelGroup>();
                    if (result != null && result.Count > 0)
                    {
                        // Offline results form a single group under the caller's channelId, named
                        // after the user's current channel rather than looked up by id.
                        channelGroups.Add(new SearchChannelGroup {
                            channelId = channelId,
                            items = result
                        });
                        foreach (var cg in channelGroups)
                        {
                            string name = User.getCurrentChannel().name;
                            if (!string.IsNullOrEmpty(name))
                            {
                                cg.channelName = name;
                            }
                        }
                    }
                    ShowSearchChannelGroupResult(channelGroups);
                });
            }
        }

        private void ShowSearchChannelGroupResult(List<SearchChannelGroup> channelGroups)
        {
            // Null or empty groups get a message whose wording depends on
            // UtilitiesClass.isMiriLix(); progress is hidden in both cases.
            if (channelGroups != null && channelGroups.Count > 0)
            {
                view.showResults(channelGroups);
            }
            else
            {
                view.showEmptyResultsMessage(UtilitiesClass.isMiriLix() ? "Sorry, there are no results for your search.\r\n\r\n You can search for a movie, show or episode name." : "Sorry, there are no results for your search.\r\n\r\n You can search for a topic, series or episode name.");
            }
            view.hideProgress();
        }

        public void clickSearchResultsLink(SearchItem item, Channel channel, bool isTablet)
        {
			// Routing matches showType exactly, and any other value does nothing; episodes also
			// pass the season id and isTablet.
			switch(item.showType)
			{
                case "Movies":
                    navigator.goToMovie(item.id, item.name, channel, GaConst.Category.Search);
                    break;
                case "Seasons":
                    navigator.goToSeason(item.id, item.name, channel, GaConst.Category.Search);
                    break;
                case "Episodes":
                    navigator.goToEpisode(item.id, item.seasonId, item.name, channel, GaConst.Category.Search, isTablet);
                    break;
                case "Series":
                    navigator.goToSeries(item.id, item.name, channel, GaConst.Category.Search);
                    break;
                case "Articles":
                    navigator.goToArticles(item.id, item.name, channel, GaConst.Category.Search);
                    break;
            }
        }

        /// <summary>
        /// Lower numbers sort first; the given and current channels get 1, custom resources 2,
        /// resonate 3, and 1486 gets 4 unless hideMirilix is set. Channels not listed get 0, so
        /// they sort ahead of every listed channel.
        /// </summary>
        void sortChannels(List<string> channelIds, SystemFunction functions, SystemConfig config, string channelId)
        {
            // The priority table is rebuilt inside the comparer, so each comparison reads the
            // current channel and the flags again.
            channelIds.Sort((c1, c2) =>
			{
				// sort based on priority where the lowest number is the the highest priority
                var priorities = new Dictionary<string, int>();
                // channelId is always priority 1. The ContainsKey checks below keep the first,
                // lower priority when ids coincide and stop Add from throwing on a duplicate key;
                // for example, a resource id equal to channelId stays at 1 instead of 2.
                priorities.Add(channelId, 1);
                string cid = User.getCurrentChannel()?.id;
                string resourceConfig = config?.resource?[0].configValue;
                string resonate = ChannelPartnerId.RESONATE;
                string miriLix = ChannelPartnerId.MIRILIX;

                // The current channel also gets 1, but only when it is set and differs from
                // channelId.
                if (channelId != cid && !string.IsNullOrEmpty(cid))
                {
                    if (!priorities.ContainsKey(cid))
                    {
                        priorities.Add(cid, 1);
                    }
                }
				
                if (functions.customResources && !string.IsNullOrEmpty(resourceConfig))
                {
                    if (!priorities.ContainsKey(resourceConfig))
                    {
                        priorities.Add(resourceConfig, 2);
                    }
                }
				
                if (functions.showResonate)
                {
                    if (!priorities.ContainsKey(resonate))
                    {
                        priorities.Add(resonate, 3);
                    }
                }

				if (!functions.hideMirilix)
				{
                    if (!priorities.ContainsKey(miriLix))
                    {
                        priorities.Add(miriLix, 4);
                    }
				}
				// Both lookups give 0 for an unlisted id.
				int p1;
                if (!priorities.TryGetValue(c1, out p1))
                {
                    p1 = 0;
                }
                int p2 = 0;

                try{
                    p2 = priorities[c2];
                }
                catch (KeyNotFoundException e)
                {
                    p2 = 0;
                    Console.WriteLine(e.Message);
                }

                // Ascending order: c1 at 3 and c2 at 1 returns 1, which places c1 after c2.
                if (p1 > p2)
                {
                    return 1;
                }
                else if (p1 == p2)
                {
                    return 0;
                } else {
                    return -1;
                }
			});
        }

		public interface IView : BasePresenter.IBaseView, BasePresenter.IProgressView
		{
			void showResults(List<SearchChannelGroup> resultGroups);
			void showEmptyResultsMessage(string message);
		}
    }
}
