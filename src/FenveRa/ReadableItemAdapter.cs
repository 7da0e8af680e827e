/*
 * Lists an episode's PDF documents followed by its Bible passages as plain text rows in one list.
 * As that list's item-click listener, it opens the tapped row in the navigation activity. OrEmpty
 * lets either input list be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using DecoupledUtilities;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// An episode's documents, then its Bible passages; a tap opens the document or the passage.
    /// </summary>
    public class ReadableItemAdapter : BaseAdapter, AdapterView.IOnItemClickListener
    {
        readonly NavigationActivity navActivity;
        readonly List<ReadableItem> items;

        public Action ExtraAction { get; set; }

        public ReadableItemAdapter(NavigationActivity navActivity, List<PdfItem> pdfItems, List<BibleItem> bibleItems, string episodeId, string label)
        {
            this.navActivity = navActivity;
            // PDFs come first, so positions below the PDF count are documents and the remaining
            // positions are passages.
            items = pdfItems.OrEmpty().Select(ReadableItem.FromPdf).Concat(bibleItems.OrEmpty().Select(ReadableItem.FromVerse)).ToList();
        }

        public override int Count => items.Count;

        /// <summary>
        /// Rows carry no Java object; OnItemClick reads items directly by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => null;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return new TextView(navActivity) { Text = items[position].label };
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            var item = items[position];
            // A document opens its URL in the PDF viewer; a passage opens Bible content by its
            // label, sliding in from the bottom.
            if (item.isPdf)
                navActivity.replaceFragment(PdfViewFragment.NewInstance(item.pdfUrl, false), "pdf_view_fragment" + item.pdfUrl);
            else
                navActivity.ReplaceFragment(BibleContentFragment.NewInstance(item.label, null), "BibleContent", SwitchPageAnimationType.FromBottom);
            // When set, runs after either navigation.
            ExtraAction?.Invoke();
        }
    }
}
