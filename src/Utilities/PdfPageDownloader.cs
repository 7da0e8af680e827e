/*
 * Downloads one PDF from a URL into the channel's PDF folder and records it in the repository once
 * it completes. Start, progress and cancellation are reported through the callback. The
 * WebClient's progress and completion events are turned into observables and subscribed before
 * DownloadFileAsync starts. CancelDownload acts on the client created by the latest download call.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class PdfPageDownloader : Downloader
    {
        private WebClient wcPdf;
        
        public PdfPageDownloader(IDownloadCallback callback) : base(callback)
        { }
        
        public void download(ButtonType buttonType, string url, string channelId)
        {
            PathUtil.createFolderForPdfPage(channelId);
            var pdfName = "";
            try
            {
                // The file name is the text after the last slash, e.g. "a/b/doc.pdf" gives
                // "doc.pdf"; a URL with no slash keeps the whole string.
                pdfName = url.Substring(url.LastIndexOf('/') + 1);
            }
            catch (ArgumentNullException ex)
            {
                Console.WriteLine(ex.Message);
            }

            var pdfFilePath = PathUtil.GetPdfPageFilePathNew(channelId, pdfName, false);

            wcPdf = new WebClient();
            
            var downloadCompleted = convertDownloadFileCompletedEventToObservable(wcPdf);

            convertProgressUpdatedEventToObservable(wcPdf).applySchedulers().Subscribe(pdf =>
            {
                var total = pdf.TotalBytesToReceive;
                var received = pdf.BytesReceived;
                // Progress is the fraction received, scaled by DOWNLOAD_PROGRESS_MULTIPLIER; 250
                // of 1000 bytes gives 0.25 times the multiplier.
                var percentage = ((double) received / total);
                callback.updateProgressPercentage((int)(percentage * Constants.DOWNLOAD_PROGRESS_MULTIPLIER));
            });
            callback.OnDownloadStarted();

            subscriptions.Add(downloadCompleted.SubscribeOn(NewThreadScheduler.Default).Subscribe((args) =>
            {
                // A cancelled or failed download deletes the partial file at the path. The client
                // is disposed in either case.
                if (args.Cancelled || args.Error != null)
                {
                    System.IO.File.Delete(pdfFilePath);
                    callback.onDownloadCancelled();
                }
                else
                {
                    // Asynchronously save the downloaded PDF page data to the SQLite
                    PdfPageRepository.Instance.savePdfPage(
                        pdfFilePath, url, channelId, buttonType).applySchedulers().Subscribe(_ => { }, e => Console.WriteLine(e.Message));
                }
                wcPdf.Dispose();
            }));

            try
            {
                wcPdf.DownloadFileAsync(new Uri(url), pdfFilePath);
            }
            catch (WebException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public void CancelDownload()
        {
            wcPdf.CancelAsync();
        }
    }
}
