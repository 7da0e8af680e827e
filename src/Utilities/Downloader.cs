/*
 * Turns WebClient download events into Rx streams so a subclass can run several file downloads as
 * one item. A subclass passes its clients to UpdateDownloadProgress, which merges their byte
 * counts into one percentage sent to OfflineHelper and the callback. It also passes them to
 * ConvertToCompleteEventArgsObservable, which starts listening for each client's completion at
 * once. DownloadCancelledOrError then judges the combined completion events. Every subscription
 * goes into the shared CompositeDisposable, so both setup calls should come before the clients
 * start downloading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive;
using DecoupledUtilities;

namespace Utilities
{
    public class DownloadProgressInfo
    {
        public long bytesReceived;
        public long totalBytesToReceive;

        public DownloadProgressInfo(long bytesReceived, long totalBytesToReceive)
        {
            this.bytesReceived = bytesReceived;
            this.totalBytesToReceive = totalBytesToReceive;
        }
    }

    public abstract class Downloader
    {
        protected IDownloadCallback callback;
        protected CompositeDisposable subscriptions;

        public Downloader(IDownloadCallback callback)
        {
            this.callback = callback;
            this.subscriptions = new CompositeDisposable();
        }

        /// <summary>
        /// Maps each progress event to received and total bytes. When the event's total is -1, the
        /// Content-Length response header is used instead, and a missing header gives 0 because
        /// Convert.ToInt32 of a null string returns 0.
        /// </summary>
        protected virtual IObservable<DownloadProgressInfo> getDownloadProgressInfo(WebClient wc)
        {
            return Observable.FromEventPattern<DownloadProgressChangedEventHandler, DownloadProgressChangedEventArgs>(
                    h => wc.DownloadProgressChanged += h,
                    h => wc.DownloadProgressChanged -= h)
                .Select(e =>
                {
                    long total = e.EventArgs.TotalBytesToReceive;
                    if (total == -1)
                    {
                        total = Convert.ToInt32(wc.ResponseHeaders[HttpRequestHeader.ContentLength]);
                    }
                
                    return new DownloadProgressInfo(e.EventArgs.BytesReceived, total);
                });
        }

        /// <summary>
        /// Sums across all clients before dividing, so a large file weighs more. For example, 50 of
        /// 100 and 150 of 300 give 200 of 400, which is passed to ProgressOutOfHundred.
        /// </summary>
        protected int ConvertProgressInfoToProgress(IEnumerable<DownloadProgressInfo> progressInfos)
        {
            long totalByteToReceive = 0L;
            long totalByteReceived = 0L;
            foreach (var info in progressInfos)
            {
                totalByteToReceive += info.totalBytesToReceive;
                totalByteReceived += info.bytesReceived;
            }

            return totalByteReceived.ProgressOutOfHundred(totalByteToReceive);
        }

        protected virtual IObservable<AsyncCompletedEventArgs> convertDownloadFileCompletedEventToObservable(WebClient wc)
        {
            // Listens from now on, so a download that completes before the caller's (new-thread) subscription is not missed.
            var completed = Observable.FromEventPattern<AsyncCompletedEventHandler, AsyncCompletedEventArgs>(
                    handler => new AsyncCompletedEventHandler(handler.Invoke), h => wc.DownloadFileCompleted += h,
                    h => wc.DownloadFileCompleted -= h)
                .Select(e => e.EventArgs).Replay(1);
            completed.Connect();
            return completed;
        }

        protected virtual IObservable<DownloadProgressChangedEventArgs> convertProgressUpdatedEventToObservable(
            WebClient wc)
        {
            return Observable.FromEventPattern<DownloadProgressChangedEventHandler, DownloadProgressChangedEventArgs>(
                    handler => new DownloadProgressChangedEventHandler(handler.Invoke), h => wc.DownloadProgressChanged += h,
                    h => wc.DownloadProgressChanged -= h)
                .Select(e => e.EventArgs);
        }

        /// <summary>
        /// One cancelled or failed client is enough to treat the whole set as failed; null entries
        /// are skipped.
        /// </summary>
        protected bool DownloadCancelledOrError(IEnumerable<AsyncCompletedEventArgs> eventArgs)
        {
            foreach (var args in eventArgs.OrEmpty())
            {
                if (args != null && (args.Cancelled || args.Error != null))
                    return true;
            }
            return false;
        }

        protected void UpdateDownloadProgress(IEnumerable<WebClient> webClients, int downloadItemType, string downloadItemId)
        {
            // CombineLatest emits only after every client has reported progress at least once,
            // then recomputes on each new event from any client.
            IObservable<int> progressObservable = webClients.Select(getDownloadProgressInfo).CombineLatest(ConvertProgressInfoToProgress);
            subscriptions.Add(progressObservable.applySchedulers()
                .Subscribe(progress =>
                {
                    OfflineHelper.Instance.OnItemDownloadProgress(downloadItemType, downloadItemId, progress);
                    callback.updateProgressPercentage(progress);
                }));
        }

        protected IEnumerable<IObservable<AsyncCompletedEventArgs>> ConvertToCompleteEventArgsObservable(IEnumerable<WebClient> webClients)
        {
            // ToList makes each client's replayed listener connect here; a lazy Select would only
            // connect when Zip enumerates it, and a completion that came earlier could be missed.
            return webClients.Select(convertDownloadFileCompletedEventToObservable).ToList();
        }
    }
}
