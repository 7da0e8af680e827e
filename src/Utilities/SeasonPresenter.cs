/*
 * Drives a season page. populateSeasonPage loads a season, either by the constructor's id or by
 * the channel's single-series id, fills the nested IView and hands it flat rows built by
 * GetSeasonTableItems. Those rows hold trailers after the first, the episodes and the extras. A
 * tapped row comes back into playEpisode or playExtraOrTrailer, while playMainTrailer plays the
 * first trailer of the list it is given. The id field is shared state: the single-series path
 * overwrites it, and addToWatchlist reads it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using DecoupledUtilities;

namespace Utilities
{
    public class SeasonPresenter : BasePresenter
    {
        /// <summary>
        /// Shown by playMainTrailer when its trailer list is null or empty.
        /// </summary>
        private const string NO_TRAILER_MESSAGE = "Sorry, there are no trailers available for this show";

        private readonly IView view;
        private readonly IAnalytics analytics;

        /// <summary>
        /// Not readonly, because the single-series load replaces it with the channel's season id.
        /// addToWatchlist sends whatever it holds at that moment, so until that lookup emits it is
        /// still the constructor's id.
        /// </summary>
        private string id;
        private readonly string channelId;
        private readonly string profileId;
        private readonly string userId;

        public interface IView : IBaseView, IProgressView, IGoOnlineOffline
        {
            /// <summary>
            /// There is no genre parameter here; the genre line goes to showSeasonInfo or
            /// showGenre, depending on the device.
            /// </summary>
            void showDetail(string title, string synopsis, string copyright, string audioType);

            void showPoster(FilePath thumbPath);

            void showBanner(FilePath bannerPath);

            void hideBanner();

            void ShowAddToWatchList();
            void HideAddToWatchList();

            void showSeasonInfo(string seasonInfo);

            void showGenre(string genre);

            void hideGenre();

            void showClassificationImage(string classificationUrl);

            void showClassificationText(string classificationText);

            void hideClassificationText();

            void hideInsights();

            void showEntitlementType(string entitlementType);

            /// <summary>
            /// Receives the rows from GetSeasonTableItems together with the flag they were built
            /// with.
            /// </summary>
            void showEpisodes(Season season, List<SeasonTableItems> seasonTableItems, bool showOnlyOwnedEpisodes);

            void showLoginDialog();

            void showAddWatchlistSuccessDialog(string seasonName);

            void playVideo(VideoAsset playData, string name, FilePath thumbPath);

            void registerListeners(Season translation, List<Trailer> trailers);
        }

        public SeasonPresenter(IView view, IAnalytics analytics, string id, string channelId, string profileId,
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
        /// Shows progress and loads the season. A null season goes to HandleAssetIsNull and returns
        /// before hideProgress is reached; an error only hides progress. isTablet chooses the
        /// layout of the season info and controls the banner and insights. showOnlyOwnedEpisodes is
        /// passed on to GetSeasonTableItems and to the view.
        /// </summary>
        public void populateSeasonPage(bool isTablet, bool singleSeries, bool showOnlyOwnedEpisodes)
        {
            view.showProgress();

            IObservable<Season> combined;

            // The views are different depending on whether the tenant supports single or multiple series
            if (singleSeries)
            {
                // For single-series channels the season id comes from the channel, and the id
                // given to the constructor is ignored; the watchlist below uses the channel's too.
                combined = SeasonRepository.Instance.getSingleSeriesId(channelId)
                    .Do(seasonId => id = seasonId)
                    .SelectMany(id => SeasonRepository.Instance.getSeasonData(id, channelId, profileId));
            }
            else
            {
                // Multi-series channels load the season by the id given to the constructor.
                combined = SeasonRepository.Instance.getSeasonData(this.id, channelId, profileId);
            }

            addSubscription(combined.applySchedulers().Subscribe(season =>
            {
                if (season == null)
                {
                    HandleAssetIsNull(view);
                    return;
                }

                var title = StringUtil.RemoveHtml(season.name);
                // Unlike the other fields, the synopsis is also trimmed after its HTML is removed.
                var synopsis = StringUtil.RemoveHtml(season.synopsis).Trim();
                var copyright = StringUtil.RemoveHtml(season.copyright);
                var audioType = TextUtil.FormatAudioType(season.audioType);
                var entitlementType = season.entitlementTypeId;
                var genreText = UtilitiesClass.BuildGenreText(season.genres);
                // No duration is passed, so the line holds only the classification text, genre and
                // year.
                var briefInfo = TextUtil.BuildBriefInfo(season.classificationText, genreText, null,
                    season.yearOfProduction);

                view.showDetail(title, synopsis, copyright, audioType);
                // When posters is null, the view gets a null path.
                view.showPoster(season.posters?.normal);


                if (isTablet)
                {
                    var seasonHasInsights = true;

                    // The flag stays true only when every episode has insights, and an empty
                    // episode list leaves it true. Insights are hidden otherwise; they are never
                    // shown from here.
                    foreach (var episode in season.episodes)
                    {
                        seasonHasInsights = seasonHasInsights && episode.insights != null;
                    }

                    if (!seasonHasInsights)
                    {
                        view.hideInsights();
                    }
                    // The banner is passed even when banners is null, in which case the view gets
                    // a null path.
                    view.showBanner(season.banners?.large);

                    // On a tablet, the brief line is folded into the season info and skipped when
                    // empty. On a phone, the info holds only the season number, and the brief line
                    // goes to showGenre even when empty.
                    if (briefInfo.Length > 0)
                        view.showSeasonInfo(TextUtil.FormatSeasonInfo(season.seasonNumber, briefInfo));
                }
                else
                {
                    view.showSeasonInfo(TextUtil.FormatSeasonInfo(season.seasonNumber));
                    view.showGenre(briefInfo);
                }
                
                // The watchlist button follows the global offline flag, not hasInternet.
                if (OfflineHelper.IsOfflineMode)
                    view.HideAddToWatchList();
                else
                    view.ShowAddToWatchList();
                

                if (!string.IsNullOrEmpty(season.classification?.mobile))
                {
                    view.showClassificationImage(season.classification?.mobile);
                }

                // Unlike the film page, the classification text is formatted from the reason
                // alone.
                if (string.IsNullOrEmpty(season.classificationReason))
                {
                    view.hideClassificationText();
                }
                else
                { 
                    view.showClassificationText(TextUtil.FormatClassification(season.classificationReason));
                }
                
                // The test reads season.entitlementTypeId, and the call passes the same value held
                // in entitlementType.
                if (!string.IsNullOrEmpty(season.entitlementTypeId))
                    view.showEntitlementType(entitlementType);
                

                // Listeners are registered before the episode rows are shown, using the season's
                // own trailer list.
                view.registerListeners(season, season.trailers);

                var seasonTableItemsList = GetSeasonTableItems(season, showOnlyOwnedEpisodes);

                view.showEpisodes(season, seasonTableItemsList, showOnlyOwnedEpisodes);
                view.hideProgress();
            }, ex => { view.hideProgress(); }));
        }

        /// <summary>
        /// Builds the flat row list in a fixed order: trailers except the first, then episodes,
        /// then extras. Trailers [A, B], episodes [1, 2] and extras [X] give rows B, 1, 2, X. A
        /// null trailer or extra list adds nothing.
        /// </summary>
        private List<SeasonTableItems> GetSeasonTableItems(Season season, bool showOnlyOwnedEpisodes)
        {

            var seasonTrailers = season.trailers;
            var seasonExtras = season.extras;
            List<string> ownedEpisodes = null;
            var seasonTableItemsList = new List<SeasonTableItems>();

            foreach (var trailer in DecoupledUtilities.CollectionExtension.OrEmpty(seasonTrailers))
            {
                // IndexOf returns the first matching position, so the trailer at position 0, and
                // any later entry equal to it, gets no row.
                if (seasonTrailers.IndexOf(trailer) != 0)
                    seasonTableItemsList.Add(new SeasonTableItems()
                    {
                        episodeTitleWithNumber = StringUtil.RemoveHtml(trailer.name),
                        duration = StringUtil.RemoveHtml(trailer.duration),
                        synopsis = StringUtil.RemoveHtml(trailer.synopsis),
                        episodeThumbPath = new FilePath()
                            {type = FilePathType.Api, url = trailer.posters.thumb},
                        episode_id = trailer.id,
                        isExtra = false,
                        isTrailer = true
                    });
            }


            // Episode rows carry the insights and episode_translation_id that playEpisode later
            // needs. For episode 3 named "Pilot", episodeTitleWithNumber is "3. Pilot" with the
            // name's HTML kept, while episodeTitle has the HTML removed.
            foreach (var seasonEpisode in season.episodes)
            {
                if (ownedEpisodes == null || ownedEpisodes.Count == 0 || ownedEpisodes.Contains(seasonEpisode.id) ||
                    !showOnlyOwnedEpisodes)
                    seasonTableItemsList.Add(new SeasonTableItems()
                    {
                        episodeTitleWithNumber = seasonEpisode.episodeNumber + ". " +
                                                 seasonEpisode.name,
                        episodeTitle = StringUtil.RemoveHtml(seasonEpisode.name),
                        episode_id = seasonEpisode.id,
                        duration = seasonEpisode.duration,
                        episodeThumbPath = seasonEpisode.episodeThumbPath,
                        episode_number = seasonEpisode.episodeNumber,
                        episode_translation_id = seasonEpisode.id,
                        cu_entitlement_type_id = seasonEpisode.cuEntitlementTypeId,
                        season_id = seasonEpisode.seasonId,
                        synopsis = StringUtil.RemoveHtml(seasonEpisode.synopsis),
                        insights = seasonEpisode.insights,
                        isExtra = false,
                        isTrailer = false
                    });
            }

            // Extras come last and are marked isExtra. Like trailer rows, their title-with-number
            // field is just the name, and they carry no insights.
            foreach (var extra in DecoupledUtilities.CollectionExtension.OrEmpty(seasonExtras))
            {
                seasonTableItemsList.Add(new SeasonTableItems()
                {
                    episodeTitleWithNumber = extra.name,
                    duration = extra.duration,
                    synopsis = StringUtil.RemoveHtml(extra.synopsis),
                    episodeThumbPath = new FilePath()
                        {type = FilePathType.Api, url = extra.posters.thumb},
                    episode_id = extra.id,
                    isExtra = true,
                    isTrailer = false
                });
            }

            return seasonTableItemsList;
        }

        /// <summary>
        /// Meant for episode rows: it requests the asset by episode_translation_id and checks
        /// restrictions with the row's insights. For a logged-in user, both start together and Zip
        /// waits for the first value of each. A restriction wins over the asset, and an
        /// unrestricted null asset goes to HandleAssetIsNull. A logged-out user gets the login
        /// dialog.
        /// </summary>
        public void playEpisode(
            bool isLoggedIn,
            SeasonTableItems item,
            string osVersion,
            bool isAndroid)
        {
            if (isLoggedIn)
            {
                analytics.sendEvent(GaEventFactory.getPlayEpisodeFeatureEvent(item.episodeTitle));

                var insightData = item.insights;
                var restrictionValidator = new VideoContentRestrictionValidator(profileId, userId, insightData);
                var assetObservable = AvAssetRepository.Instance.getVideoAsset(item.episode_translation_id,
                    channelId,
                    profileId, VideoAssetType.Episode, isAndroid, osVersion);

                var contentRestrictionObs = restrictionValidator.getContentRestrictions();
                var combinedObservable =
                    assetObservable.Zip(contentRestrictionObs, (asset, contentRestricted) => (asset, contentRestricted));

                addSubscription(combinedObservable.applySchedulers().Subscribe(tuple =>
                    {
                        var contentRestricted = tuple.Item2;
                        var asset = tuple.Item1;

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

                            view.playVideo(asset, item.episodeTitle, item.episodeThumbPath);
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

            view.showLoginDialog();
        }

        /// <summary>
        /// Offline mode shows the go-online dialog first; with no internet, nothing happens.
        /// Otherwise the trailer event is sent either way: after the no-trailer dialog, or after
        /// subscribing to the first trailer's asset.
        /// </summary>
        public void playMainTrailer(Season season, List<Trailer> trailers, string osVersion, bool isAndroid)
        {
            if (OfflineHelper.IsOfflineMode)
            {
                view.ShowGoOnlineDialog("Please Switch to Online Mode", 
                    "This feature is only available when the app is running on Online Mode");
                return;
            }
            if (view.hasInternet())
            {
                if (trailers.IsNullOrEmpty())
                {
                    view.showDefaultDialog("No trailer available", NO_TRAILER_MESSAGE);
                    analytics.sendEvent(GaEventFactory.getPlaySeasonTrailerEvent(season.name));
                    return;
                }

                // Only the first trailer is requested, straight from AvAssetApi, and it plays
                // under the season's name and thumbPath.
                var observable = AvAssetApi.GetVodVideoAsset(isAndroid, osVersion, channelId,
                    null, trailers[0].id, null);

                // A refusal shows its message, as the trailer rows' does; other failures show the
                // error bus's dialog.
                addSubscription(observable.applySchedulers().Subscribe(playData => { view.playVideo(playData, season.name, season.thumbPath); },
                    ex =>
                    {
                        if (!JsonUtil.IsValidJsonObject(ex.Message)) return;
                        var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                        view.showDefaultDialog("We've sent you an email", errorMessage.message);
                    }));

                analytics.sendEvent(GaEventFactory.getPlaySeasonTrailerEvent(season.name));
            }
        }

        /// <summary>
        /// Without internet nothing happens. The row's isTrailer flag, set by GetSeasonTableItems,
        /// picks the source, and each branch sends its own analytics event before the request is
        /// made.
        /// </summary>
        public void playExtraOrTrailer(
            SeasonTableItems item,
            bool isLoggedIn,
            string osVersion,
            bool isAndroid)
        {
            if (view.hasInternet())
            {
                IObservable<VideoAsset> observable;

                // Free for all
                if (item.isTrailer)
                {
                    analytics.sendEvent(GaEventFactory.getPlaySeasonTrailerEvent(item.episodeTitle));
                    observable = AvAssetApi.GetVodVideoAsset(isAndroid, osVersion, channelId, null, item.episode_id, null);
                }
                // Free if logged in
                else if (isLoggedIn)
                {
                    analytics.sendEvent(GaEventFactory.getPlaySeasonExtraEvent(item.episodeTitle));
                    observable = AvAssetRepository.Instance.getVideoAsset(item.episode_id, channelId,
                        profileId, VideoAssetType.Extra, isAndroid, osVersion);
                }
                // Not logged in, needs login dialogue
                else
                {
                    view.showLoginDialog();
                    return;
                }

                addSubscription(observable.applySchedulers().Subscribe(playData =>
                {
                    // A null asset is treated as a connection problem and shows the go-online
                    // dialog, not HandleAssetIsNull.
                    if (playData == null)
                    {
                        view.ShowGoOnlineDialog("Please connect to the internet",
                            "You need to be connected to the internet to use this feature.");
                        return;
                    }
                    // The title shown is episodeTitleWithNumber, which for trailer and extra rows
                    // is just their name.
                    view.playVideo(playData, item.episodeTitleWithNumber, item.episodeThumbPath);
                }, ex =>
                {
                    if (!JsonUtil.IsValidJsonObject(ex.Message)) return;
                    var errorMessage = JsonConvert.DeserializeObject<ErrorMessage>(ex.Message);
                    view.showDefaultDialog("We've sent you an email", errorMessage.message);
                }));
            }
        }


        /// <summary>
        /// Once online, the analytics event is sent before the login check, so logged-out attempts
        /// are recorded. Success is shown only when the request completes.
        /// </summary>
        public void addToWatchlist(bool isLoggedIn, string seasonName)
        {
            if (view.hasInternet())
            {
                analytics.sendEvent(GaEventFactory.getAddSeasonToWatchlistEvent(seasonName));

                if (isLoggedIn)
                {
                    // For a single series this is the id the channel gave.
                    var observable = WatchlistApi.addToWatchlistObservable(id, "season", userId, profileId,
                        channelId);

                    addSubscription(observable.applySchedulers().Subscribe(unit =>
                    {
                    }, () => { view.showAddWatchlistSuccessDialog(seasonName); }));
                    return;
                }

                view.showLoginDialog();
            }
        }
    }
}
