/*
 * Touch listener that runs its action on the first touch only and never consumes events, so the
 * view still handles them.
 */
using System;
using Android.Views;

namespace FenveRa
{
	public class OnFirstTouchListener : Java.Lang.Object, View.IOnTouchListener
	{
		bool hasTouched = false;
		Action action = null;

		public OnFirstTouchListener(Action action)
		{
			this.action = action;
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			if(!hasTouched)
			{
				action?.Invoke();
				hasTouched = true;
			}
			return false;
		}
	}
}
