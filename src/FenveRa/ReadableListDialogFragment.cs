/*
 * Shows an episode's readable material, PDFs and Bible passages, in a list dialog. ReadableItem
 * gives both kinds one shape, with isPdf telling whether pdfUrl or bibleContent is filled. The
 * fragment keeps the two source lists along with the episode id and label. Once its layout is
 * initialized, it hands them to a ReadableItemAdapter that serves as both the list's adapter and
 * its item click listener.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;

using Utilities;
using Android.OS;

namespace FenveRa
{
    public class ReadableItem
    {
        public bool isPdf;
        public string label;
        public string pdfUrl;
        public string bibleContent;

        public static ReadableItem FromPdf(PdfItem pdfItem)
        {
            return new ReadableItem { label = pdfItem.label, pdfUrl = pdfItem.pdfUrl, isPdf = true };
        }

        public static ReadableItem FromVerse(BibleItem bibleItem)
        {
            return new ReadableItem { label = bibleItem.label, bibleContent = bibleItem.body, isPdf = false };
        }
    }

    public class ReadableListDialogFragment : ListDialogFragment
    {
        public const string TAG = "ReadableList";

        private readonly List<PdfItem> pdfItems;
        private readonly List<BibleItem> bibleItems;
        private string episodeId;
        private string episodeLabel;

        public ReadableListDialogFragment(NavigationActivity activity, List<PdfItem> pdfItems, List<BibleItem> bibleItems, string id, string label)
            : base(activity)
        {
            this.pdfItems = pdfItems;
            this.bibleItems = bibleItems;
            episodeId = id;
            episodeLabel = label;
        }

        public override void InitializeLayout()
        {
            base.InitializeLayout();

            // The dialog's Dismiss is passed in as ExtraAction, which gives the adapter a way to
            // close this dialog.
            var adapter = new ReadableItemAdapter(navigationActivity, pdfItems, bibleItems, this.episodeId, this.episodeLabel) { ExtraAction = Dismiss };
            listView.Adapter = adapter;
            listView.OnItemClickListener = adapter;
        }
    }
}
