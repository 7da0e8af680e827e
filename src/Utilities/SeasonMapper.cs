/*
 * Converts season data between the API model SeasonNetwork, the SQLite row SeasonLocal and the
 * presenter Season, and turns a stored row into a search result. SeasonToLocal and LocalToSeason
 * are a pair. Classification is reduced to its mobile URL and genres to a JSON string, and both
 * are rebuilt when read back. NetworkToSeason also maps each nested episode through
 * SeasonEpisodeMapper.networkToPresenter, giving every episode the season's poster thumb.
 */
using System.Collections.Generic;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class SeasonMapper
    {
        /// <summary>
        /// The primary key joins the season id with channelId, as with episodes. thumbPath and
        /// bannerPath are local paths supplied by the caller.
        /// </summary>
        public static SeasonLocal SeasonToLocal(Season s, string channelId, string thumbPath, string bannerPath)
        {
            return new SeasonLocal
            {
                primaryKey = OfflineHelper.GetPrimaryKey(s.id, channelId),
                id = s.id,
                seasonNumber = s.seasonNumber,
                classificationUrl = s.classification?.mobile,
                classificationText = s.classificationText,
                classificationReason = s.classificationReason,
                entitlementTypeId = s.entitlementTypeId,
                yearOfProduction = s.yearOfProduction,
                audioType = s.audioType,
                encrypted = s.encrypted,
                name = s.name,
                thumbPath = thumbPath,
                bannerPath = bannerPath,
                synopsis = s.synopsis,
                copyright = s.copyright,
                genres = JsonConvert.SerializeObject(s.genres),
                channelId = channelId
            };
        }

        /// <summary>
        /// posters and banners are rebuilt from the single stored thumb path and banner path.
        /// extras, trailers and episodes have no column and stay unset.
        /// </summary>
        public static Season LocalToSeason(SeasonLocal local)
        {
            return new Season
            {
                id = local.id,
                seasonNumber = local.seasonNumber,
                classification = ImageModelUtil.GenerateClassification(local.classificationUrl),
                classificationText = local.classificationText,
                classificationReason = local.classificationReason,
                entitlementTypeId = local.entitlementTypeId,
                yearOfProduction = local.yearOfProduction,
                audioType = local.audioType,
                encrypted = local.encrypted,
                name = local.name,
                thumbPath = new FilePath { type = FilePathType.File, filePath = local.thumbPath },
                bannerPath = new FilePath { type = FilePathType.File, filePath = local.bannerPath },
                posters = ImageModelUtil.GenerateFilePathPosters(local.thumbPath),
                banners = ImageModelUtil.GenerateFilePathBanners(local.bannerPath),
                synopsis = local.synopsis,
                copyright = local.copyright,
                genres = JsonConvert.DeserializeObject<List<Genre>>(local.genres)
            };
        }

        /// <summary>
        /// Poster and banner are read with null-conditionals, so a season without images gets
        /// FilePaths with null URLs. The season thumb uses poster.normal, but each episode is
        /// handed poster.thumb.
        /// </summary>
        public static Season NetworkToSeason(SeasonNetwork seasonNetwork)
        {
            Posters poster = seasonNetwork.posters;
            Banners banner = seasonNetwork.banners;

            var season = new Season
            {
                id = seasonNetwork.id,
                seasonNumber = seasonNetwork.seasonNumber,
                classification = seasonNetwork.classification,
                classificationText = seasonNetwork.classificationText,
                classificationReason = seasonNetwork.classificationReason,
                entitlementTypeId = seasonNetwork.entitlementTypeId,
                yearOfProduction = seasonNetwork.yearOfProduction,
                audioType = seasonNetwork.audioType,
                encrypted = seasonNetwork.encrypted,
                name = seasonNetwork.name,
                thumbPath = new FilePath { type = FilePathType.Api, url = poster?.normal },
                bannerPath = new FilePath { type = FilePathType.Api, url = banner?.large },
                posters = ImageModelUtil.GenerateFilePathPosters(poster?.large, poster?.retina, poster?.normal, poster?.thumb),
                banners = ImageModelUtil.GenerateFilePathBanners(banner?.large, banner?.medium),
                extras = seasonNetwork.extras,
                trailers = seasonNetwork.trailers,
                synopsis = seasonNetwork.synopsis,
                copyright = seasonNetwork.copyright,
                genres = seasonNetwork.genres
            };

            // episodes is set only when the API list has items; for a null or empty list the field
            // keeps its default.
            if (seasonNetwork.episodes.IsNotNullOrEmpty())
            {
                var presenterEpisode = new List<SeasonEpisode>();
                foreach (SeasonEpisodeNetwork e in seasonNetwork.episodes)
                {
                    presenterEpisode.Add(SeasonEpisodeMapper.networkToPresenter(e, poster?.thumb));
                }
                season.episodes = presenterEpisode;
            }
            return season;
        }

        /// <summary>
        /// Unlike the episode version, no seasonId is set, and showType is "Seasons".
        /// </summary>
        public static SearchItem LocalToSearchItem(SeasonLocal seasonLocal)
        {
            return new SearchItem
            {
                id = seasonLocal.id,
                name = seasonLocal.name,
                synopsis = seasonLocal.synopsis,
                thumb = FilePath.FromFile(seasonLocal.thumbPath),
                channelPartnerId = seasonLocal.channelId,
                showType = "Seasons"
            };
        }
    }
}
