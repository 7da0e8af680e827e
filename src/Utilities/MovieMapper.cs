/*
 * Converts movies between the API shape, the in-app Movie and the SQLite MovieLocal row, and
 * builds a search result from a stored movie. For a network movie, the first episode supplies the
 * air date, audio type, duration, insights and movie-episode id. The local row keeps complex
 * fields as JSON and takes thumbnail and banner paths from the caller. Reading it back rebuilds
 * File-typed paths and empty extras and trailers lists.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities {
    public static class MovieMapper {
        /// <summary>
        /// Keyed by movie id plus channel. The thumbnail and banner columns come from the thumbPath
        /// and bannerPath arguments, not the movie's own FilePaths. Classification, genres and
        /// insights are stored as JSON text and the air date as its ToString text.
        /// </summary>
        public static MovieLocal MovieToLocal(Movie movie, string channelId, string thumbPath, string bannerPath) {
            return new MovieLocal() {
                primaryKey = OfflineHelper.GetPrimaryKey(movie.id, channelId),
                id = movie.id,
                movieEpisodeId = movie.movieEpisodeId,
                classificationText = movie.classificationText,
                classification = JsonConvert.SerializeObject(movie.classification),
                classificationReason = movie.classificationReason,
                entitlementTypeId = movie.entitlementTypeId,
                yearOfProduction = movie.yearOfProduction,
                airDate = movie.airDate.ToString(),
                audioType = movie.audioType,
                encrypted = movie.encrypted,
                name = movie.name,
                synopsis = movie.synopsis,
                duration = movie.duration,
                copyright = movie.copyright,
                genres = JsonConvert.SerializeObject(movie.genres),
                insights = JsonConvert.SerializeObject(movie.insights),
                thumbPath = thumbPath,
                bannerPath = bannerPath,
                channelId = channelId
            };
        }

        /// <summary>
        /// Reverses MovieToLocal: JSON columns are deserialized, the air date is parsed without a
        /// fixed format, and thumbnail and banner become File-typed paths. MovieToLocal stores no
        /// extras or trailers, so they come back as empty lists, not null.
        /// </summary>
        public static Movie LocalToMovie(MovieLocal local) {
            return new Movie() {
                id = local.id,
                movieEpisodeId = local.movieEpisodeId,
                classificationText = local.classificationText,
                classification = JsonConvert.DeserializeObject<Classification>(local.classification),
                classificationReason = local.classificationReason,
                entitlementTypeId = local.entitlementTypeId,
                yearOfProduction = local.yearOfProduction,
                airDate = DateTimeUtil.ParseDateWithoutFormat(local.airDate),
                audioType = local.audioType,
                encrypted = local.encrypted,
                name = local.name,
                synopsis = local.synopsis,
                duration = local.duration,
                copyright = local.copyright,
                extras = new List<Extra>(),
                trailers = new List<Trailer>(),
                genres = JsonConvert.DeserializeObject<List<Genre>>(local.genres),
                insights = JsonConvert.DeserializeObject<InsightData>(local.insights),
                thumbPath = FilePath.FromFile(local.thumbPath),
                bannerPath = FilePath.FromFile(local.bannerPath)
            };
        }

        public static Movie NetworkToMovie(MovieNetwork movieNetwork) {
            // A movie needs at least one episode; only the first is read and any others are
            // ignored.
            if (movieNetwork.episodes.IsNotNullOrEmpty()) {
                MovieEpisodeNetwork firstEpisode = movieNetwork.episodes[0];

                // posters is dereferenced directly and must be non-null. banners may be null, in
                // which case its sizes and bannerPath pass through as null via the ?. operator.
                Posters posters = movieNetwork.posters;
                Banners banners = movieNetwork.banners;

                return new Movie() {
                    id = movieNetwork.id,
                    name = movieNetwork.name,
                    synopsis = movieNetwork.synopsis,
                    copyright = movieNetwork.copyright,
                    yearOfProduction = movieNetwork.yearOfProduction,
                    typeId = movieNetwork.typeId,
                    classificationText = movieNetwork.classificationText,
                    posters = ImageModelUtil.GenerateFilePathPosters(posters.large,posters.retina,posters.normal,posters.thumb),
                    banners = ImageModelUtil.GenerateFilePathBanners(banners?.large, banners?.medium),
                    airDate = DateTimeUtil.ParseProduceDate(firstEpisode.airDate),
                    genres = movieNetwork.genres,
                    classification = movieNetwork.classification,
                    audioType = firstEpisode.audioType,
                    duration = firstEpisode.duration,
                    insights = firstEpisode.insights,
                    movieEpisodeId = firstEpisode.id,
                    encrypted = movieNetwork.encrypted,
                    classificationReason = movieNetwork.classificationReason,
                    entitlementTypeId = movieNetwork.entitlementTypeId,
                    thumbPath = FilePath.FromApiUrl(posters.normal),
                    bannerPath = FilePath.FromApiUrl(banners?.large),
                    extras = movieNetwork.extras,
                    trailers = movieNetwork.trailers
                };

            } else {
                // Reached when episodes fails the IsNotNullOrEmpty check, so callers get an
                // exception rather than a null Movie.
                throw new Exception("Movie Episode is empty!");
            }
        }

        /// <summary>
        /// Search results from stored movies use a local-file thumbnail and the literal showType
        /// Movies.
        /// </summary>
        public static SearchItem LocalToSearchItem(MovieLocal movieLocal) {
            return new SearchItem() {
                id = movieLocal.id,
                name = movieLocal.name,
                synopsis = movieLocal.synopsis,
                thumb = FilePath.FromFile(movieLocal.thumbPath),
                channelPartnerId = movieLocal.channelId,
                showType = "Movies"
            };
        }

    }

}
