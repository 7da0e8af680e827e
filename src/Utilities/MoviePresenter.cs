/*
 * Drives a film detail page through the nested IView. populateMoviePage loads one film and sends
 * its text, images, classification, insights and a merged list of trailers and extras to the view;
 * the other public methods respond to the user's taps. Each action builds an observable from a
 * repository or API, runs it through applySchedulers and registers the subscription with
 * addSubscription, so results reach the view asynchronously. The film, channel, profile and user
 * ids are fixed at construction and reused by every request. Play and download also ask
 * VideoContentRestrictionValidator whether the profile may watch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Newtonsoft.Json;
using DecoupledUtilities;

namespace Utilities
{
    public class MoviePresenter : BasePresenter
    {
        /// <summary>
        /// Shown by playMainTrailer when the trailer list passed to it is null or empty.
        /// </summary>
        private const string NO_TRAILER_MESSAGE = "Sorry, there are no trailers available for this film";

        private readonly IView view;
        private readonly IAnalytics analytics;

        /// <summary>
        /// Film id from the constructor: populateMoviePage loads this film, and addToWatchlist adds
        /// it with the type "film".
        /// </summary>
        private readonly string id;
        private readonly string profileId;
        private readonly string userId;
        private readonly string channelId;

        public interface IView : IBaseView, IProgressView, IGoOnlineOffline
        {
            /// <summary>
            /// The genre parameter receives the brief-info line built in populateMoviePage, not the
            /// bare genre text.
            /// </summary>
            void showDetail(string title, string genre, string synopsis, string copyright, string audioType);

            void showPoster(FilePath posterPath);

            void showBanner(FilePath bannerPath);

            void showEntitlementType(string entitlementId);

            void showInsights(InsightData insights);

            void hideInsights();

            void ShowAddToWatchList();
            void HideAddToWatchList();

            void showClassificationImage(string classificationUrl);

            void showClassificationText(string classificationText);

            void hideClassificationText();

            void showExtras(List<Extra> extras);

            void hideExtras();
            void setupDownloadButton();

            void showLoginDialog();

            void showLoginForDownloadDialog();

            void showAddWatchlistSuccessDialog(string movieName);

            void playVideo(VideoAsset asset, string name, FilePath thumbPath);

            void startDownload(VideoAsset asset);

            /// <summary>
            /// Receives the Movie and its raw trailers list, which can be null; the presenter keeps
            /// no copy of either, so later taps pass them back in as arguments.
            /// </summary>
            void registerListeners(Movie translation, List<Trailer> trailers);
        }

        /// <summary>
        /// Only stores the collaborators and ids; nothing is fetched until populateMoviePage runs.
        /// The order is id, profileId, userId, channelId, which differs from the episode and season
        /// presenters.
        /// </summary>
        public MoviePresenter(IView view, IAnalytics analytics, string id, string profileId, string userId,
            string channelId)
        {
            this.view = view;
            this.analytics = analytics;

            this.id = id;
            this.profileId = profileId;
            this.userId = userId;
            this.channelId = channelId;
        }

        /// <summary>
        /// Shows progress, then fills the page when the repository emits a film. A null film goes
        /// to HandleAssetIsNull and returns before hideProgress is reached. An error only hides
        /// progress. isTablet decides only whether the banner is shown.
        /// </summary>
        public void populateMoviePage(bool isTablet)
        {
            view.showProgress();

            var combined = MovieRepository.Instance.GetMovie(id, channelId, profileId);

            addSubscription(combined.applySchedulers().Subscribe(movie =>
            {
                if (movie == null)
                {
                    HandleAssetIsNull(view);
                    return;
                }

                var title = movie.name;
                var genreText = UtilitiesClass.BuildGenreText(movie.genres);
                // Joins classification text, genre text, duration and year into the single line
                // the view shows in its genre slot.
                var briefInfo = TextUtil.BuildBriefInfo(movie.classificationText, genreText, movie.duration,
                    movie.yearOfProduction);
                var synopsis = StringUtil.RemoveHtml(movie.synopsis);
                var copyright = StringUtil.RemoveHtml(movie.copyright);
                var insights = movie.insights;
                var audioType = TextUtil.FormatAudioType(movie.audioType);

                view.showDetail(title, briefInfo, synopsis, copyright, audioType);

                view.showPoster(movie.thumbPath);

                if (isTablet)
                {
                    // The ?. lets a film with no banner object skip the banner instead of
                    // throwing; a phone never gets a banner.
                    if (!string.IsNullOrEmpty(movie.bannerPath?.Path))
                        view.showBanner(movie.bannerPath);
                }
                
                // Classification text appears only when a reason exists, and it is then formatted
                // from both the classification text and the reason.
                if (string.IsNullOrEmpty(movie.classificationReason))
                {
                    view.hideClassificationText();
                }
                else
                {
                    var classificationText =
                        TextUtil.FormatClassification(movie.classificationText, movie.classificationReason);

                    view.showClassificationText(classificationText);
                }
                
                if(!string.IsNullOrEmpty(movie.classification?.mobile))
                {
                    view.showClassificationImage(movie.classification?.mobile);
                }
                

                if (insights != null)
                    view.showInsights(insights);
                else
                    view.hideInsights();

                // The watchlist button follows the global offline flag, not hasInternet.
                if (OfflineHelper.IsOfflineMode)
                    view.HideAddToWatchList();
                else
                    view.ShowAddToWatchList();
                

                // An empty entitlement id leaves the badge untouched; nothing here hides it.
                if (!string.IsNullOrEmpty(movie.entitlementTypeId))
                    view.showEntitlementType(movie.entitlementTypeId);


                // Trailers are inserted at positions 0, 1, 2 and so on, so they keep their order
                // ahead of every extra. For example, trailers [T1, T2] with extras [E1] give [T1,
                // T2, E1]. Each trailer is copied into an Extra with isTrailer set.
                var index = 0;
                // A film with no extras collection starts from an empty list.
                var extrasList = new List<Extra>(DecoupledUtilities.CollectionExtension.OrEmpty(movie.extras));
                foreach (var trailer in DecoupledUtilities.CollectionExtension.OrEmpty(movie.trailers))
                {
                    extrasList.Insert(index, new Extra()
                        {id = trailer.id, name = trailer.name, duration = trailer.duration, synopsis = trailer.synopsis, posters = trailer.posters, isTrailer = true});
                    index++;
                }
                
                // If there are neither trailers nor extras, the merged list is empty and the
                // extras section is hidden.
                if (extrasList.IsNotNullOrEmpty())
                {
                    view.showExtras(extrasList);
                }
                else
                {
                    view.hideExtras();
                }

                // These run only after all content has been sent to the view; hideProgress closes
                // the success path.
                view.registerListeners(movie, movie.trailers);
                view.setupDownloadButton();
                view.hideProgress();
            }, ex => { view.hideProgress(); }));
        }

        /// <summary>
        /// Plays the main feature for a logged-in user; a logged-out user only gets the login
        /// dialog. The asset request and the restriction check start together, and Zip pairs the
        /// first value of each, so nothing plays until both have answered.
        /// </summary>
        public void playFeature(bool isLoggedIn, Movie movie, string osVersion, bool isAndroid)
        {
            if (isLoggedIn)
            {
                analytics.sendEvent(GaEventFactory.getPlayMovieFeatureEvent(movie.name));

                var insightData = movie.insights;
                var restrictionValidator = new VideoContentRestrictionValidator(profileId, userId, insightData);
                var assetObservable = AvAssetRepository.Instance.getVideoAsset(movie.movieEpisodeId, channelId,
                    profileId, VideoAssetType.Movie, isAndroid, osVersion);
                var contentRestrictionObs = restrictionValidator.getContentRestrictions();

                var combinedObservable = assetObservable.Zip(contentRestrictionObs,
                    (asset, contentRestricted) => (asset, contentRestricted));

                addSubscription(combinedObservable.applySchedulers().Subscribe(tuple =>
                    {
                        var (asset, contentRestricted) = tuple;
                        // A restriction wins over the asset: a restricted title shows the parental
                        // dialog even if an asset came back. An unrestricted null asset goes to
                        // HandleAssetIsNull.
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

                            view.playVideo(asset, movie.name, movie.thumbPath);
                        }
                    },
                    ex =>
                    {
                        // Only a failure whose message parses as a JSON object is shown, using the
                        // message field of the ErrorMessage it holds; any other failure is dropped
                        // here.
                        if (!JsonUtil.IsValidJsonObject(ex.Message)) return;
                        var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                        view.showDefaultDialog("We've sent you an email", errorMessage.message);
                    }));
                return;
            }

            view.showLoginDialog();
        }

        /// <summary>
        /// Without internet nothing happens and no dialog appears. Online and logged in, it sends
        /// the same play-feature analytics event as playFeature before downloading.
        /// </summary>
        public void startDownload(bool isLoggedIn, Movie movie, string osVersion, bool isAndroid)
        {
            if (view.hasInternet())
            {
                if (isLoggedIn)
                {
                    analytics.sendEvent(GaEventFactory.getPlayMovieFeatureEvent(movie.name));


                    var insightData = movie.insights;
                    var restrictionValidator = new VideoContentRestrictionValidator(profileId, userId, insightData);
                    var assetObs = AvAssetRepository.Instance.getVideoAsset(movie.movieEpisodeId, channelId, profileId,
                        VideoAssetType.Movie, isAndroid, osVersion);
                    // Unlike playFeature, the restriction check comes first. SelectMany subscribes
                    // to assetObs only when the result is false and returns a null asset
                    // otherwise, so a null asset below means the title is restricted.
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
                                    // A non-null asset whose assetPath.Path is null is skipped
                                    // without any dialog.
                                    if (asset.assetPath.Path != null)
                                    {
                                        view.setupDownloadButton();
                                        view.startDownload(asset);
                                    }
                                    
                                    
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
        /// Offline mode takes precedence and shows the go-online dialog. With offline mode off but
        /// no internet, nothing happens. No login is required.
        /// </summary>
        public void playMainTrailer(Movie movie, List<Trailer> trailers, string osVersion, bool isAndroid)
        {
            if (OfflineHelper.IsOfflineMode)
            {
                view.ShowGoOnlineDialog("Please Switch to Online Mode", 
                    "This feature is only available when the app is running on Online Mode");
                return;
            }

            if (view.hasInternet())
            {
                // The trailer event is sent before the trailer check, so it is also recorded when
                // no trailer exists.
                analytics.sendEvent(GaEventFactory.getPlayMovieTrailerEvent(movie.name));

                if (trailers.IsNullOrEmpty())
                {
                    view.showDefaultDialog("No trailer available", NO_TRAILER_MESSAGE);
                    return;
                }

                // Only the first trailer is played. It is fetched straight from AvAssetApi rather
                // than through AvAssetRepository, and the film's name and thumbnail label it.
                var observable = AvAssetApi.GetVodVideoAsset(isAndroid, osVersion, channelId,
                    null, trailers[0].id, null);

                addSubscription(observable.applySchedulers().Subscribe(
                        playData => { view.playVideo(playData, movie.name, movie.thumbPath); },
                        ex =>
                        {
                            if (!JsonUtil.IsValidJsonObject(ex.Message)) return;
                            var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                            view.showDefaultDialog("We've sent you an email", errorMessage.message);
                        }
                    )
                );
            }
        }

        /// <summary>
        /// Plays an extra for a logged-in, online user. Without internet nothing happens; when
        /// logged out, only the login dialog appears. The request is built before the analytics
        /// event is sent.
        /// </summary>
        public void playExtra(Extra extra, bool isLoggedIn, string osVersion, bool isAndroid)
        {
            if (view.hasInternet())
            {
                if (isLoggedIn)
                {
                    var observable = AvAssetRepository.Instance.getVideoAsset(extra.id, channelId,
                        profileId, VideoAssetType.Extra, isAndroid, osVersion);

                    analytics.sendEvent(GaEventFactory.getPlayMovieExtraEvent(extra.name));

                    // The player thumbnail is made from the extra's poster thumb as an Api-type
                    // FilePath.
                    addSubscription(observable.applySchedulers().Subscribe(
                            playData => view.playVideo(playData, extra.name,
                                new FilePath() {type = FilePathType.Api, url = extra.posters.thumb}),
                            ex =>
                            {
                                if (!JsonUtil.IsValidJsonObject(ex.Message)) return;
                                var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                                view.showDefaultDialog("We've sent you an email", errorMessage.message);
                            }
                        )
                    );
                    return;
                }

                view.showLoginDialog();
            }
        }

        /// <summary>
        /// Once online, the watchlist event is sent before the login check, so a logged-out attempt
        /// is recorded too.
        /// </summary>
        public void addToWatchlist(bool isLoggedIn, string movieName)
        {
            if (view.hasInternet())
            {
                analytics.sendEvent(GaEventFactory.getAddMovieToWatchlistEvent(movieName));

                if (isLoggedIn)
                {
                    var observable = WatchlistApi.addToWatchlistObservable(id, "film", userId, profileId,
                        channelId);

                    // Emitted values are ignored; the success dialog appears only when the request
                    // completes.
                    addSubscription(observable.applySchedulers().Subscribe(
                        unit => { },
                        () => { view.showAddWatchlistSuccessDialog(movieName); }));

                    return;
                }

                view.showLoginDialog();
            }
        }
    }
}
