using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
	//SpinnerAdapter sin el arrow que indica ubica un item como default
	public class SpinnerAdapterHintAtTop : SpinnerAdapter
	{
		/// <summary>
		/// Passes the hint flag as true and a transparent white colour to the base adapter, then
		/// clears withArrow after base construction.
		/// </summary>
		public SpinnerAdapterHintAtTop (Activity activity, List<String> choices) : base(choices, activity, ConstAndroid.TransparentWhite, true) {
			base.withArrow = false;
		}
	}
}
