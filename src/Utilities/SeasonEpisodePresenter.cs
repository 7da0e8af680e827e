/*
 * Drives an episode detail page. populateEpisodePage loads one episode by the constructor's id and
 * fills the nested IView; the public handlers then play it, download it or add it to the
 * watchlist. Each request is an observable passed through applySchedulers and kept with
 * addSubscription. Play and download consult VideoContentRestrictionValidator with the episode's
 * insights before any video reaches the view.
 */
using Newtonsoft.Json;
using System;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public class SeasonEpisodePresenter : BasePresenter
    {
        private readonly IView view;
        private readonly IAnalytics analytics;

        /// <summary>
        /// Episode id: populateEpisodePage loads this episode, and addToWatchlist adds it with the
        /// type "epi".
        /// </summary>
        private readonly string id;
        private readonly string channelId;
        private readonly string profileId;
        private readonly string userId;

        public interface IView : IBaseView, IProgressView, IGoOnlineOffline
        {
            /// <summary>
            /// tags receives the line with episode number, classification, duration and air date,
            /// not a list of tags.
            /// </summary>
            void showEpisodeDetail(string episodeName, string synopsis, string tags, FilePath episodePosterPath);

            void showSeasonDetail(string seasonName, string seasonNumber, FilePath seasonPosterPath);

            void showEntitlementType(string entitlementId);

            void showInsights(InsightData insights);

            void hideInsights();

            void showLoginDialog();

            void showLoginForDownloadDialog();

            void showAddWatchlistSuccessDialog(string episodeName);

            void playVideo(VideoAsset asset, string name, FilePath thumbPath);

            void startDownload(VideoAsset asset);

            void setupDownloadButton();

            void ShowAddToWatchList();
            void HideAddToWatchList();

            void registerListeners(SeasonEpisode translation);
        }

        /// <summary>
        /// The ids come in the order id, channelId, profileId, userId, which differs from the film
        /// presenter's order.
        /// </summary>
        public SeasonEpisodePresenter(IView view, IAnalytics analytics, string id, string channelId, string profileId,
            string userId)
        {
            this.view = view;
            this.analytics = analytics;
            this.id = id;
            this.channelId = channelId;
            this.profileId = profileId;
            this.userId = userId;
        }

        /// <summary>
        /// A null episode goes to HandleAssetIsNull and returns before hideProgress is reached; an
        /// error only hides progress.
        /// </summary>
        public void populateEpisodePage()
        {
            view.showProgress();

            var observable = SeasonEpisodeRepository.Instance.getEpisode(this.id, channelId, profileId);

            addSubscription(observable.applySchedulers().Subscribe(episode =>
            {
                if (episode == null)
                {
                    HandleAssetIsNull(view);
                    return;
                }

                // Starts with "Episode N | ". Only when classificationUrl is non-empty, the
                // classification text and " | " follow; then the duration, " minutes | " and the
                // air date in the current culture's short date form. Episode 3 with text "PG" and
                // duration 45 gives "Episode 3 | PG | 45 minutes | " followed by the date. The URL
                // decides whether the segment appears, but the text is what gets printed.
                string episodeNumberAndRatingAndDurationAndAirDate = "Episode " + episode.episodeNumber + " | " + (string.IsNullOrEmpty(episode.classificationUrl) ? "" : (episode.classificationText + " | ")) + episode.duration + " minutes | " + episode.airDate.ToShortDateString();
                // The synopsis keeps its HTML tags and reaches the view unstripped.
                string synopsisWithHTMLTags = episode.synopsisHtmlTags;

                view.showEpisodeDetail(episode.name, synopsisWithHTMLTags, episodeNumberAndRatingAndDurationAndAirDate, episode.episodeThumbPath);

                // The season number is sent with "Season " in front of it.
                view.showSeasonDetail(episode.seasonName, "Season " + episode.seasonNumber, episode.seasonThumbPath);

                // The watchlist button follows the global offline flag, not hasInternet.
                if (OfflineHelper.IsOfflineMode)
                    view.HideAddToWatchList();
                else
                    view.ShowAddToWatchList();

                if (episode.insights != null)
                    view.showInsights(episode.insights);
                else
                    view.hideInsights();

                // The badge uses cuEntitlementTypeId; an empty value leaves it untouched.
                if (!string.IsNullOrEmpty(episode.cuEntitlementTypeId))
                    view.showEntitlementType(episode.cuEntitlementTypeId);
                
                view.registerListeners(episode);
                view.setupDownloadButton();
                view.hideProgress();
            }, ex => { view.hideProgress(); }));
        }

        /// <summary>
        /// For a logged-in user, the asset request and restriction check start together, and Zip
        /// waits for the first value of each. A restriction wins over the asset, and an
        /// unrestricted null asset goes to HandleAssetIsNull. A logged-out user only gets the login
        /// dialog.
        /// </summary>
        public void playFeature(bool isLoggedIn, SeasonEpisode episode, string osVersion, bool isAndroid)
        {
            if (isLoggedIn)
            {
                analytics.sendEvent(GaEventFactory.getPlayEpisodeFeatureEvent(episode.name));

                var insightData = episode.insights;

                var restrictionValidator = new VideoContentRestrictionValidator(profileId, userId, insightData);

                var assetObservable = AvAssetRepository.Instance.getVideoAsset(episode.id, channelId, profileId,
                    VideoAssetType.Episode, isAndroid, osVersion);

                var contentRestrictionObs = restrictionValidator.getContentRestrictions();

                var combinedObservable =
                    assetObservable.Zip(contentRestrictionObs, (asset, contentRestricted) => (asset, contentRestricted));

                addSubscription(combinedObservable.applySchedulers().Subscribe(tuple =>
                    {
                        var (asset, contentRestricted) = tuple;
                        if (contentRestricted)
                        {
                            view.showDefaultDialog("Sorry, You are not allowed to play this title.",
                                "Please ask your parent/caregiver about watching this.");
                        }
                        else
                        {
                            if (asset == null)
                            {
                                HandleAssetIsNull(view);
                                return;
                            }
                            view.playVideo(asset, episode.name, episode.episodeThumbPath);
                        }
                    },
                    ex =>
                    {
                        // A refusal's message is a JSON ErrorMessage; any other failure is left to
                        // the error bus's dialog.
                        if (!JsonUtil.IsValidJsonObject(ex.Message)) return;
                        var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                        view.showDefaultDialog("We've sent you an email", errorMessage.message);
                    }));
                return;
            }

            view.showLoginDialog();
        }

        /// <summary>
        /// Without internet nothing happens. The restriction check runs first: SelectMany
        /// subscribes to the asset request only when playback is allowed and returns a null asset
        /// otherwise, so the null branch below means restricted. Any non-null asset is sent to the
        /// download.
        /// </summary>
        public void startDownload(bool isLoggedIn, SeasonEpisode episode, string osVersion, bool isAndroid)
        {
            if (view.hasInternet())
            {
                if (isLoggedIn)
                {
                    // The event sent is the play-feature one, and it goes out before the
                    // restriction check.
                    analytics.sendEvent(GaEventFactory.getPlayEpisodeFeatureEvent(episode.name));


                    var insightData = episode.insights;
                    var restrictionValidator = new VideoContentRestrictionValidator(profileId, userId, insightData);
                    var assetObs = AvAssetRepository.Instance.getVideoAsset(episode.id, channelId, profileId,
                        VideoAssetType.Episode, isAndroid, osVersion);
                    var combinedObservable = restrictionValidator.getContentRestrictions().SelectMany<bool, VideoAsset>(
                        contentRestricted =>
                            (!contentRestricted) ? assetObs : Observable.Return<VideoAsset>(null));
                    addSubscription(combinedObservable.applySchedulers().Subscribe(
                            asset =>
                            {
                                if (asset == null)
                                {
                                    view.showDefaultDialog("Sorry, You are not allowed to play this title.",
                                        "Please ask your parent/caregiver about watching this.");
                                }
                                else
                                {
                                    view.setupDownloadButton();
                                    view.startDownload(asset);
                                }
                            },
                            ex =>
                            {
                                if (!JsonUtil.IsValidJsonObject(ex.Message)) return;
                                var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                                view.showDefaultDialog("We've sent you an email", errorMessage.message);
                            }));

                    return;
                }

                // A user who is online but logged out gets the download-specific login dialog.
                view.showLoginForDownloadDialog();
            }
        }

        /// <summary>
        /// Once online, the analytics event is sent before the login check, so logged-out attempts
        /// are counted. Emitted values are ignored, and success is shown only when the request
        /// completes.
        /// </summary>
        public void addToWatchlist(bool isLoggedIn, string episodeName)
        {
            if (view.hasInternet())
            {
                analytics.sendEvent(GaEventFactory.getAddEpisodeToWatchlistEvent(episodeName));

                if (isLoggedIn)
                {
                    var observable = WatchlistApi.addToWatchlistObservable(id, "epi", userId, profileId,
                        channelId);

                    addSubscription(observable.applySchedulers().Subscribe(
                        unit => { },
                        () => { view.showAddWatchlistSuccessDialog(episodeName); }));

                    return;
                }

                view.showLoginDialog();
            }
        }
    }
}
