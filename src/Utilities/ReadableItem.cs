/*
 * JSON shapes for readable content lists: PDFs with a label and a link read from pdf_url, and
 * Bible entries with a label and body text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
    public class PdfItem
    {
        public string label;
		[JsonProperty(PropertyName = "pdf_url")]
		public string pdfUrl;
    }


    #region BibleJson
    public class BibleItem
    {
        public string label;
        public string body;
    }


    #endregion

    public class ReadableItemLists
    {
        public List<PdfItem> pdfs;
        public List<BibleItem> bibles;
    }
}
