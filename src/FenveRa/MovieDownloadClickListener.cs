/*
 * Handles a download button for one movie by checking whether the movie may be downloaded,
 * supplying its asset and then starting, cancelling or queueing the download. ValidateDownload
 * runs its checks in a fixed order: queue, content restriction, then DRM, local file, remote
 * access and free space. It returns the first result that applies. StartDownload creates the
 * downloader that CancelDownload later uses. OnClick sends logged-out users to a login prompt
 * instead of the base handling.
 */
using System;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Android.Content;
using Android.Views;
using Utilities;

namespace FenveRa
{
	public class MovieDownloadClickListener : DownloadClickListener<VideoAsset>
	{
		Movie movie;
		private MovieDownloader downloader;

		public MovieDownloadClickListener(NavigationActivity navActivity, Movie movie) : base(navActivity)
		{
			this.movie = movie;
		}

		/// <summary>
		/// The first check that applies decides the result; when downloadAsset is null, only the
		/// queue and restriction checks run and the result is OK.
		/// </summary>
		public override DownloadValidateResult ValidateDownload()
		{
			string id = movie.id;
			if (navActivity.ItemIsDownloadingOrInQueue(DownloadItem.DOWNLOAD_ITEM_TYPE_MOVIE,id))
				return DownloadValidateResult.IN_THE_QUEUE;

			var validator = new VideoContentRestrictionValidator(User.getCurrentProfileId(), User.getUserId(), movie.insights);
			// Wait blocks the calling thread until the restriction observable completes and
			// returns its last value.
			bool isRestricted = validator.getContentRestrictions().Wait();
			if(isRestricted)
				return DownloadValidateResult.CONTENT_RESTRICTED;

			if (downloadAsset != null)
			{
				if (downloadAsset.drm != null)
					return DownloadValidateResult.HAS_DRM;


				FilePath assetPath = downloadAsset.assetPath;
				// A local file path counts as already downloaded; any other path type is treated
				// as remote and checked below.
				if (assetPath.type == FilePathType.File)
					return DownloadValidateResult.ALREADY_DOWNLOADED;
				else
				{
					WebClient wc = new WebClient();
					try
					{
						// Opening the remote path checks access before free space is measured; an
						// InvalidOperationException here is reported as AUTHENTICATION_ERROR. The
						// opened stream is closed when the check ends.
						using var stream = wc.OpenRead(assetPath.Path);
						if (UtilAndroid.NotEnoughSpaceForDownload(assetPath.Path))
							return DownloadValidateResult.NOT_ENOUGH_SPACE;
					}
					catch (InvalidOperationException)
					{
						return DownloadValidateResult.AUTHENTICATION_ERROR;
					}
					finally
					{
						wc.Dispose();
					}
				}
			}

			return DownloadValidateResult.OK;
		}

		public override IObservable<VideoAsset> GetAssetObservable()
		{
			string regToken = FirebaseRegistrationHelper.getRegistrationToken(navActivity);
			return DownloadUtil.GetMovieAssetObservable(movie, true, UtilAndroid.getOsVersion(), regToken, User.GetCurrentChannelId());
		}

		public override void StartDownload(View downloadButton)
		{
			MovieDownloadCallback movieDownloadCallback = new MovieDownloadCallback(navActivity, movie);
			movieDownloadCallback.DownloadButton = downloadButton;
			// The downloader is kept in a field so CancelDownload can stop it; before
			// StartDownload has run, CancelDownload does nothing.
			downloader = new MovieDownloader(movieDownloadCallback);
			downloader.download(movie, downloadAsset, channelId);
		}

		public override void CancelDownload()
		{
			if (downloader != null)
				downloader.CancelDownload();
		}

		public override void QueueDownload()
		{
			base.QueueDownload();

			// The movie type is the same first argument that ValidateDownload passes when checking the
			// queue for this movie id.
			navActivity.OnItemPutInQueue(DownloadItem.DOWNLOAD_ITEM_TYPE_MOVIE, movie.id, movie.name, movie.thumbPath.url);
		}

		public override void OnClick(View v)
		{
			// Logged-out users get a login prompt and the base click handling is skipped.
			if (!User.isLoggedIn)
			{
				LoginHelper loginHelper = LoginHelper.createLoginHelper(navActivity, BuildConfig.productType, false);
				loginHelper.showAskForLoginDialog("Please login or create an account to play this content", "Close", null);
			}
			else
				base.OnClick(v);
		}
	}
}
