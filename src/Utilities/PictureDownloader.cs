/*
 * Downloads one article picture with WebClient into the channel's article folder. On success it
 * records the picture through ArticleRepository, so the picture can be looked up by content type.
 * Start and cancellation are reported through the callback given to the base class. A cancelled or
 * failed download deletes the file at the target path.
 */
using System;
using System.IO;
using System.Net;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class PictureDownloader : Downloader
    {
        WebClient wcPicture;

        public PictureDownloader(IDownloadCallback callback) : base(callback)
        {
        }

        public void download(string contentType, string url, string channelId)
        {
            PathUtil.createFolderForArticle(channelId);

            String fileName = "";
            try
            {
                // The file name is the text after the last '/', so a url ending in
                // "/images/cover.jpg" saves as cover.jpg. A url with no '/' is used whole, since
                // LastIndexOf gives -1 and the substring starts at 0.
                fileName = url.Substring(url.LastIndexOf("/", StringComparison.Ordinal) + 1);
            }
            catch (ArgumentNullException e)
            {
                Console.WriteLine(e.Message);
            }

            var pictureFilePath = PathUtil.GetArticlePageFilePathNew(channelId, fileName, false);
            wcPicture = new WebClient();

            var completed = convertDownloadFileCompletedEventToObservable(wcPicture);

            callback.OnDownloadStarted();

            subscriptions.Add(completed
              .SubscribeOn(NewThreadScheduler.Default)
              .Subscribe((args) =>
              {
                  // Cancelled is set after CancelDownload, and Error after a failed transfer.
                  // Either way the file written so far is removed and the record is not saved.
                  if (args.Cancelled || args.Error != null)
                  {
                      File.Delete(pictureFilePath);
                      callback.onDownloadCancelled();
                  }
                  else
                  {
                      RxUtil.applySchedulers(
                        ArticleRepository.Instance.saveArticlePicture(pictureFilePath, url, channelId, contentType))
                        .Subscribe(_ => { }, e => Console.WriteLine(e.Message));
                  }
                  // The client is disposed on both paths, so each WebClient serves a single
                  // download.
                  wcPicture.Dispose();
              }));

            try
            {
                wcPicture.DownloadFileAsync(new Uri(url), pictureFilePath);
            }
            catch (WebException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Acts on the client of the most recent download call, since each call replaces wcPicture.
        /// </summary>
        public void CancelDownload()
        {
            wcPicture.CancelAsync();
        }
    }
}
