/*
 * Three delete listeners, one each for downloaded mini-media episodes, movies and season episodes,
 * fill in the hooks of the generic DeleteListener base. GetAssetObservable yields the stored asset
 * record. DeleteFiles removes local files whose paths are mostly computed in the constructors from
 * channelId and the item's id. DeleteAsset combines repository deletions with Observable.Zip and
 * then shows a success or failure dialog. RefreshUIAfterDelete rebinds the tapped view to the
 * matching download listener. navActivity, channelId and assetToDelete come from the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Android.Views;
using DecoupledUtilities;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The asset is a pair of video and audio records, and either one may be null, so DeleteAsset
    /// checks each before deleting it.
    /// </summary>
    public class MiniMediaDeleteListener : DeleteListener<(VideoAsset, AudioAsset)>
    {
        readonly MiniMediaEpisode episode;
        readonly string episodeId;
        readonly string episodeThumbFileName;
        readonly string audioFileName;
        readonly string videoFileName;
        readonly List<string> pdfFileNames;

        public MiniMediaDeleteListener(NavigationActivity navActivity, MiniMediaEpisode episode) : base(navActivity)
        {
            this.episode = episode;
            episodeId = episode.id;
            // channelId is read from the base class, whose constructor runs before this body, so
            // the paths below can use it.
            episodeThumbFileName = PathUtil.GetEpisodeThumbPath(channelId, "series", episode.id, false);
            audioFileName = PathUtil.GetAudioFilePath(channelId, episode.id, false);
            videoFileName = PathUtil.GetEpisodeVideoFilePath(channelId, "series", episode.id, false);

            // Each pdf item gets its own path, keyed by its label; an episode with no pdf items
            // leaves the list empty, and DeleteFiles then skips the loop.
            pdfFileNames = new List<string>();
            foreach (var pdfItem in episode.pdfItems)
            {
                var pdfFileName = PathUtil.GetPdfFilePath(channelId, episode.id, pdfItem.label, false);
                pdfFileNames.Add(pdfFileName);
            }
        }

        public override IObservable<(VideoAsset, AudioAsset)> GetAssetObservable()
        {
            // Unlike the other two listeners, the asset is fetched through DownloadUtil with a
            // registration token, the OS version and the current channel id, rather than read from
            // the local repository.
            var registrationToken = FirebaseRegistrationHelper.getRegistrationToken(navActivity);
            return DownloadUtil.GetMiniMediaAssetObservable(episode, true, UtilAndroid.getOsVersion(), registrationToken, User.GetCurrentChannelId());
        }

        public override void DeleteFiles()
        {
            // Each file is checked first, so a part that was never downloaded, such as the video
            // of an audio-only episode, is simply skipped.
            if (File.Exists(episodeThumbFileName))
            {
                File.Delete(episodeThumbFileName);
            }
            if (File.Exists(audioFileName))
            {
                File.Delete(audioFileName);
            }
            if (File.Exists(videoFileName))
            {
                File.Delete(videoFileName);
            }
            foreach (var pdfFileName in pdfFileNames)
            {
                if (File.Exists(pdfFileName))
                {
                    File.Delete(pdfFileName);
                }
            }
        }

        public override void DeleteAsset()
        {
            var videoAsset = assetToDelete.Item1;
            var audioAsset = assetToDelete.Item2;

            // A missing asset is replaced by Observable.Return(Unit.Default), so Zip still gets a
            // value for that slot. For example, with audio but no video, the movie slot emits at
            // once and only the audio and episode deletions do real work.
            var deleteMovieObservable = videoAsset != null ?
                AvAssetRepository.Instance.DeleteVideoAsset(videoAsset, episodeId, channelId, videoFileName, VideoAssetType.MiniMedia) :
                Observable.Return(Unit.Default);

            var deleteAudioObservable = audioAsset != null ?
                AvAssetRepository.Instance.DeleteAudioAsset(audioAsset, episodeId, channelId, audioFileName) :
                Observable.Return(Unit.Default);
            var deleteEpisodeObservable = MiniMediaRepository.Instance.DeleteEpisode(episode, channelId);
            // Zip waits for all three deletions; the success dialog appears only once each has
            // produced a value, and a failed one says so instead.
            RxUtil.applySchedulers(Observable.Zip(deleteMovieObservable, deleteAudioObservable, deleteEpisodeObservable, (movieOb, audioOb, episodeOb) => (movieOb, audioOb, episodeOb)))
                .Subscribe(
                tuple =>
                {
                    ShowDeleteSuccessDialog();
                },
                error => UtilAndroid.showDefaultDialog(navActivity, "Download Not Deleted", "Sorry, this title could not be fully deleted from your downloads."));
        }

        protected override void RefreshUIAfterDelete(View v)
        {
            // After the base refresh, the view's click listener is swapped for a download
            // listener, so the next tap downloads the episode again.
            base.RefreshUIAfterDelete(v);
            v.SetOnClickListener(
                new MiniMediaDownloadClickListener(navActivity, episode));
        }
    }

    /// <summary>
    /// Deletes a downloaded movie: its thumbnail, banner and video files, its video asset record
    /// and its movie record.
    /// </summary>
    public class MovieDeleteListener : DeleteListener<VideoAsset>
    {
        readonly Movie movie;
        readonly string thumbFilePath;
        readonly string bannerFilePath;
        readonly string assetFilePath;

        public MovieDeleteListener(NavigationActivity navActivity, Movie movie) : base(navActivity)
        {
            this.movie = movie;
            // A null id becomes an empty string for the thumbnail and banner paths only; the video
            // path receives movie.id as it is.
            var movieId = movie.id ?? "";
            thumbFilePath = PathUtil.GetParentThumbPath(channelId, "movie", movieId, false);
            bannerFilePath = PathUtil.GetMovieOrSeasonBannerPath(channelId, "movie", movieId, false);
            assetFilePath = PathUtil.GetMovieVideoFilePath(channelId, movie.id, false);
        }

        public override IObservable<VideoAsset> GetAssetObservable()
        {
            // The local asset is looked up by movieEpisodeId, not by movie.id.
            return AvAssetRepository.Instance.GetLocalVideoAsset(movie.movieEpisodeId, channelId, VideoAssetType.Movie);
        }

        public override void DeleteFiles()
        {
            if (File.Exists(thumbFilePath))
            {
                File.Delete(thumbFilePath);
            }
            if (File.Exists(bannerFilePath))
            {
                File.Delete(bannerFilePath);
            }
            if (File.Exists(assetFilePath))
            {
                File.Delete(assetFilePath);
            }
        }

        public override void DeleteAsset()
        {
            var deleteMovieObservable = AvAssetRepository.Instance.DeleteVideoAsset(assetToDelete, movie.movieEpisodeId, channelId, assetFilePath, VideoAssetType.Movie);
            // The movie repository also receives the thumbnail and banner paths alongside the
            // movie.
            var deleteMovieDbObservable = MovieRepository.Instance.DeleteMovie(movie, channelId, thumbFilePath, bannerFilePath);
            // Zip emits only after both deletions have produced a value, which is when the success
            // dialog shows; an error from either one shows the failure dialog instead.
            RxUtil.applySchedulers(Observable.Zip(deleteMovieObservable, deleteMovieDbObservable, (videoOb, movieOb) => (videoOb, movieOb)))
                .Subscribe(
                tuple =>
                {
                    ShowDeleteSuccessDialog();
                },
                error => UtilAndroid.showDefaultDialog(navActivity, "Download Not Deleted", "Sorry, this title could not be fully deleted from your downloads."));
        }

        protected override void RefreshUIAfterDelete(View v)
        {
            base.RefreshUIAfterDelete(v);
            // Rebinding to a download listener lets the same view start a new download.
            v.SetOnClickListener(
                  new MovieDownloadClickListener(navActivity, movie));
        }
    }

    /// <summary>
    /// Deletes a downloaded season episode with its thumbnail and video; the season's artwork goes with its last episode.
    /// </summary>
    public class SeasonEpisodeDeleteListener : DeleteListener<VideoAsset>
    {
        readonly SeasonEpisode episode;
        readonly string thumbFilePath;
        readonly string videoFilePath;

        public SeasonEpisodeDeleteListener(NavigationActivity navActivity, SeasonEpisode episode) : base(navActivity)
        {
            this.episode = episode;
            thumbFilePath = PathUtil.GetEpisodeThumbPath(channelId, "season", episode.id);
            videoFilePath = PathUtil.GetEpisodeVideoFilePath(channelId, "season", episode.id);
        }

        public override IObservable<VideoAsset> GetAssetObservable()
        {
            // The asset is keyed by the episode id with the Episode asset type.
            return AvAssetRepository.Instance.GetLocalVideoAsset(episode.id, channelId, VideoAssetType.Episode);
        }

        public override void DeleteFiles()
        {
            File.Delete(thumbFilePath);
            File.Delete(videoFilePath);
        }

        public override void DeleteAsset()
        {
            var deleteVideoObservable = AvAssetRepository.Instance.DeleteVideoAsset(assetToDelete, episode.id, channelId, videoFilePath, VideoAssetType.Episode);
            var deleteEpisodeObservable = SeasonEpisodeRepository.Instance.DeleteEpisode(episode, channelId);
            // Zip keeps only the episode result. SelectMany then asks the data store whether the
            // episode's season has any episodes left, and that flag reaches the subscriber.
            RxUtil.applySchedulers(Observable.Zip(deleteVideoObservable, deleteEpisodeObservable, (videoOb, episodeOb) => episodeOb)
                .SelectMany(_ => SeasonEpisodeDataStore.IsSeasonEmpty(episode.seasonId)))
                .Subscribe(isSeasonEmpty =>
                {
                    // For example, deleting the last remaining episode of season S makes
                    // IsSeasonEmpty(S) true, so S's thumbnail and banner are deleted before the
                    // success dialog.
                    if (isSeasonEmpty)
                    {
                        File.Delete(PathUtil.GetParentThumbPath(channelId, "season", episode.seasonId));
                        File.Delete(PathUtil.GetMovieOrSeasonBannerPath(channelId, "season", episode.seasonId));
                    }
                    ShowDeleteSuccessDialog();
                },
                error => UtilAndroid.showDefaultDialog(navActivity, "Download Not Deleted", "Sorry, this title could not be fully deleted from your downloads."));
        }

        protected override void RefreshUIAfterDelete(View v)
        {
            base.RefreshUIAfterDelete(v);
            // Rebinding to a download listener lets the same view start a new download.
            v.SetOnClickListener(new SeasonEpisodeDownloadClickListener(navActivity, episode));
        }
    }
}
