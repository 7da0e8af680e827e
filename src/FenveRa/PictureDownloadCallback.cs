/*
 * Download callback for pictures that hands its context and file path to the base class and does
 * nothing on completion.
 */
using Android.Content;

namespace FenveRa
{
    public class PictureDownloadCallback : AndroidDownloadCallback
    {
        public PictureDownloadCallback(Context context, string filePath) : base(context, filePath)
        {
        }

        public override void onDownloadFinished(string title)
        {
            // Do nothing
        }
    }
}
