using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;

namespace DecoupledUtilities
{
    public static class ObservableExtension
    {
		public static IObservable<T> RepeatImmediately<T>
            (this IObservable<T> observable, TimeSpan interval)
        {
            // StartWith(-1) makes the first run start at once instead of after one interval.
            // SelectMany merges the runs, so a slow source can overlap the next tick.
            return Observable.Interval(interval)
                             .StartWith(-1)
                             .SelectMany(time => observable);
        }

        public static IObservable<T> ApplySchedulers<T>
            (this IObservable<T> observable)
        {
            // Work runs on a new thread. Results go to the context current at call time; off the UI
            // thread there is none, and they go to the task pool, in order.
            var context = SynchronizationContext.Current;
            var observed = observable.SubscribeOn(NewThreadScheduler.Default);
            return context != null ? observed.ObserveOn(context) : observed.ObserveOn(TaskPoolScheduler.Default);
        }
    }
}
