namespace Utilities
{
    // for updating download progress
    public interface IDownloadCallback
    {
        void OnDownloadStarted();
        void onDownloadCancelled();
        /// <summary>
        /// Percent from 0 to 100.
        /// </summary>
        void updateProgressPercentage(int progressOutOf100);
        void onDownloadFinished(string title);
    }
}
