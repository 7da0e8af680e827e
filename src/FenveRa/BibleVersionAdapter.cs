/*
 * Spinner adapter that keeps the base adapter's setup for each Bible version row but shows the
 * version's short name, right-aligned.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DecoupledUtilities;

namespace FenveRa
{
	public class BibleVersionAdapter : SimpleSpinnerAdapter
	{
		public BibleVersionAdapter(Context context, string[] bibleVersionNames, Color textColor) : base(context, bibleVersionNames, textColor)
		{
		}

		protected override void SetupTextView(int position, TextView textView)
		{
			base.SetupTextView(position, textView);
			// The short-name table is indexed by spinner position, so its order must match the
			// names array given to the constructor.
			var bibleVersionShortName = BibleConstants.BIBLE_VERSION_SHORT_NAMES[position];

			textView.Gravity = GravityFlags.End;
			textView.Text = bibleVersionShortName;

		}
	}
}
