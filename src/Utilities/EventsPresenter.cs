using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
	/// <summary>
	/// Presents a site's events in three buckets: before next Monday, before the Monday after that,
	/// and later.
	/// </summary>
	public class EventsPresenter: BasePresenter
	{
		const string NO_EVNETS_IN_THE_SITE = "There are no events for this site";
		private EventsPresenter.IView view;
		
		public EventsPresenter (EventsPresenter.IView view)
		{
			this.view = view;
		}

        /*
         * Initializes the events page by querying the list of sites from the ministry and presenting the user with the correct
         * ui elements to work the events page
         * 
         * PARAMETERS:
         * 
         * channelId - The Ministry ChannelID of the selected chanel
         * 
         * savedSiteId - The siteId of the site that was last displayed on the events page
         * 
         * functions - the SystemFunctions object that holds the configured functions for the Ministry
         */
		public void initializeEventsPage (string channelId, string savedSiteId, SystemFunction functions)
		{
			var observable = ChannelRepository.Instance.getChannelSites (channelId);
			view.showProgress ();

			observable.applySchedulers ().Select (siteData => siteData.sites).Subscribe (sites => {
				if (sites.Count == 0) {
					view.hideSiteSelectButton ();
					view.hideInitialMessage ();
					view.hideProgress();
					view.showThisWeekEmpty ();
					view.showNextWeekEmpty ();
					view.showUpcomingEmpty ();
				}
				else if (!functions.multiSite || sites.Count == 1) {
					view.hideSiteSelectButton ();
					User.saveSiteId (sites [0].id);
					loadEvents (sites [0].id);
				} else {
					view.setSiteSelectAction (sites);
					
					// With several sites and none saved yet, nothing loads until the user picks
					// one through the select action.
					if(String.IsNullOrEmpty(savedSiteId)){
						view.hideProgress ();
						return;
					}
					
					// The button text is only set when the saved id is still among the returned
					// sites, but events for the saved id load either way.
					foreach (var site in sites) {
						if(savedSiteId == site.id){
							view.setSiteSelectButtonText("Site: " + site.siteName);
						}
					}
					
					loadEvents(savedSiteId);
				}
		  });
		}

        /*
         * Handles a new site being selected by the user. This can either be automatically chosen or manually selected.
         * This will load the events for the new site and display them to the user
         * 
         * PARAMETERS:
         * 
         * site - The selected site whos events will be shown to the user
         */
		public void siteSelected (OrgSite site)
		{
			User.saveSiteId (site.id);
			view.setSiteSelectButtonText ("Site: " + site.siteName);
			loadEvents (site.id);
		}

        /*
         * Loads the events from the ministry and splits them into a section for each weeks, and a section for the upcoming weeks.
         * 
         * PARAMTERS:
         * 
         * siteId - which sites events will be loaded
         */
		public void loadEvents(string siteId){
			view.hideInitialMessage ();
			view.showProgress ();

			EventsRepository.Instance.getEvents (siteId).applySchedulers ().Subscribe (events => {
				var thisWeek = new List<EventItem> ();
				var nextWeek = new List<EventItem> ();
				var upcoming = new List<EventItem> ();
				
				if (events.Count != 0) {
					foreach (var evt in events) {
						// DateTime.Parse throws on a malformed startTime, which ends this
						// subscription without hiding the progress indicator.
						var startDate = DateTime.Parse (evt.startTime);

						// An event is placed by its start only, so one that began earlier this
						// week or in the past still lands in this week.
						if (startDate < DateTimeUtil.GetNextMonday ()) {
							 // Events whose start and end strings are equal are dropped from every
							 // bucket.
							 if(evt.startTime != evt.endTime)
								thisWeek.Add (evt);
						} else if (startDate < DateTimeUtil.GetWeekAfterNextMonday ()) {
							if(evt.startTime != evt.endTime)
                            	nextWeek.Add (evt);
						} else{
							if(evt.startTime != evt.endTime)
								upcoming.Add (evt);
						}
					}

					// Each bucket shows its own empty state independently, so a site whose events
					// were all dropped still shows three empty sections rather than the initial
					// message.
					if (thisWeek.Count == 0)
						view.showThisWeekEmpty ();
					else
						view.showThisWeeksEvents (thisWeek);

					if (nextWeek.Count == 0)
						view.showNextWeekEmpty ();
					else
						view.showNextWeeksEvents (nextWeek);

					if (upcoming.Count == 0)
						view.showUpcomingEmpty ();
					else
						view.showUpcomingEvents (upcoming);
				} else {
					// The site-wide message is shown only when the repository returns no events at
					// all.
					view.showInitialMessage (NO_EVNETS_IN_THE_SITE);
				}

				view.hideProgress ();
			      });
		}
		
		public interface IView: BasePresenter.IBaseView, BasePresenter.IProgressView
		{
			void showInitialMessage (string message);
			void hideInitialMessage ();
			
			void hideSiteSelectButton ();
			void setSiteSelectAction (List<OrgSite> sites);
			void setSiteSelectButtonText (string text);
			
			void showThisWeekEmpty ();
			void showNextWeekEmpty ();
			void showUpcomingEmpty ();
			
			void showThisWeeksEvents (List<EventItem> events);
			void showNextWeeksEvents (List<EventItem> events);
			void showUpcomingEvents (List<EventItem> events);
		}
	}
}
