/*
 * Converts episode data between three shapes: the API model, the SQLite row kept for offline use,
 * and the SeasonEpisode handed to presenters. It also turns a stored row into a search result.
 * EpisodeToLocal and LocalToEpisode are a pair for saving and restoring. Nested insights travel
 * through a JSON string and airDate through its string form. Images from networkToPresenter are
 * marked FilePathType.Api URLs, while LocalToEpisode marks them FilePathType.File paths, so a
 * SeasonEpisode can point at either remote or local images depending on where it came from.
 */
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class SeasonEpisodeMapper
    {
        /// <summary>
        /// The primary key joins the episode id with channelId through OfflineHelper.GetPrimaryKey,
        /// so one episode saved under two channels gives two distinct keys. Both thumb paths come
        /// from the caller as plain strings rather than from the episode's own FilePath fields.
        /// </summary>
        public static SeasonEpisodeLocal EpisodeToLocal(SeasonEpisode e, string channelId, string episodeThumbPath, string seasonThumbPath)
        {
            return new SeasonEpisodeLocal
            {
                primaryKey = OfflineHelper.GetPrimaryKey(e.id, channelId),
                id = e.id,
                seasonId = e.seasonId,
                name = e.name,
                seasonName = e.seasonName,
                seasonNumber = e.seasonNumber,
                entitlementTypeId = e.cuEntitlementTypeId,
                episodeNumber = e.episodeNumber,
                airDate = e.airDate.ToString(),
                classificationText = e.classificationText,
                classificationUrl = e.classificationUrl,
                classificationReason = e.classificationReason,
                audioType = e.audioType,
                insights = JsonConvert.SerializeObject(e.insights),
                encrypted = e.encrypted,
                duration = e.duration,
                synopsis = e.synopsis,
                synopsisHtmlTags = e.synopsisHtmlTags,
                episodeThumbPath = episodeThumbPath,
                seasonThumbPath = seasonThumbPath,
                channelId = channelId
            };
        }

        /// <summary>
        /// Reverses EpisodeToLocal. primaryKey and channelId are not carried back, and posters is
        /// left unset, so only the two thumb FilePaths describe images.
        /// </summary>
        public static SeasonEpisode LocalToEpisode(SeasonEpisodeLocal local)
        {
            return new SeasonEpisode
            {
                id = local.id,
                seasonId = local.seasonId,
                name = local.name,
                seasonName = local.seasonName,
                seasonNumber = local.seasonNumber,
                cuEntitlementTypeId = local.entitlementTypeId,
                episodeNumber = local.episodeNumber,
                airDate = DateTimeUtil.ParseDateWithoutFormat(local.airDate),
                classificationText = local.classificationText,
                classificationUrl = local.classificationUrl,
                classificationReason = local.classificationReason,
                audioType = local.audioType,
                insights = JsonConvert.DeserializeObject<InsightData>(local.insights),
                encrypted = local.encrypted,
                duration = local.duration,
                synopsis = local.synopsis,
                synopsisHtmlTags = local.synopsisHtmlTags,
                episodeThumbPath = new FilePath { type = FilePathType.File, filePath = local.episodeThumbPath },
                seasonThumbPath = new FilePath { type = FilePathType.File, filePath = local.seasonThumbPath }
            };
        }

        /// <summary>
        /// seasonPosterThumb comes from the caller. getEpisode passes the episode's nested season
        /// poster thumb, and SeasonMapper.NetworkToSeason passes the parent season's poster thumb.
        /// seasonId and seasonName are read from the nested season object.
        /// </summary>
        public static SeasonEpisode networkToPresenter(SeasonEpisodeNetwork epNetwork, string seasonPosterThumb)
        {
            Posters imagesObj = epNetwork.posters;
            return new SeasonEpisode()
            {
                id = epNetwork.id,
                seasonId = epNetwork.season.id,
                name = epNetwork.name,
                seasonName = epNetwork.season.name,
                seasonNumber = epNetwork.seasonNumber,
                cuEntitlementTypeId = epNetwork.entitlementTypeId,
                episodeNumber = epNetwork.episodeNumber,
                airDate = DateTimeUtil.ParseProduceDate(epNetwork.airDate),
                classificationText = epNetwork.classificationText,
                classificationUrl = epNetwork.classificationUrl,
                classificationReason = epNetwork.classificationReason,
                audioType = epNetwork.audioType,
                insights = epNetwork.insights,
                encrypted = epNetwork.encrypted,
                duration = epNetwork.duration,
                synopsis = epNetwork.synopsis,
                synopsisHtmlTags = epNetwork.synopsisHtmlTags,
                posters = ImageModelUtil.GenerateFilePathPosters(imagesObj.large, imagesObj.retina, imagesObj.normal, imagesObj.thumb),
                episodeThumbPath = new FilePath { type = FilePathType.Api, url = imagesObj.thumb },
                seasonThumbPath = new FilePath { type = FilePathType.Api, url = seasonPosterThumb }
            };
        }

        /// <summary>
        /// Builds a search result from a stored row. showType "Episodes" tags the kind of item, and
        /// channelPartnerId is the channel the row was saved under.
        /// </summary>
        public static SearchItem LocalToSearchItem(SeasonEpisodeLocal episodeLocal)
        {
            return new SearchItem
            {
                id = episodeLocal.id,
                seasonId = episodeLocal.seasonId,
                name = episodeLocal.name,
                synopsis = episodeLocal.synopsis,
                thumb = FilePath.FromFile(episodeLocal.episodeThumbPath),
                channelPartnerId = episodeLocal.channelId,
                showType = "Episodes"
            };
        }
    }
}
