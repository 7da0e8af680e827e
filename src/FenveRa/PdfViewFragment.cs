using System.IO;

namespace FenveRa
{
    /// <summary>
    /// A document, read from its downloaded copy when there is one.
    /// </summary>
    public class PdfViewFragment : WebFragment
    {
        public static PdfViewFragment NewInstance(string pdfUrl, bool linkedFromNotification)
        {
            var url = File.Exists(pdfUrl) ? new System.Uri(pdfUrl).AbsoluteUri : pdfUrl;
            return new PdfViewFragment { Arguments = newInstance(WebFragmentType.Pdf, url, linkedFromNotification).Arguments };
        }
    }
}
