/*
 * Serves event lists for a site through a lazily created singleton. When InternetCheck reports a
 * connection it reads from EventApi and writes each result to a per-site file cache; otherwise it
 * reads that cache. prefetchEvents runs getEvents for every site of a channel so the cache is
 * filled ahead of offline use.
 */
namespace Utilities
{
	using System;
	using System.Collections.Generic;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Reactive.Disposables;
	using Utilities.FileStore;

	public class EventsRepository : IEventsRepository
	{
		private static EventsRepository instance = null;

		public static EventsRepository Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new EventsRepository();
				}
				return instance;
			}
		}

		private EventsRepository()
		{
		}

		public IObservable<Unit> prefetchEvents(IChannelRepository repo, string channelId)
        {
			return repo.getChannelSites(channelId)
				.Select(orgData => orgData.sites)
				.SelectMany(sites => sites.ToObservable())
				.SelectMany(site => getEvents(site.id))
				.Select(events => Unit.Default);
        }

		public IObservable<List<EventItem>> getEvents(string siteId)
		{
			var cache = new EventsFileStore(siteId);

			if (InternetCheck.hasInternet())
			{
				// The cache write sits inside Do, so it happens only when the returned observable
				// is subscribed and emits a list.
				return EventApi.getEventsObservable(siteId).Do(events =>
				{
					cache.put(events);
				});
			}
			else
			{
				return cache.get();
			}
		}

		public IObservable<EventItem> getSingleEvent(string eventId)
        {
			return EventApi.getSingleEventObservable(eventId);
		}

	}
}
