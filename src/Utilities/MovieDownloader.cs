/*
 * Downloads a movie's video, thumbnail and optional banner in parallel, one WebClient each. On
 * success it saves the movie and its video asset to the database; on cancel or error it deletes
 * the files. download creates fresh clients, subscribes to their zipped completions, then starts
 * the transfers. CancelDownload cancels all three clients, so a prior download call must have
 * created them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public class MovieDownloader : Downloader
    {
        private WebClient wcAsset;
        private WebClient wcThumb;
        private WebClient wcBanner;

        public MovieDownloader(IDownloadCallback callback) : base(callback)
        {
            
        }
        
        public void download(Movie movie, VideoAsset asset, string channelId)
        {
            //create folders for downloads
            PathUtil.CreateFoldersForDownloadMovie(channelId);
            
            //get paths to files after download successfully completed
            var thumbFileName = PathUtil.GetParentThumbPath(channelId, Constants.movie, movie.id, false);
            var bannerFileName = PathUtil.GetMovieOrSeasonBannerPath(channelId, Constants.movie, movie.id, false);
            var assetFileName = PathUtil.GetMovieVideoFilePath(channelId, movie.id, false);
            
            // The banner is optional: when its url is empty the banner client is neither awaited
            // nor started, while the asset and thumbnail clients always are.
            var hasBanner = !String.IsNullOrEmpty(movie.bannerPath.url);
            
            wcAsset = new WebClient();
            wcThumb = new WebClient();
            wcBanner = new WebClient();
            var webClients = new List<WebClient>{wcAsset, wcThumb};
            if (hasBanner)
            {
                webClients.Add(wcBanner);
            }

            //notify progress 0% so progress bar also become visible
            UpdateDownloadProgress(webClients, Constants.VOD, movie.id);
            
            //raise download started event
            callback.OnDownloadStarted();
            
            //OfflineHelper
            OfflineHelper.Instance.OnItemDownloadStart(Constants.VOD, movie.id, movie.name, movie.thumbPath.url); 
            
            //Start downloads
            var downloadSubscription = ConvertToCompleteEventArgsObservable(webClients).Zip()
                .applySchedulers()
                .Subscribe(tuple =>
                {
                    //Check download cancelled or error occursred
                    if (DownloadCancelledOrError(tuple))
                    {
                        //Delete downloaded files
                        System.IO.File.Delete(assetFileName);
                        // All three paths are deleted whether or not each transfer wrote a file;
                        // File.Delete does nothing for a file that does not exist.
                        System.IO.File.Delete(thumbFileName);
                        System.IO.File.Delete(bannerFileName);
                        
                        //notify user about download cancelled
                        callback.onDownloadCancelled();
                        
                        //OfflineHelper
                        OfflineHelper.Instance.OnItemDownloadCancelOrComplete(Constants.VOD, movie.id);
                    }
                    else
                    {
                        //Save movie and asset to database
                        var saveMovie = MovieRepository.Instance.saveMovie(movie, channelId, thumbFileName, bannerFileName);
                        // The video asset is stored under movie.movieEpisodeId, while the movie
                        // row and the OfflineHelper calls use movie.id.
                        var saveVideoAsset = AvAssetRepository.Instance
                            .saveVideoAsset(asset, movie.movieEpisodeId, channelId, assetFileName, VideoAssetType.Movie);
                        
                        //Save to database
                        var downloadCompleteSubscription = saveVideoAsset.Zip(saveMovie, (a, m) =>
                        {
                            // The combined value is discarded; only the zip's completion, in the
                            // second Subscribe argument, triggers the finish notifications.
                            return Unit.Default;
                        }).applySchedulers().Subscribe(
                            (unit) =>
                            {
                                
                            },
                            () =>
                            {
                                //OfflineHelper
                                OfflineHelper.Instance.OnItemDownloadCancelOrComplete(Constants.VOD, movie.id);
                                
                                //publish download finished event
                                callback.onDownloadFinished(movie.name);
                                
                            });
                    }
                    // Runs once either branch's work has been started, not finished; the banner
                    // client is disposed even when it was never used.
                    wcAsset.Dispose();
                    wcThumb.Dispose();
                    wcBanner.Dispose();
                });
            // The subscription is in place before any DownloadFileAsync call below.
            subscriptions.Add(downloadSubscription);
            
            //start asynchronous downloads
            wcAsset.DownloadFileAsync(new Uri(asset.assetPath.url), assetFileName);
            wcThumb.DownloadFileAsync(new Uri(movie.thumbPath.url), thumbFileName);
            if (hasBanner)
            {
                wcBanner.DownloadFileAsync(new Uri(movie.bannerPath.url), bannerFileName);   
            }
        }

        public void CancelDownload()
        {
            // Cancels every client; cancelled transfers then reach the subscriber in download,
            // which checks for cancellation or error and takes the delete branch.
            wcAsset.CancelAsync();
            wcThumb.CancelAsync();
            wcBanner.CancelAsync();
        }
    }
}
