/*
 * Loads one series from the repository by series id, current profile and channel id, and pushes it
 * to a view. The three populate methods share the same fetch, sort the episodes the same way and
 * set isSingleEpisode; they differ in which view method gets the list and how much page detail
 * they draw. Each subscription is passed to addSubscription, and a null series goes to
 * HandleAssetIsNull instead of the view. addToWatchlist acts only when the view reports internet,
 * logs an analytics event, then either calls the watchlist API or shows a login dialog.
 */
using System;
using DecoupledUtilities;
using System.Collections.Generic;
using System.Linq;

namespace Utilities
{
	public class SeriesPresenter : BasePresenter
	{

		readonly IView view;
		readonly IAnalytics analytics;
		readonly string seriesId;
		readonly string profileId;
		readonly string userId;
		readonly Channel channel;

		/// <summary>
		/// Set by each populate method: true when the sorted episode list has zero or one entries,
		/// false when it has two or more. It starts true before any load completes.
		/// </summary>
		public bool isSingleEpisode = true;

		public SeriesPresenter(IView view, IAnalytics analytics, string id, string profileId, string userId,
		                       Channel channel)
		{
			this.view = view;
			this.analytics = analytics;
			seriesId = id;
			this.profileId = profileId;
			this.userId = userId;
			this.channel = channel;
		}

		public void populateSingleSeriesPage(SystemFunction function)
		{
            // The profile comes from User.getCurrentProfileId() rather than the stored profileId,
            // which only addToWatchlist reads.
            var observable = MiniMediaRepository.Instance.getSeries(seriesId, User.getCurrentProfileId(), channel.id).applySchedulers();

			addSubscription(observable
				.Subscribe(series =>

            {
				if (series == null)
				{
					HandleAssetIsNull(view);
					return;
				}

				if (series.episodes != null)
				{
					// Newest air date comes first, and ties go to the higher episode number. For
					// example, episodes 3 and 5 aired on the same day come out as 5 then 3, after
					// any later-dated episodes.
					var sortedList = series.episodes
						                       .OrderByDescending(episode => episode.airDate)
												.ThenByDescending(episode => episode.episodeNumber)
						                       .ToList();
					var list = new List<MiniMediaEpisode>();
					if (sortedList.Count > 0)
					{
						list.Insert(0, sortedList[0]);
					}
					if (sortedList.Count > 1)
					{
						isSingleEpisode = false;
					}
					else
					{
						isSingleEpisode = true;
					}
					// When episodes is null nothing is shown and isSingleEpisode keeps its
					// previous value.
					view.showMedia(sortedList);
				}
			}
				));
		}

		public void populateFullSeriesPage(SystemFunction function)
		{

            var observable = MiniMediaRepository.Instance.getSeries(seriesId, User.getCurrentProfileId(), channel.id).applySchedulers();

			addSubscription(observable
				.Subscribe(series => {
				if (series == null)
				{
					HandleAssetIsNull(view);
					return;
				}

                if (series.episodes != null)
				{
					var sortedList = series.episodes
						                       .OrderByDescending(episode => episode.airDate)
						.ThenByDescending(episode => episode.episodeNumber)
						                       .ToList();
					if (sortedList.Count > 1)
					{
						isSingleEpisode = false;
					}
					else
					{
						isSingleEpisode = true;
					}
					// Same sorting and flag as the single-series path, but the list goes to
					// showFullMedia.
					view.showFullMedia(sortedList);
				}
			}
				));
		}

