/*
 * Logs an analytics link event carrying the event's name, with no name check, then hands the whole
 * EventItem to the view so it can show that event's detail page.
 */
namespace Utilities
{
	public class EventDetailNavigator
	{
		private EventDetailNavigator.IView view;
		private IAnalytics analytics;
		
		public EventDetailNavigator (EventDetailNavigator.IView view, IAnalytics analytics)
		{
			this.view = view;
			this.analytics = analytics;
		}
		
		public void goToEventDetail(EventItem ev, GaConst.Category gaCategory){
			analytics.sendEvent (GaEventFactory.getEventsLinkEvent(gaCategory, ev.eventName));
			view.goToEventDetail (ev);
		}
		
		public interface IView{
			void goToEventDetail (EventItem ev);
		}
	}
}
