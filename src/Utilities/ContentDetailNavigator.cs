/*
 * Turns content-link taps into view navigation: each method first logs an analytics link event
 * when a display name is present, then asks the view to open the target by id and channel. The
 * navigator keeps no state beyond the view and the analytics sink given to its constructor.
 */
using System;

namespace Utilities
{
	public class ContentDetailNavigator
	{
		private ContentDetailNavigator.IView view;
		private IAnalytics analytics;
		
		public ContentDetailNavigator (ContentDetailNavigator.IView view, IAnalytics analytics)
		{
			this.view = view;
			this.analytics = analytics;
		}
		
		public void goToMovie(string id,string name, Channel channel, GaConst.Category gaCategory){
			// A null or empty name skips only the analytics event; navigation still happens.
			if (!String.IsNullOrEmpty(name)){
				analytics.sendEvent(GaEventFactory.getLinkMovieEvent (gaCategory, name));
			}
			view.goToMovie (id, channel);
		}
		
		public void goToSeason(string seasonId, string name, Channel channel, GaConst.Category gaCategory){
			if (!String.IsNullOrEmpty(name)){
				analytics.sendEvent(GaEventFactory.getLinkSeasonEvent (gaCategory, name));
			}
			view.goToSeason(seasonId, channel);
		}
		
		public void goToEpisode(string episodeId, string seasonId, string name, Channel channel, GaConst.Category gaCategory, bool isTablet){
			if (!String.IsNullOrEmpty(name)){
				analytics.sendEvent(GaEventFactory.getLinkEpisodeEvent (gaCategory, name));
			}
			// On tablets an episode opens its season page instead, so seasonId must be valid there
			// and episodeId goes unused.
			if(isTablet){
				view.goToSeason(seasonId, channel);
			}else{
				view.goToEpisode(episodeId, channel);
			}
		}
		
		public void goToSeries(string seriesId, string name, Channel channel, GaConst.Category gaCategory){
			if (!String.IsNullOrEmpty(name)){
				analytics.sendEvent(GaEventFactory.getLinkSeriesEvent(gaCategory, name));
			}
			view.goToSeries(seriesId, channel);
		}
		
		public void goToArticles(string seriesId, string name, Channel channel, GaConst.Category gaCategory){
			// Articles and the episode carousel build the series link event, so they are reported
			// as series links.
			if (!String.IsNullOrEmpty(name)){
				analytics.sendEvent(GaEventFactory.getLinkSeriesEvent(gaCategory, name));
			}
			view.goToArticles(seriesId, channel);
		}
		
		public void goToEpisodeCarousel(string seriesId, string name, Channel channel, GaConst.Category gaCategory){
			if (!String.IsNullOrEmpty(name)){
				analytics.sendEvent(GaEventFactory.getLinkSeriesEvent(gaCategory, name));
			}
			// Only this target passes the name on to the view along with the id.
			view.goToEpisodeCarousel(seriesId, channel, name);
		}
		
		public interface IView{
			bool hasInternet();
			
			void goToMovie(string id, Channel channel);
			void goToSeason(string id, Channel channel);
			void goToEpisode(string id, Channel channel);
			void goToSeries(string id, Channel channel);
			void goToArticles(string id, Channel channel);
			void goToEpisodeCarousel(string id, Channel channel, string name);
		}
	}
}
