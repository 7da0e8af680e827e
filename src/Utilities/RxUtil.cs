/*
 * Rx extension helpers for periodic re-subscription and for choosing the subscribe and observe
 * schedulers.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Reactive.Concurrency;

namespace Utilities
{
    public static class RxUtil
    {
        public static IObservable<T> repeatImmediately<T>(this IObservable<T> obs, TimeSpan interval)
        {
            // StartWith(-1) emits at once, so obs runs immediately and then every interval;
            // SelectMany merges the runs without cancelling earlier ones.
            return Observable.Interval(interval)
            .StartWith(-1)
            .SelectMany(time => obs);
        }

		public static IObservable<T> applySchedulers<T>(this IObservable<T> obs)
		{
			// The context is read when applySchedulers is called, not at subscription.
			var context = SynchronizationContext.Current;
			var observed = obs.SubscribeOn (NewThreadScheduler.Default);
			return context != null ? observed.ObserveOn (context) : observed.ObserveOn (TaskPoolScheduler.Default);
		}
    }
}
