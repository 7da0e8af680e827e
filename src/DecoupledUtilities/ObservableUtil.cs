/*
 * Turns a synchronous function or action into a cold observable that runs the work on each
 * subscription, on the subscribing thread.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace DecoupledUtilities
{
    public static class ObservableUtil
    {
        /// <summary>
        /// Each subscriber triggers a fresh call of function and receives exactly one value and
        /// then completion, or OnError if the call throws.
        /// </summary>
        public static IObservable<T> Create<T>(Func<T> function)
        {
            return Observable.Create<T>(observer =>
            {
                try
                {
                    var t = function();
                    observer.OnNext(t);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }

                // Nothing is cancellable: the work has already finished by the time the
                // subscription is returned, so disposing has no effect.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Emits Unit.Default once after the action succeeds, so callers can observe completion of
        /// work that has no result.
        /// </summary>
        public static IObservable<Unit> CreateUnit(Action action)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    action();
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }

                return Disposable.Empty;
            });
        }
    }
}
