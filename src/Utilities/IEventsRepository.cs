/*
 * Fetches the events for a site as a list, or a single event by id.
 */
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Utilities
{
    public interface IEventsRepository
    {
        IObservable<List<EventItem>> getEvents(string siteId);
        IObservable<EventItem> getSingleEvent(string eventId);
    }
}
