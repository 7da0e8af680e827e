/*
 * Downloads one episode of a season for offline use, with separate WebClients fetching the season
 * thumbnail, the optional season banner, the episode thumbnail and the episode video in parallel.
 * Progress and completion listeners are attached before any download starts. Once every client has
 * finished, a cancel or error in any of them deletes the partial files. Full success saves the
 * episode, season and video asset records before reporting completion. CancelDownload relies on
 * download having created the clients.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class SeasonEpisodeDownloader : Downloader
    {
        private VideoAsset asset;
        private string seasonThumbFileName;
        private string seasonBannerFileName;
        private string episodeThumbFileName;
        private string episodeVideoFileName;
        /// <summary>
        /// All four clients are created on each download, including the banner one when the season
        /// has no banner, so cancelling and disposal can treat them alike.
        /// </summary>
        private WebClient wcSeasonThumb;
        private WebClient wcSeasonBanner;
        private WebClient wcEpisodeThumb;
        private WebClient wcEpisodeVideo;


        public SeasonEpisodeDownloader(IDownloadCallback callback) : base(callback)
        { }


        public void download(SeasonEpisode episode, Season season, VideoAsset asset, string channelId)
        {
            this.asset = asset;

            PathUtil.CreateFoldersForDownloadEpisode(channelId);
            seasonThumbFileName = PathUtil.GetParentThumbPath(channelId, "season", season.id);
            seasonBannerFileName = PathUtil.GetMovieOrSeasonBannerPath(channelId, "season", season.id);
            // A null episode id becomes an empty string for the file paths only; the id itself is
            // still passed on as it is.
            episodeThumbFileName = PathUtil.GetEpisodeThumbPath(channelId, "season", episode.id ?? "");
            episodeVideoFileName = PathUtil.GetEpisodeVideoFilePath(channelId, "season", episode.id ?? "");


            bool hasSeasonBanner = !string.IsNullOrEmpty(season.bannerPath.url);
            wcSeasonThumb = new WebClient();
            wcSeasonBanner = new WebClient();
            wcEpisodeThumb = new WebClient();
            wcEpisodeVideo = new WebClient();

            // The banner client joins the list only when a banner URL exists, so progress and
            // completion wait on three or four clients.
            var webClients = new List<WebClient> {wcSeasonThumb, wcEpisodeThumb, wcEpisodeVideo};
            if (hasSeasonBanner) webClients.Add(wcSeasonBanner);
            UpdateDownloadProgress(webClients, DownloadItem.DOWNLOAD_ITEM_TYPE_SEASON_EPISODE, episode.id);

            callback.OnDownloadStarted();
            OfflineHelper.Instance.OnItemDownloadStart(DownloadItem.DOWNLOAD_ITEM_TYPE_SEASON_EPISODE, episode.id, episode.name, episode.seasonThumbPath.url);

            // Zip over the list emits one list of completion args only after every client has
            // completed.
            var downloadObservable = Observable.Zip(ConvertToCompleteEventArgsObservable(webClients));

            subscriptions.Add(downloadObservable.applySchedulers().Subscribe(tuple =>
            {
                if (DownloadCancelledOrError(tuple))
                {
                    //#2710 if stopped in the middle, delete the item which has been downloaded already
                    SeasonEpisodeDataStore.IsSeasonEmpty(season.id).applySchedulers().Subscribe(isEmpty =>
                    {
                        // The season thumbnail and banner paths depend only on the season id, so
                        // they are deleted only when IsSeasonEmpty reports true; deleting a banner
                        // that was never downloaded does not throw, since File.Delete ignores
                        // missing files.
                        if (isEmpty)
                        {
                            File.Delete(seasonThumbFileName);
                            File.Delete(seasonBannerFileName);
                        }
                        File.Delete(episodeThumbFileName);
                        File.Delete(episodeVideoFileName);
                        OfflineHelper.Instance.OnItemDownloadCancelOrComplete(DownloadItem.DOWNLOAD_ITEM_TYPE_SEASON_EPISODE,
                            episode.id);
                        callback.onDownloadCancelled();
                    });
                }

                else
                {
                    IObservable<Unit> saveEpisode = SeasonEpisodeRepository.Instance.saveEpisode(episode, channelId, episodeThumbFileName, seasonThumbFileName);
                    IObservable<Unit> saveSeason = SeasonRepository.Instance.saveSeason(season, channelId, seasonThumbFileName, seasonBannerFileName);
                    IObservable<Unit> saveEpisodeMedia = AvAssetRepository.Instance.saveVideoAsset(asset, episode.id, channelId, episodeVideoFileName, VideoAssetType.Episode);

                    var saveObservables =
                        Observable.Zip(saveEpisode, saveSeason, saveEpisodeMedia, (e,s,a)=> default(Unit)).applySchedulers();
                    //Needed to add an empty action because the version of rx we are using is shared between this project and masterplayer, and masterplayer is using
                    //an obsolete version of rx that doesn't have an onComplete override for subscriptions
                    Action<Unit> onNext = unit => { };
                    // Completion is reported from the zipped stream's completion handler, so it
                    // waits on all three saves being combined.
                    saveObservables.Subscribe(onNext, () =>
                    {
                        OfflineHelper.Instance.OnItemDownloadCancelOrComplete(DownloadItem.DOWNLOAD_ITEM_TYPE_SEASON_EPISODE, episode.id);
                        callback.onDownloadFinished(episode.name);
                    });
                }
                // The clients are disposed right after the cleanup or save work is set up, without
                // waiting for that work to finish.
                wcSeasonThumb.Dispose();
                wcSeasonBanner.Dispose();
                wcEpisodeThumb.Dispose();
                wcEpisodeVideo.Dispose();
            }));

            // Downloads start last, after every listener above is in place.
            wcSeasonThumb.DownloadFileAsync(new System.Uri(season.thumbPath.url), seasonThumbFileName);
            wcEpisodeThumb.DownloadFileAsync(new System.Uri(episode.episodeThumbPath.url), episodeThumbFileName);
            wcEpisodeVideo.DownloadFileAsync(new System.Uri(asset.assetPath.url), episodeVideoFileName);
            if (hasSeasonBanner)
                wcSeasonBanner.DownloadFileAsync(new System.Uri(season.bannerPath.url), seasonBannerFileName);
        }

        /// <summary>
        /// Each cancelled transfer completes with Cancelled set, so the zipped result goes to the
        /// cleanup branch and onDownloadCancelled.
        /// </summary>
        public void CancelDownload()
        {
            wcSeasonThumb.CancelAsync();
            wcSeasonBanner.CancelAsync();
            wcEpisodeThumb.CancelAsync();
            wcEpisodeVideo.CancelAsync();
        }
    }
}
