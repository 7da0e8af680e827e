/*
 * Supplies carousel pages to a view pager from one of three item lists. Each constructor copies
 * its list into a two-column table of image path and id or index, and sets the count to the list
 * length. Only the article constructor also collects titles. GetItem builds a PageAdapter fragment
 * from the row at the position wrapped by the row count, so a count raised by SetCount repeats
 * rows instead of reading past the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
	public class PageIndicatorAdapter : FragmentPagerAdapter
	{
		private readonly NavigationActivity activity;

		/// <summary>
		/// Row i holds the image path and id of item i; in the URL constructor, column 1 holds the
		/// list index as text instead.
		/// </summary>
		private String[,] _content;
		private String _type;
		private int mCount;
		private List<string> _title = new List<string>();

		public PageIndicatorAdapter(FragmentManager fm, List<GarvanexCouponCarouselModel> model, string type) : base(fm)
		{
			int mCount = 0;
			String[,] _content = new String[model.Count, 2];
			for (mCount = 0; mCount < model.Count; mCount++)
			{
				_content[mCount, 0] = model[mCount].marketing_image;
				_content[mCount, 1] = model[mCount].coupon_id.ToString();
			}
			this._content = _content;
			this.mCount = mCount;
			this._type = type;
		}
		
        public PageIndicatorAdapter(FragmentManager fm, List<string> url,string type) : base(fm)
		{
			int mCount = 0;
			String[,] _content = new String[url.Count, 2];

			for (mCount = 0; mCount < url.Count; mCount++)
			{
				_content[mCount, 0] = url[mCount];
				_content[mCount, 1] = mCount.ToString();
			}
			this._content = _content;
			this.mCount = mCount;
			this._type = type;

		}
        public PageIndicatorAdapter(FragmentManager fm, List<NewArticleCarouselImage> model, string type) : base(fm)
		{
			int mCount = 0;
			String[,] _content = new String[model.Count, 2];
			for(mCount = 0; mCount < model.Count; mCount++)
			{
				_content[mCount,0] = model[mCount].image_path;
				_content[mCount,1] = model[mCount].id.ToString();
				_title.Add(model[mCount].title);
			}
			this._content = _content;
			this.mCount = mCount;
			this._type = type;
		}

		/// <summary>
		/// With 3 rows and a count of 5, position 4 reads row 1; titles wrap by their own count in
		/// the same way, and a null title is passed when there are none.
		/// </summary>
		public override AndroidX.Fragment.App.Fragment GetItem(int position)
		{
			if(_title.Count == 0)
			return new PageAdapter(this._content[position % _content.GetLength(0), 0], this._content[position % _content.GetLength(0), 1],_type, null);
			
			return new PageAdapter(this._content[position % _content.GetLength(0), 0], this._content[position % _content.GetLength(0), 1], _type, this._title[position % _title.Count]);
		}

		public override int Count
		{
			get { return this.mCount; }
		}

		public void SetCount(int count)
		{
			System.Console.WriteLine("Setting count to " + count.ToString());
			// Counts outside 1 to 10 are ignored and leave the pager unchanged.
			if (count > 0 && count <= 10)
			{
				mCount = count;
				NotifyDataSetChanged();
			}
		}

        
    }
}
