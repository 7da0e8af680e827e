/*
 * Click handlers and a callback for offline downloads. The delete listener confirms, loads the
 * asset, deletes the files and then the record, and resets the button. The download listener loads
 * and validates the asset in one observable chain, then starts the download, queues it, offers to
 * cancel it or explains a refusal. Subclasses supply the asset source and the per-step actions,
 * which read the loaded asset from a field set just before they run. The base callback sends the
 * download bar's show and hide broadcasts and removes a cancelled download's file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// A delete button of a downloaded title: after a yes, the asset is looked up, its files and records deleted and the button refreshed.
    /// </summary>
    public abstract class DeleteListener<T> : Java.Lang.Object, View.IOnClickListener
    {
        protected readonly NavigationActivity navActivity;
        /// <summary>
        /// The channel is captured at construction, so a listener built before a channel switch
        /// still acts on the old channel.
        /// </summary>
        protected readonly string channelId;
        /// <summary>
        /// Filled in just before DeleteFiles and DeleteAsset run; both read it.
        /// </summary>
        protected T assetToDelete;

        protected DeleteListener(NavigationActivity navActivity)
        {
            this.navActivity = navActivity;
            channelId = User.GetCurrentChannelId();
        }

        public abstract IObservable<T> GetAssetObservable();
        public abstract void DeleteFiles();
        public abstract void DeleteAsset();

        protected virtual void RefreshUIAfterDelete(View v)
        {
            if (v is Android.Widget.TextView button)
                button.Text = "Download";
        }

        public void OnClick(View v)
        {
            // Nothing is loaded until Delete is tapped; Cancel only closes the dialog.
            new AlertDialog.Builder(navActivity).SetTitle("Delete Download").SetMessage("Do you want to delete this download?")
                .SetPositiveButton("Delete", (s, e) => GetAssetObservable().applySchedulers().Subscribe(asset =>
                {
                    assetToDelete = asset;
                    DeleteFiles();
                    DeleteAsset();
                    RefreshUIAfterDelete(v);
                }, ex => UtilAndroid.HandleUnauthorizeOrForbiddenError(navActivity, false, ex as ApiException)))
                .SetNegativeButton("Cancel", null).Show();
        }

        /// <summary>
        /// A helper for subclasses; the base delete flow never calls it.
        /// </summary>
        protected void ShowDeleteSuccessDialog()
        {
            UtilAndroid.showDefaultDialog(navActivity, "Download Deleted", "This title has been deleted from your downloads.");
        }
    }

    /// <summary>
    /// A download button: the asset is fetched and checked off the UI thread (the checks block), then the download starts, waits in the
    /// queue behind another one, or a dialog tells why not.
    /// </summary>
    public abstract class DownloadClickListener<T> : Java.Lang.Object, View.IOnClickListener
    {
        /// <summary>
        /// Dialog text for each refusal. OK and IN_THE_QUEUE are handled in code, and any other
        /// result missing from this table throws KeyNotFoundException at lookup.
        /// </summary>
        static readonly Dictionary<DownloadValidateResult, (string title, string message)> refusals = new Dictionary<DownloadValidateResult, (string, string)>
        {
            { DownloadValidateResult.ALREADY_DOWNLOADED, (Constants.ALREADY_DOWNLOADED_TITLE, Constants.ALREADY_DOWNLOADED_MESSAGE) },
            { DownloadValidateResult.CONTENT_RESTRICTED, (Constants.RESTRICTED_DOWNLOAD_TITLE, Constants.RESTRICTED_DOWNLOAD_MESSAGE) },
            { DownloadValidateResult.NOT_ENOUGH_SPACE, (Constants.NOT_ENOUGH_SPACE_TITLE, Constants.NOT_ENOUGH_SPACE_MESSAGE) },
            { DownloadValidateResult.AUTHENTICATION_ERROR, (Constants.CHECK_INTERNET_TITLE, Constants.MAKE_SELECTION_AGAIN_MESSAGE) },
            { DownloadValidateResult.HAS_DRM, (Constants.DRM_DOWNLOAD_TITLE, Constants.DRM_DOWNLOAD_MESSAGE) },
        };

        protected readonly NavigationActivity navActivity;
        protected readonly string channelId;
        /// <summary>
        /// Stored inside the chain before ValidateDownload runs, so validation and StartDownload
        /// read the asset just loaded.
        /// </summary>
        protected T downloadAsset;

        protected DownloadClickListener(NavigationActivity navActivity)
        {
            this.navActivity = navActivity;
            channelId = User.GetCurrentChannelId();
        }

        public abstract DownloadValidateResult ValidateDownload();
        public abstract IObservable<T> GetAssetObservable();
        public abstract void StartDownload(View downloadButton);
        public abstract void CancelDownload();

        // Whether the title is sold only through vouchers, for the refusal's title.
        protected virtual bool voucherOnly => false;

        /// <summary>
        /// The base version only shows the queued notice.
        /// </summary>
        public virtual void QueueDownload()
        {
            UtilAndroid.showDefaultDialog(navActivity, Constants.ADD_TO_QUEUE_TITLE, Constants.ADD_TO_QUEUE_MESSAGE);
        }

        public virtual void OnClick(View v)
        {
            // Loading and validation form one chain, so the branching below sees only the
            // validation result, with the asset already stored.
            GetAssetObservable().Select(asset =>
            {
                downloadAsset = asset;
                return ValidateDownload();
            }).applySchedulers().Subscribe(result =>
            {
                if (result == DownloadValidateResult.OK)
                {
                    // Only one download runs at a time; a valid title requested while another
                    // downloads goes to the queue step instead.
                    if (OfflineHelper.Instance.HasItemDownloading())
                        QueueDownload();
                    else
                        StartDownload(v);
                }
                else if (result == DownloadValidateResult.IN_THE_QUEUE)
                {
                    // A title already downloading or queued can be cancelled from this dialog; OK
                    // leaves it as it is.
                    new AlertDialog.Builder(navActivity).SetTitle(Constants.TITLE_IS_DOWNLOADING_TITLE).SetMessage(Constants.TITLE_IS_DOWNLOADING_MESSAGE)
                        .SetPositiveButton("OK", null).SetNegativeButton("Cancel Download", (s, e) => CancelDownload()).Show();
                }
                else
                {
                    UtilAndroid.showDefaultDialog(navActivity, refusals[result].title, refusals[result].message);
                }
            }, ex => UtilAndroid.HandleUnauthorizeOrForbiddenError(navActivity, voucherOnly, ex as ApiException));
        }
    }

    /// <summary>
    /// Shows the download bar while a file downloads; a cancelled download leaves no partial file.
    /// </summary>
    public class AndroidDownloadCallback : IDownloadCallback
    {
        /// <summary>
        /// Protected so that subclasses can show dialogs on it.
        /// </summary>
        protected readonly Context context;
        readonly string filePath;

        public AndroidDownloadCallback(Context context, string filePath)
        {
            this.context = context;
            this.filePath = filePath;
        }

        public virtual void OnDownloadStarted()
        {
            context.SendBroadcast(new Intent(ConstIntent.ACTION_SHOW_DOWNLOAD_BAR));
        }

        public virtual void onDownloadCancelled()
        {
            // A missing file is not an error here as long as its folder exists, so a cancel before
            // any data was written still succeeds.
            File.Delete(filePath);
            context.SendBroadcast(new Intent(ConstIntent.ACTION_HIDE_DOWNLOAD_BAR));
        }

        /// <summary>
        /// Does nothing here; subclasses that show progress override it.
        /// </summary>
        public virtual void updateProgressPercentage(int progressOutOf100)
        {
        }

        public virtual void onDownloadFinished(string title)
        {
            context.SendBroadcast(new Intent(ConstIntent.ACTION_HIDE_DOWNLOAD_BAR));
        }
    }
}
