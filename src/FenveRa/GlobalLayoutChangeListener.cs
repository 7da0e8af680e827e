/*
 * One-shot global layout listener: on the first layout pass it unregisters itself from the given
 * observer, if that observer is still alive, then runs the callback.
 */
using System;
using Android.Views;

namespace FenveRa
{
	public class GlobalLayoutChangeListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
	{
		Action onGlobalLayout;
		ViewTreeObserver observer;

		public GlobalLayoutChangeListener(Action onGlobalLayout, ViewTreeObserver observer)
		{
			this.onGlobalLayout = onGlobalLayout;
			this.observer = observer;
		}

		public void OnGlobalLayout()
		{
			if (observer.IsAlive)
			{
				observer.RemoveOnGlobalLayoutListener(this);
			}
			onGlobalLayout?.Invoke();
		}
	}
}
