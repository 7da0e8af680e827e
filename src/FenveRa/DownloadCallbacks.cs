/*
 * Download callbacks that drive a button's label: progress shows as a percentage, a cancel
 * restores "Download", and a finish relabels the button for deletion, installs a fresh delete
 * listener and shows a completion dialog. The base class still sends the download bar broadcasts
 * and removes the partial file, so each override calls it first. The movie variant fixes the file
 * path and the delete listener for one movie.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Shows a download's progress on its button; when it finishes the button deletes the download.
    /// </summary>
    public class DownloadButtonCallback : AndroidDownloadCallback
    {
        readonly Func<View.IOnClickListener> deleteListener;

        /// <summary>
        /// Set by the owner after construction; while it is null, label updates and the listener
        /// swap are skipped.
        /// </summary>
        public View DownloadButton { get; set; }

        public DownloadButtonCallback(Context context, string filePath, Func<View.IOnClickListener> deleteListener) : base(context, filePath)
        {
            this.deleteListener = deleteListener;
        }

        public override void updateProgressPercentage(int progressOutOf100)
        {
            SetText("Downloading " + progressOutOf100 + "%");
        }

        public override void onDownloadCancelled()
        {
            base.onDownloadCancelled();
            SetText("Download");
        }

        public override void onDownloadFinished(string title)
        {
            base.onDownloadFinished(title);
            SetText("Delete download");
            // The factory runs only here, so a delete listener is made only once a download has
            // finished.
            DownloadButton?.SetOnClickListener(deleteListener());
            // The dialog needs an Activity; any other context is passed on as null.
            UtilAndroid.showDefaultDialog(context as Activity, Constants.DOWNLOAD_COMPLETE_NOTI_TITLE, title);
        }

        void SetText(string text)
        {
            if (DownloadButton is TextView button)
                button.Text = text;
        }
    }

    public class MovieDownloadCallback : DownloadButtonCallback
    {
        public MovieDownloadCallback(NavigationActivity navActivity, Movie movie)
            : base(navActivity, PathUtil.GetMovieVideoFilePath(User.GetCurrentChannelId(), movie.id, false), () => new MovieDeleteListener(navActivity, movie))
        {
        }
    }
}
