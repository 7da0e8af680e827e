/*
 * Fetches a site's upcoming events and serves them through an observable. The per-site dictionary
 * is filled and then emptied within each subscription, so every subscription makes its own
 * request. Single events go through ApiUtil with no caching here.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
	public static class EventApi
	{
		private static Dictionary<string, List<EventItem>> eventsCache;

		static EventApi()
		{
			eventsCache = new Dictionary<string, List<EventItem>>();
		}

		public static IObservable<List<EventItem>> getEventsObservable(string siteId)
		{
			return Observable.Create<List<EventItem>>(observer =>
			{
				try
				{
					if (!eventsCache.ContainsKey(siteId))
					{
						List<EventItem> events = getUpcomingEvents(siteId);
						if (!eventsCache.ContainsKey(siteId))
						{
							eventsCache.Add(siteId, events);
						}
					}
					// The observer gets a copy of the cached list, so changes it makes do not
					// reach the dictionary.
					observer.OnNext(eventsCache[siteId].ToList());
					observer.OnCompleted();
				}
				catch (ArgumentException) { }
				catch (Exception e)
				{
					ErrorBus.postEvent(e);
				}
				// Runs on every path, including after an error, so nothing stays cached between
				// subscriptions.
				eventsCache.Clear();
				return System.Reactive.Disposables.Disposable.Empty;
			});

		}

		public static IObservable<EventItem> getSingleEventObservable(string eventId)
		{
			return ApiUtil.GetApiCallObservable<EventItem>(Constants.api + "/event/" + eventId + "?" + AppTypeConfig.getAppType(), ErrorHandleType.ToErrorBus);
		}

		public static List<EventItem> getUpcomingEvents(string siteId)
		{
			string url = Constants.api + "/event/upcoming?siteId=" + siteId + "&" + AppTypeConfig.getAppType();
			string token = FenveRa.PreferencesHelperAndroid.getInstance().getMycalendar();
			// When a user token exists, the stored calendar value is added to the query and the
			// token is set as the authentication header before the request.
			if (!string.IsNullOrEmpty(User.getToken()))
			{
				url += "&mycalendar=" + token;
				RestClient.setAuthenticationTokenHeader(User.getToken());
			}
			return Newtonsoft.Json.JsonConvert.DeserializeObject<List<EventItem>>(RestClient.GET(url));
		}
	}
}
