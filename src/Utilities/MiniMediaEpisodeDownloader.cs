/*
 * Downloads one episode's files in parallel with one WebClient per file, then either stores the
 * episode and its assets in the database or deletes whatever was written. The files are the
 * episode thumbnail, the season poster when there is one, and the audio, video and PDFs. download
 * fills the client and path fields, builds the list of clients to wait on, subscribes to their
 * zipped completions and only then starts the transfers. The subscriber runs once every awaited
 * client has reported. It picks the cleanup or the save branch through DownloadCancelledOrError,
 * then disposes all clients. CancelDownload calls CancelAsync on each client, and the same
 * subscriber handles the result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;
using SQLite;

namespace Utilities
{
    public class MiniMediaEpisodeDownloader : Downloader
    {
        private WebClient wcAudio;
        private WebClient wcVideo;
        private WebClient wcSeriesImage;
        private WebClient wcEpisodeImage;
        /// <summary>
        /// One client per PDF, at the same index as its path in pdfFileNames and its record in
        /// pdfItems; download fills all three lists in one loop.
        /// </summary>
        private List<WebClient> wcPdfs;
        private string seriesThumbFileName;
        private string episodeThumbFileName;
        private string audioFileName;
        private string videoFileName;
        private List<string> pdfFileNames;
        /// <summary>
        /// Database records for the PDFs; each pdfUrl holds the local file path, not the remote
        /// one, and the list is handed to saveEpisode on success.
        /// </summary>
        private List<PdfItem> pdfItems;

        public MiniMediaEpisodeDownloader(IDownloadCallback callback) : base(callback)
        {
            wcAudio = new WebClient();
            wcVideo = new WebClient();
            wcSeriesImage = new WebClient();
            wcEpisodeImage = new WebClient();
            
            wcPdfs = new List<WebClient>();
            pdfFileNames = new List<string>();
            pdfItems = new List<PdfItem>();
        }
        
        /// <summary>
        /// Reads episode.pdfItems for pdfNum entries and episode.thumbPath.url without checks, so
        /// both must be present; posters is read with ?. so a missing poster object only skips the
        /// series image.
        /// </summary>
        public void download(MiniMediaEpisode episode, AudioAsset audioAsset, VideoAsset videoAsset, string channelId)
        {
            var seriesId = episode.season.id;
            var seasonImageUrl = episode.season.posters?.normal;
            var episodeId = episode.id;

            // Example: pdfNum 2 gives wcPdfs[0..1], pdfFileNames[0..1] and pdfItems[0..1], and the
            // loop near the end starts wcPdfs[i] writing to pdfFileNames[i].
            for (int i = 0; i < episode.pdfNum; i++)
            {
                wcPdfs.Add(new WebClient());
                var pdfFileName = PathUtil.GetPdfFilePath(channelId, episodeId, episode.pdfItems[i].label, false);
                pdfFileNames.Add(pdfFileName);
                
                //configure pdf items to store into the database
                PdfItem item = new PdfItem();
                item.label = episode.pdfItems[i].label;
                item.pdfUrl = pdfFileName;
                pdfItems.Add(item);
            }
            
            //create folders for downloads
            PathUtil.CreateFoldersForDownloadMiniMedia(channelId);
            
            //get paths to files after download successfully completed
            this.seriesThumbFileName = PathUtil.GetParentThumbPath(channelId, Constants.series, seriesId, false);
            this.episodeThumbFileName = PathUtil.GetEpisodeThumbPath(channelId, Constants.series, episodeId, false);
            this.audioFileName = PathUtil.GetAudioFilePath(channelId, episodeId, false);
            this.videoFileName = PathUtil.GetEpisodeVideoFilePath(channelId, Constants.series, episodeId, false);
            
            // Only clients in this list are awaited by the zip below; a client left out (no
            // poster, showRead false, no audio or video flag) neither holds up nor changes the
            // result.
            var webClients = new List<WebClient>{wcSeriesImage, wcEpisodeImage};
            // Without a season poster the series image is not downloaded, so it is not awaited.
            if (string.IsNullOrEmpty(seasonImageUrl)) webClients.Remove(wcSeriesImage);
            if (episode.showRead)
            {
                webClients.AddRange(wcPdfs);
            }
            
            if (episode.hasAudio)
            {
                webClients.Add(wcAudio);
            }

            if (episode.hasVideo)
            {
                webClients.Add(wcVideo);
            }

            //notify progress 0% so progress bar also become visible
            UpdateDownloadProgress(webClients, Constants.MIN, episode.id);
            
            //raise download started event
            callback.OnDownloadStarted();
            
            //OfflineHelper
            OfflineHelper.Instance.OnItemDownloadStart(Constants.MIN, episode.id, episode.name, seasonImageUrl); 
            
            //Start downloads
            var downloadSubscription = ConvertToCompleteEventArgsObservable(webClients).Zip()
                .applySchedulers()
                .Subscribe(tuple =>
                {
                    //Check download cancelled or error occursred
                    if (DownloadCancelledOrError(tuple))
                    {
                        //Delete non-used images
                        MiniMediaDataStore.IsSeriesEmpty(seriesId).applySchedulers().Subscribe((isEmpty) =>
                        {
                            // The series thumbnail path depends only on seriesId, so other stored
                            // episodes of the series use the same file; it is deleted only when
                            // IsSeriesEmpty(seriesId) emits true.
                            if (isEmpty && System.IO.File.Exists(seriesThumbFileName))
                            {
                                System.IO.File.Delete(seriesThumbFileName);
                            }
                            
                            //Delete downloaded files
                            if (System.IO.File.Exists(episodeThumbFileName))
                            {
                                System.IO.File.Delete(episodeThumbFileName);
                            }
                            // Each deletion checks File.Exists first, so files from transfers that
                            // never started or never wrote anything are skipped.
                            if (episode.hasAudio && System.IO.File.Exists(audioFileName)) {
                                System.IO.File.Delete(audioFileName);
                            }
                            if (episode.hasVideo && System.IO.File.Exists(videoFileName)) {
                                System.IO.File.Delete(videoFileName);
                            }
                            if (episode.showRead)
                            {
                                foreach (string pdfFileName in pdfFileNames) {
                                    if (System.IO.File.Exists(pdfFileName)) {
                                        System.IO.File.Delete(pdfFileName);
                                    }
                                }
                            }
                            
                            //OfflineHelper
                            OfflineHelper.Instance.OnItemDownloadCancelOrComplete(Constants.MIN, episode.id);
                        
                            //notify user about download cancelled
                            callback.onDownloadCancelled();
                        });
                    }
                    else
                    {
                        //Save episode and assets to database
                        var saveEpisode = MiniMediaRepository.Instance.saveEpisode(episode, channelId, episodeThumbFileName, 
                            seriesThumbFileName, pdfItems);
                        // A missing asset is replaced by a one-value Observable.Return so the
                        // three-way Zip below still gets a value from each source; with no video
                        // asset, for example, the zip emits once the episode and audio saves have
                        // emitted.
                        var saveVideoAsset = 
                            videoAsset == null ? Observable.Return(Unit.Default) : 
                                AvAssetRepository.Instance.saveVideoAsset(videoAsset, episodeId, channelId, 
                                    videoFileName, VideoAssetType.MiniMedia);
                        var saveAudioAsset = 
                            audioAsset == null ? Observable.Return(Unit.Default) :
                                AvAssetRepository.Instance.saveAudioAsset(audioAsset, 
                                episodeId, channelId, audioFileName);
                        
                        //Save to database
                        var downloadCompleteSubscription = saveEpisode.Zip(saveVideoAsset, saveAudioAsset, (e, v, a) =>
                        {
                            // The combined value is discarded; only the zip's completion, handled
                            // by the second Subscribe argument, sends the finish notifications.
                            return Unit.Default;
                        }).applySchedulers().Subscribe(
                            (unit) =>
                            {

                            },
                            () =>
                            {
                                //OfflineHelper
                                OfflineHelper.Instance.OnItemDownloadCancelOrComplete(Constants.MIN, episode.id);
                                
                                //publish download finished event
                                callback.onDownloadFinished(episode.name);
                                
                            });
                    }
                    // Clients are disposed in both branches right after the cleanup or save work
                    // is subscribed, without waiting for it; neither branch uses the clients
                    // afterwards.
                    foreach (WebClient wc in wcPdfs)
                    {
                        wc.Dispose();
                    }
                    wcAudio.Dispose();
                    wcVideo.Dispose();
                    wcSeriesImage.Dispose();
                    wcEpisodeImage.Dispose();
                });
            // The subscriber is attached and kept in the inherited subscriptions collection before
            // any DownloadFileAsync call below.
            subscriptions.Add(downloadSubscription);
            
            //start asynchronous downloads
            if (audioAsset != null)
            {
                // Audio and video transfers start only when their asset objects are non-null.
                wcAudio.DownloadFileAsync(new Uri(audioAsset.assetPath.url), audioFileName);
            }
            if (videoAsset != null)
            {
                wcVideo.DownloadFileAsync(new Uri(videoAsset.assetPath.url), videoFileName);
            }
            
            for (int i = 0; i < episode.pdfNum; i++)
            {
                wcPdfs[i].DownloadFileAsync(new Uri(episode.pdfItems[i].pdfUrl), pdfFileNames[i]);
            }
            
            // seasonImageUrl may be null from the null-conditional above; then there is no
            // series image to download.
            if (!string.IsNullOrEmpty(seasonImageUrl))
                wcSeriesImage.DownloadFileAsync(new Uri(seasonImageUrl), seriesThumbFileName);
            // The episode thumbnail is always requested and always awaited, so its completion is
            // part of every result.
            wcEpisodeImage.DownloadFileAsync(new Uri(episode.thumbPath.url), episodeThumbFileName);
        }

        /// <summary>
        /// Calls CancelAsync on every client, including ones never started; cancelled transfers
        /// report through the completion stream that download subscribed to.
        /// </summary>
        public void CancelDownload()
        {
            foreach (WebClient wc in wcPdfs)
            {
                wc.CancelAsync();
            }

            wcAudio.CancelAsync();
            wcVideo.CancelAsync();
            wcSeriesImage.CancelAsync();
            wcEpisodeImage.CancelAsync();
        }
    }
}
