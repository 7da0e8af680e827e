/*
 * Ties a set of Rx subscriptions to the dialog fragment's started period: a new set is made in
 * OnStart and disposed and cleared in OnStop. Derived fragments call addSubscription only between
 * those two calls.
 */
using System;
using System.Reactive.Disposables;
using Android.OS;
using AndroidX.Fragment.App;

namespace FenveRa
{
    public class BaseDialogFragment : DialogFragment
	{
        CompositeDisposable subscriptions;

        public override void OnStart()
        {
            base.OnStart();
            subscriptions = new CompositeDisposable();
        }

        public override void OnStop()
        {
            base.OnStop();
            if (!subscriptions.IsDisposed)
            {
                unsubscribe();
            }
        }

        protected void addSubscription(IDisposable subscription)
        {
            subscriptions.Add(subscription);
        }

        void unsubscribe()
        {
            subscriptions.Dispose();
            subscriptions = null;
        }
	}
}
