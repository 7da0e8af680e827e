/*
 * Holds one TextView reference for a list row view.
 */
using Android.Widget;

namespace FenveRa
{
	class ListHolder
	{
		public TextView tvItem;
	}
}
