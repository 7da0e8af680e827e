/*
 * Spinner-with-hint adapter over note color codes. Each item's text becomes a label, a trailing
 * "Select" label is added, and each drop-down row's background is painted with the matching item's
 * code color.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using DecoupledUtilities;
using System.Collections.Generic;

namespace FenveRa
{
	public class ColorCodeAdapter : SpinnerWithHintAdapter
	{
		private readonly List<NorsaniaNoteColorCodeItem> items;

		private static List<string> GetColorCodes(List<NorsaniaNoteColorCodeItem> colorItems)
		{
			var colorArray = colorItems.ConvertAll(input => input.text);
			// Appended after the item labels, so it is the last label and the list is one longer
			// than items.
			colorArray.Add("Select");
			return colorArray;
		}

		public ColorCodeAdapter(Context context, List<NorsaniaNoteColorCodeItem> items) : base(context, GetColorCodes(items))
		{
			this.items = items;
		}

		public override Android.Views.View GetDropDownView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
		{
			var view = base.GetDropDownView(position, convertView, parent);

			// The ?. turns a null item into a null code, which is then passed to ParseColor.
			var backgroundColor = UtilAndroid.ParseColor(items[position]?.code);
			view.SetBackgroundColor(backgroundColor);

			return view;
		}
	}
}
