/*
 * Builds the community home screen from four sources: a banner, recent media episodes, event sites
 * and carousel rows. Banner, media and sites are zipped so the view updates all three together
 * once each has produced a value, and that combined query is re-run through
 * RxUtil.repeatImmediately on a five-minute interval. Carousel rows stream separately and are
 * added one at a time. Site handling continues into selectSite, which the view can also call after
 * the user picks a site from the picker. Both of these paths end in showEvents or hideEvents.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Newtonsoft.Json;
namespace Utilities
{
	public class CommunityHomePresenter : BasePresenter
	{

        private IView view;
        private IPushNotificationRepository notificationRepo;

		public CommunityHomePresenter(IView view, IPushNotificationRepository notificationRepo)
        {
			this.view = view;
		    this.notificationRepo = notificationRepo;
		}

		public void showCommunityHomeData(
			SystemFunction functions, 
			SystemConfig config, 
			string channelId, 
			string siteId, 
			bool isTablet
		    ) {
			// The media and site sources emit a single placeholder value (an empty list or null)
			// when their feature is off, because Zip below emits nothing if any input completes
			// without a value.
			var bannerObs = getBannerObs(functions, config, channelId);
            var mediaObs = getMediaObs(functions, channelId);
            var orgObs = getOrgSiteObs(functions, channelId, siteId);
            var carouselObs = getCarouselObs(functions, config);

			view.showProgress();

            // Zip pairs the nth banner, media list and site list, so one slow source holds back
            // all three sections.
            var obs = Observable.Zip(bannerObs, mediaObs, orgObs, (banner, media, org) =>
			{
                return Tuple.Create(banner, media, org);
			});

			// prefetch banner
             ChannelRepository.Instance.prefetchBanner(bannerObs, channelId);

			// Each repeated emission re-renders banner, media and events and calls hideProgress
			// again; progress stays visible until the first full tuple arrives.
			var disp = RxUtil.applySchedulers(
			    RxUtil.repeatImmediately(obs, TimeSpan.FromMinutes(5))
			    )
				.Subscribe(tuple =>
			{
                handleBanners(tuple.Item1);
                handleMedia(tuple.Item2);
				handleOrgEvents(tuple.Item3, isTablet);

				view.hideProgress();

			});
			
			addSubscription(disp);
			
            // carouselObs is null when there is no internet or when neither customResources nor
            // showResonate is set; carousels are then hidden and nothing more runs.
            if (carouselObs != null)
            {
                // The channel id follows the same flag order as getCarouselObs, with
                // customResources winning over showResonate, so each row is tagged with the
                // channel it was loaded from.
                var carouselChannelId = "";
                if (functions.customResources) {
                    carouselChannelId = config.resource[0].configValue;
                } else if (functions.showResonate) {
                    carouselChannelId = ChannelPartnerId.RESONATE;
                }
				
                // Rows arrive one per emission; completion, not the last row, is what hides the
                // carousel loading state.
                addSubscription(
                    RxUtil.applySchedulers(carouselObs)
                    .Subscribe(row => {
                        view.addCarouselRow(row, carouselChannelId);
                    }, () => {
                        view.hideCarouselLoading();
                    })
                );
            } else 
            {
                view.hideCarousels();
                return;
            }
		}

		void handleBanners(AppBanner banner)
		{
			// A null banner, a null path or an empty Path all count as no banner and hide the
			// section.
			var bannerUrl = banner?.path?.Path;
			if (string.IsNullOrEmpty(bannerUrl))
			{
				view.hideBanner();
				return;
			}
			view.showBanner(banner);
		}

        IObservable<AppBanner> getBannerObs(SystemFunction functions, SystemConfig config, string channelId)
		{
            return ChannelRepository.Instance.getAppBanner(functions, config, channelId, communityHomeBanner: true);
		}

		void handleMedia(List<MiniMediaEpisode> episodes) {
			var episodeCount = episodes.Count;
			if (episodeCount == 0)
			{
				view.hideMedia();
			    return;
			}

			// Shows at most three episodes: 5 episodes give the first 3, and 2 episodes give both.
			var media = episodes.GetRange(0, episodeCount >= 3 ? 3 : episodeCount);

			view.showMedia(media);
		}

		IObservable<List<MiniMediaEpisode>> getMediaObs(SystemFunction functions, String channelId) {
			if (functions.showAudio || functions.showVideo)
			{
				// Online, the latest episodes are fetched; offline, only episodes already
				// downloaded for the channel are shown.
				return InternetCheck.hasInternet() ? 
                    MiniMediaRepository.Instance.getLatestEpisodes(channelId) 
                    : 
                    MiniMediaRepository.Instance.getDownloadedEpisodes(channelId);
			}
            
            // An empty list rather than an empty stream keeps the Zip emitting; handleMedia hides
            // the section for it.
            return Observable.Return(new List<MiniMediaEpisode>());
		}

		IObservable<List<OrgSite>> getOrgSiteObs(SystemFunction function, string channelId, string siteId)
		{
			if (!function.events)
			{
                // A single null keeps the Zip emitting; handleOrgEvents treats null as no sites
                // and hides events.
                return Observable.Return<List<OrgSite>>(null);
            }

            // if there's a siteId, create a dummy site list for it
            if (siteId != "" && siteId != null) {
                // A known siteId becomes a one-element list holding only the id, so
                // handleOrgEvents skips the picker and loads that site's events directly.
                var list = new List<OrgSite>();
                list.Add(new OrgSite {id = siteId});

                return Observable.Return(list);
            } else {
				return ChannelRepository.Instance.getChannelSites(channelId)
				    .Select(org => org.sites);
            }
		}

		void handleOrgEvents(List<OrgSite> sites, bool isTablet)
		{
			if (sites == null || sites.Count == 0)
			{
				view.hideEvents();
				return;
			}

			// With exactly one site, its events load at once; with two or more, nothing loads
			// until the view calls selectSite with the user's choice.
			if (sites.Count == 1)
			{
				//hide site picker
				selectSite(sites[0].id, isTablet);
				return;
			}

			//show site picker
			view.showSitePickerOption(sites);
		}

		public void selectSite(string siteId, bool isTablet)
		{
		    // The chosen site is stored before its events are requested.
		    User.saveSiteId(siteId);

			var obs = EventsRepository.Instance.getEvents(siteId);

			RxUtil.applySchedulers(obs)
			    .Subscribe(events => {
	                var eventCount = events.Count;
	                var filteredEvents = new List<EventItem>();

	                if (eventCount == 0)
	                {
						view.hideEvents();
						return;
	                }

	                // Tablets show up to five events, phones up to three.
	                var maxNumEvents = isTablet ? 5 : 3;

	                //remove events that start and end same date and time

	                if (eventCount > maxNumEvents) {
	                    // Filtering runs only when there are more events than the limit, and it
	                    // compares the raw startTime and endTime strings; shorter lists are shown
	                    // unchanged.
	                    foreach (var e in events) {
	                        var ed = DateTime.Parse(e.startTime);
	                        if (!e.startTime.Equals(e.endTime)) {
	                            filteredEvents.Add(e);
	                        }
	                    }

						// Example on a phone: 6 events with 2 identical start and end strings
						// leave 4, trimmed to 3. If filtering leaves fewer than the limit,
						// GetRange throws ArgumentException and the catch keeps the shorter
						// filtered list.
						try {
                            filteredEvents = filteredEvents.GetRange(0, maxNumEvents);
                        } catch (ArgumentException e) {
                            Console.WriteLine(e.Message);
                        }
                    } else {
                        filteredEvents = events;
                    }

					view.showEvents(filteredEvents);
			});
		}

		IObservable<StandardCarouselRow> getCarouselObs(SystemFunction functions, SystemConfig config)
		{
			if (!InternetCheck.hasInternet())
			{
				return null;
			}
			// customResources takes precedence and loads from the first configured resource with 5
			// as the second argument; otherwise showResonate loads the resonate partner with 2.
			if (functions.customResources)
			{
				return CarouselApi.getCommunityHomepageObservable(config.resource[0].configValue, 5);
			} else if (functions.showResonate) {
				return CarouselApi.getCommunityHomepageObservable(ChannelPartnerId.RESONATE, 2);
			}
			return null;
		}

		/// <summary>
		/// Contract for the screen; each section has its own show and hide calls so the presenter
		/// can hide any section that has no data.
		/// </summary>
		public interface IView: IBaseView, IProgressView
		{
            void showBanner(AppBanner banner);
            void hideBanner();
            void showMedia(List<MiniMediaEpisode> episodes);
            void hideMedia();
            void showEvents(List<EventItem> events);
            void showSitePickerOption(List<OrgSite> sites);
            void hideEvents();
            void addCarouselRow(StandardCarouselRow row, string channelId);
			void hideCarouselLoading();
			void hideCarousels();
		}
	}
}
