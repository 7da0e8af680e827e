/*
 * Provides reactive calls for customer profiles, age-based restriction templates, profile creation
 * and update, and viewing history. Viewing history fetches the movie, episode and mini-media
 * histories separately and converts each item to an EntitlementItem. It then zips the three lists
 * into one list sorted by watch time. Most calls go through ApiUtil; the history and
 * welcome-message calls make their blocking requests when subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class ProfileApi
    {
        /// <summary>
        /// Built once from Constants.api when the class is first used, and shared by the add and
        /// update calls.
        /// </summary>
        static string PROFILE_URL = Constants.api + "/users/profiles";

        public const string HISTORY_TYPE_MOVIE = "Movie";
        public const string HISTORY_TYPE_EPISODE = "Episode";
        public const string HISTORY_TYPE_MEDIA = "Media";

        public static IObservable<List<ProfilesData>> getProfilesObservable(string userId)
        {
            return ApiUtil.GetApiCallObservable<CustomerProfiles>(
                Constants.api + "/customers/" + userId + "?include=profiles&" + AppTypeConfig.getAppType()
                ).Select((customerProfiles) =>
            {
                var list = customerProfiles.profiles;
                // Sorts the list from the response in place by first name using String.Compare,
                // which is culture-sensitive and orders a null name before any other.
                list.Sort((ProfilesData x, ProfilesData y) => String.Compare(x.firstName, y.firstName));
                return list;
            });
        }

        public static IObservable<List<RecommendedRestrictionForAge>> getRestrictionsRecommendationObservable()
        {
            return ApiUtil.GetApiCallListObservable<RecommendedRestrictionForAge>(
                Constants.api + "/restrictions/templates?include=entries&" + AppTypeConfig.getAppType());
        }

        /// <summary>
        /// Returns the list of recommnded restrictions for the
        /// given age.
        /// </summary>
        /// <param name="age">Age</param>
        public static IObservable<List<RecommendedRestrictionEntry>> GetRestrictionsRecommendationObservable(int age)
        {
            // The first template whose age matches exactly supplies the entries; e.g. with
            // templates for 7 and 12, age 10 gets an empty list rather than the nearer template.
            return getRestrictionsRecommendationObservable().Select((restrictionList) =>
            {
                // Return the list of restriction entries for the given
                // age, or return an empty list if age was not found
                foreach (var restriction in restrictionList)
                {
                    if (restriction.age == age)
                    {
                        return restriction.entries;
                    }
                }
                return new List<RecommendedRestrictionEntry>();
            });
        }

        public static IObservable<Unit> getAddProfileObservable(AddProfileModel newProfile)
        {
            var body = JsonConvert.SerializeObject(newProfile);
            return ApiUtil.PostApiCallObservable(PROFILE_URL, body);
        }

        public static IObservable<Unit> getProfileUpdateObservable(UpdateProfileModel data, string profileId, string userId, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            // The passed model is changed in place before serializing, so the caller's object
            // keeps these ids afterwards.
            data.userId = userId;
            data.profileId = profileId;

            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            // Null properties are dropped from the JSON, so only fields the caller set are sent
            // with the PUT.
            var body = JsonConvert.SerializeObject(data, Formatting.None, settings);
            return ApiUtil.PutApiCallObservable(PROFILE_URL, body, type);
        }

        public static IObservable<ProfileDataWithRestriction> getProfileDataObservable(string profileId, string userId)
        {
            var api = Constants.api + "/users/profiles?include=restrictions&userId=" + userId
                      + "&profileId=" + profileId + "&" + AppTypeConfig.getAppType();

            return ApiUtil.GetApiCallObservable<ProfileDataWithRestriction>(api);
        }

        public static IObservable<List<EntitlementItem>> getViewingHistoryObservable(string profileId, string channelId)
        {
            var movieObservable = getMovieHistory(profileId, channelId);
            var episodeObservable = getEpisodeHistory(profileId, channelId);
            var miniMediaObservable = getMiniMediaHistory(profileId, channelId);
            // Zip waits for one list from each source, so if any history request fails or ends
            // without a value, no combined list is emitted.
            return Observable.Zip(movieObservable, episodeObservable, miniMediaObservable, (movies, episodes, miniMedia) =>
            {
                List<EntitlementItem> watchHistory = new List<EntitlementItem>();
                watchHistory.AddRange(movies);
                watchHistory.AddRange(episodes);
                watchHistory.AddRange(miniMedia);
                // After merging, only the newest 20 entries by watchedAt are kept; e.g. 12 movies,
                // 10 episodes and 5 mini-media items give 27, and the oldest 7 are dropped.
                watchHistory = watchHistory.OrderByDescending((item) => DateTimeUtil.ParseWatchedAtTime(item.watchedAt)).ToList();
                if(watchHistory.Count > 20)
                {
                    return watchHistory.GetRange(0, 20);
                }
                return watchHistory;
            });
        }

        public static IObservable<string> getProfileMessageObservable()
        {
            return Observable.Create<string>(observer =>
            {
                try
                {
                    // The welcome message is emitted as the raw response string with no JSON
                    // parsing; a failure reaches only the error bus.
                    observer.OnNext(getProfileMessage());
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        static IObservable<List<EntitlementItem>> getMovieHistory(string profileId, string channelPartnerId)
        {
            // The three history helpers differ only in the numeric type passed to ViewHistoryUrl,
            // the wrapper class parsed and the property that holds the list and id.
            return ObservableUtil.Create(() => JsonUtil.ParseObjectFromJson<MovieHistory>(RestClient.GET(ApiUrlUtil.ViewHistoryUrl(channelPartnerId, profileId, 45001), RetryAttempt.Once)).movieHistory).Select((list) =>
            {
                // Each history item becomes an entitlement whose translation id is the movie id,
                // tagged with the movie history type.
                return list.ConvertAll((input) =>
                {
                    return ViewingHistoryItemToEntitlment(input, input.movieId, HISTORY_TYPE_MOVIE);
                });
            });
        }

        static IObservable<List<EntitlementItem>> getEpisodeHistory(string profileId, string channelPartnerId)
        {
            return ObservableUtil.Create(() => JsonUtil.ParseObjectFromJson<EpisodeHistory>(RestClient.GET(ApiUrlUtil.ViewHistoryUrl(channelPartnerId, profileId, 45002), RetryAttempt.Once)).episodeHistory).Select((list) =>
                {
                // Same conversion as for movies, using the episode id and the episode history
                // type.
                return list.ConvertAll((input) =>
                {
                    return ViewingHistoryItemToEntitlment(input, input.episodeId, HISTORY_TYPE_EPISODE);
                });
            });
        }

        static IObservable<List<EntitlementItem>> getMiniMediaHistory(string profileId, string channelPartnerId)
        {
            return ObservableUtil.Create(() => JsonUtil.ParseObjectFromJson<MinimediaHistory>(RestClient.GET(ApiUrlUtil.ViewHistoryUrl(channelPartnerId, profileId, 45003), RetryAttempt.Once)).minimediaHistory).Select((list) =>
            {
                return list.ConvertAll((input) =>
                {
                    return ViewingHistoryItemToEntitlment(input, input.minimediaId, HISTORY_TYPE_MEDIA);
                });
            });
        }

        static EntitlementItem ViewingHistoryItemToEntitlment(ViewingHistoryItem item, string id, string historyType)
        {
            // When posters is null, imageUrl is set to null instead of throwing.
            return new EntitlementItem()
            {
                translationId = id,
                title = item.name,
                showtype = historyType,
                imageUrl = item.posters?.normal,
                watchedAt = item.watchedAt
            };
        }

        private static string getProfileMessage()
        {
            return RestClient.GET(Constants.api + "/users/profiles/welcome-message?" + AppTypeConfig.getAppType(),
                RetryAttempt.Once);
        }
    }
}