		public void populateSeriesPage(SystemFunction function)
		{
            var observable = MiniMediaRepository.Instance.getSeries(seriesId, User.getCurrentProfileId(), channel.id
				                                                 ).applySchedulers();

			// Progress is shown before subscribing. The null-series return below skips the
			// hideProgress call at the end of the handler.
			view.showProgress();

			addSubscription(observable
				.Subscribe(series =>
			{
				if (series == null)
				{
					HandleAssetIsNull(view);
					return;
				}
				// The watchlist button needs online mode plus at least one of: login,
				// showResonate, customResources, or hideMirilix being off.
				if (!OfflineHelper.IsOfflineMode && (function.login || function.showResonate || !function.hideMirilix || function.customResources))

				{
					view.showWatchlistButton(series);
				}
				else
				{
					view.hideWatchlistButton();
				}

				if (series.hasSeries)
				{
					var title = series.name;
					// The synopsis is trimmed when present, and a null synopsis passes null on to
					// RemoveHtml.
					var desc = (series.synopsis?.Trim()).RemoveHtml(); 
					var path = series.thumbPath;
					var audioType = series.audioType.FormatAudioType();

					view.showSeriesDetail(title, desc, path, audioType);
					if (!string.IsNullOrEmpty(series.entitlementTypeId))
					{
						view.showEntitlementType(series.entitlementTypeId);
					}
					if (!string.IsNullOrEmpty(series.classificationReason))
					{
						var classString = series.classificationText.FormatClassification(series.classificationReason);
						view.showClassification(classString);
					}
					else
					{
						view.hideClassification();
					}
					if (!string.IsNullOrEmpty(series.copyright))
					{
						var copyright = series.copyright.RemoveHtml();
						view.showCopyright(copyright);
					}
					else
					{
						view.hideCopyright();
					}
					if (!string.IsNullOrEmpty(series.channelPartnerId))
					{
						view.showOwnerChannel(series.channelPartnerId);
					}
					else
					{
						view.hideOwnerChannel();
					}

					// The publisher is hidden only when the series belongs to the user's current
					// channel. Otherwise channelPartnerName is shown, even when channelPartnerId
					// is empty.
					if (User.getCurrentChannel().id == series.channelPartnerId)
					{
						view.hidePublisher();
					}
					else
					{
						view.showPublisher(series.channelPartnerName);

					}
				
					if (series.episodes != null)
					{
						// Fills in a missing parent reference on each episode, so episodes handed
						// to showMedia below carry their series. References that are already set
						// are left unchanged.
						foreach (var episode in series.episodes)
						{
							if (episode.series == null)
							{
								episode.series = series;
							}
						}

					}
				}
				else
				{
					view.hideSeriesDetail();
				}
				// This runs whether or not hasSeries is true, so episodes are still listed when
				// the series detail is hidden.
				if (series.episodes != null)
				{
					var sortedList = series.episodes
						                       .OrderByDescending(episode => episode.airDate)
						                       .ThenByDescending(episode => episode.episodeNumber)
						                       .ToList();
					if (sortedList.Count > 1)
					{
						isSingleEpisode = false;
					}
					else
					{
						isSingleEpisode = true;
					}
					view.showMedia(sortedList);
				}

				view.hideProgress();
			}
									));
		}

		public void addToWatchlist(bool isLoggedIn, string seriesName)
		{

			// With no internet the method does nothing, not even the analytics event.
			if (view.hasInternet())
			{
				analytics.sendEvent(GaEventFactory.getAddSeriesToWatchlistEvent(seriesName));
				// The analytics event is sent before the login check, so it fires even when the
				// login dialog is shown instead.
				if (isLoggedIn == true)
				{
					var observable = WatchlistApi
						.addToWatchlistObservable(seriesId, "Minimedia", userId, profileId, channel.id).applySchedulers();
					// Emitted values are ignored, and the success dialog appears only when the
					// observable completes.
					addSubscription(observable
						.Subscribe(unit => { },
									() =>
						{
							view.showAddWatchlistSuccessDialog(seriesName);
						}
								   ));

				}
				else
				{
					view.showLoginDialog();
				}
			}
		}

		/// <summary>
		/// Interface the presenter drives. Paired show and hide methods let each detail section be
		/// turned on or off per series.
		/// </summary>
		public interface IView : IBaseView, IProgressView, IGoOnlineOffline
		{
			void showSeriesDetail(string seriesName, string synopsis, FilePath posterPath, string audioType);
			void hideSeriesDetail();

			void showClassification(string classification);
			void hideClassification();

			void showCopyright(string copyright);
			void hideCopyright();

			void showOwnerChannel(string channelId);
			void hideOwnerChannel();

			void showWatchlistButton(Series series);
			void hideWatchlistButton();

			void showMedia(List<MiniMediaEpisode> episodes);
			void showFullMedia(List<MiniMediaEpisode> episodes);
			void showEntitlementType(string entitlementType);

			void showLoginDialog();

			void showAddWatchlistSuccessDialog(string seriesName);
			void showPublisher(string channelName);
			void hidePublisher();
		}
	}
}
