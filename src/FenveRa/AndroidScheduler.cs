using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using Android.OS;

namespace FenveRa
{
    /// <summary>
    /// Runs Rx work as messages of the handler's looper, so observers get their values on its thread.
    /// </summary>
    public class AndroidScheduler : LocalScheduler
    {
        readonly Handler handler;

        public AndroidScheduler(Handler handler)
        {
            this.handler = handler;
        }

        public override IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var cancelled = new BooleanDisposable();
            var work = new SingleAssignmentDisposable();
            handler.PostDelayed(() =>
            {
                if (!cancelled.IsDisposed)
                    work.Disposable = action(this, state);
            }, (long)Math.Max(0, Scheduler.Normalize(dueTime).TotalMilliseconds));
            return StableCompositeDisposable.Create(cancelled, work);
        }
    }
}
