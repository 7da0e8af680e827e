/*
 * Converts mini-media episodes between the API shape, the in-app MiniMediaEpisode and the SQLite
 * MiniMediaEpisodeLocal row, and turns a stored series row into a search result. The local row
 * flattens nested lists and objects into JSON strings and the air date into text; the reverse
 * mapping parses them back. Both mappings that build a MiniMediaEpisode end by calling
 * UtilitiesClass.GetMiniMediaEpisodeType. That call derives hasVideo, hasAudio, showRead, pdfNum
 * and bibleNum from the already populated episode.
 */
using System.Collections.Generic;
using System.Net.Http;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class MiniMediaEpisodeMapper {
        /// <summary>
        /// Flattens an episode for storage under the id-plus-channel key. AV assets, content tags,
        /// PDFs, bibles and donation info become JSON strings, the air date becomes its ToString
        /// text and the thumbnail becomes thumbPath.Path, so e.thumbPath must be non-null.
        /// </summary>
        public static MiniMediaEpisodeLocal MiniMediaEpisodeToLocal(MiniMediaEpisode e, string channelId) {
            return new MiniMediaEpisodeLocal() {
                primaryKey = OfflineHelper.GetPrimaryKey(e.id, channelId),
                id = e.id,
                seasonId = e.seasonId,
                airDate = e.airDate.ToString(),
                regionId = e.regionId,
                author = e.author,
                episodeNumber = e.episodeNumber,
                thumbPath = e.thumbPath.Path,
                name = e.name,
                synopsis = e.synopsis,
                synopsisHtmlTags = e.synopsisHtmlTags,
                avAssets = JsonConvert.SerializeObject(e.avAssets),
                contentTags = JsonConvert.SerializeObject(e.contentTags),
                pdfItems = JsonConvert.SerializeObject(e.pdfItems),
                bibles = JsonConvert.SerializeObject(e.bibles),
                entitlementTypeId = e.entitlementTypeId,
                donationInfo = JsonConvert.SerializeObject(e.donationInfo),
                channelId = channelId,
                isSingleEpisode = e.isSingleEpisode,
                SharePrevented = e.SharePrevented
            };
        }


        /// <summary>
        /// Rebuilds an episode from a stored row: JSON columns are deserialized back to their types
        /// and the air date is parsed without a fixed format. The nested season has only the stored
        /// seasonId plus the name and thumbnail of the optional series; with series null both are
        /// null.
        /// </summary>
        public static MiniMediaEpisode LocalToMiniMediaEpisode(MiniMediaEpisodeLocal local, Series series = null) {
            MiniMediaEpisode e = new MiniMediaEpisode() {
                id = local.id,
                seasonId = local.seasonId,
                airDate = DateTimeUtil.ParseDateWithoutFormat(local.airDate),
                regionId = local.regionId,
                author = local.author,
                episodeNumber = local.episodeNumber,
                thumbPath = new FilePath() {
                    type = FilePathType.File,
                    filePath = local.thumbPath,
                },
                name = local.name,
                synopsis = local.synopsis,
                synopsisHtmlTags = local.synopsisHtmlTags,
                avAssets = JsonConvert.DeserializeObject<List<AVAsset>>(local.avAssets),
                contentTags = JsonConvert.DeserializeObject<List<ContentTag>>(local.contentTags),
                season = new NestedSeason() {
                    id = local.seasonId,
                    name = series?.name,
                    thumbPath = series?.thumbPath
                },
                pdfItems = JsonConvert.DeserializeObject<List<PdfItem>>(local.pdfItems),
                bibles = JsonConvert.DeserializeObject<List<BibleItem>>(local.bibles),
                donationInfo = JsonConvert.DeserializeObject<DonationInfo>(local.donationInfo),
                entitlementTypeId = local.entitlementTypeId,
                isSingleEpisode = local.isSingleEpisode,
                SharePrevented = local.SharePrevented
            };
            // Runs after the initializer because the flags and counts are computed from the
            // episode's populated fields; the out values are then copied onto the episode.
            UtilitiesClass.GetMiniMediaEpisodeType(e, out bool hasVideo, out bool hasAudio, out bool showRead, out int pdfNum, out int bibleNum);
            e.hasVideo = hasVideo;
            e.hasAudio = hasAudio;
            e.showRead = showRead;
            e.pdfNum = pdfNum;
            e.bibleNum = bibleNum;

            return e;
        }


        /// <summary>
        /// Maps an API episode to the in-app model with Api-typed FilePaths. epNetwork.season,
        /// season.posters and epNetwork.posters are dereferenced directly and must be non-null.
        /// posters2 is optional and mapped only when present.
        /// </summary>
        public static MiniMediaEpisode NetworkToMiniMediaEpisode(MiniMediaEpisodeNetwork epNetwork) {
            MiniMediaEpisode e = new MiniMediaEpisode() {
                id = epNetwork.id,//episode ID
                seasonId = epNetwork.season.id, //sermon series ID
                airDate = DateTimeUtil.ParseProduceDate(epNetwork.airDate),
                regionId = epNetwork.regionId,
                author = epNetwork.author,
                episodeNumber = epNetwork.episodeNumber,
                thumbPath = new FilePath() {
                    type = FilePathType.Api,
                    url = epNetwork.posters.normal,
                },
                name = epNetwork.name,
                synopsis = epNetwork.synopsis,
                synopsisHtmlTags = epNetwork.synopsisHtmlTags,
                avAssets = epNetwork.avAssets,
                contentTags = epNetwork.contentTags,
                season = new NestedSeason() {
                    id = epNetwork.season.id,
                    name = epNetwork.season.name,
                    posters = epNetwork.season.posters,
                    voucherOnly = epNetwork.season.voucherOnly,
                    thumbPath = new FilePath() {
                        type = FilePathType.Api,
                        url = epNetwork.season.posters.normal
                    }
                },
                pdfItems = epNetwork.pdfItems,
                bibles = epNetwork.bibles,
                donationInfo = epNetwork.donationInfo,
                entitlementTypeId = epNetwork.entitlementTypeId,
                posters = ImageModelUtil.GenerateFilePathPosters(epNetwork.posters.large, epNetwork.posters.retina, epNetwork.posters.normal, epNetwork.posters.thumb),
                isSingleEpisode = epNetwork.isSingleEpisode,
                SharePrevented = epNetwork.SharePrevented
            };
            if (epNetwork.posters2 != null) {
                e.posters2 = ImageModelUtil.GenerateFilePathPosters(epNetwork.posters2.large, epNetwork.posters2.retina, epNetwork.posters2.normal, epNetwork.posters2.thumb);
            }
            // Same derivation step as in LocalToMiniMediaEpisode, done after posters2 is settled.
            UtilitiesClass.GetMiniMediaEpisodeType(e, out bool hasVideo, out bool hasAudio, out bool showRead, out int pdfNum, out int bibleNum);
            e.hasVideo = hasVideo;
            e.hasAudio = hasAudio;
            e.showRead = showRead;
            e.pdfNum = pdfNum;
            e.bibleNum = bibleNum;

            return e;
        }

        /// <summary>
        /// Builds a search result from a stored series row, not an episode. The thumbnail is a
        /// local file and showType is the literal Series, alongside the Movies label used by
        /// MovieMapper.
        /// </summary>
        public static SearchItem LocalToSearchItem(SeriesLocal seriesLocal) {
            return new SearchItem() {
                id = seriesLocal.id,
                name = seriesLocal.name,
                synopsis = seriesLocal.synopsis,
                thumb = FilePath.FromFile(seriesLocal.thumbPath),
                channelPartnerId = seriesLocal.channelId,
                showType = "Series"
            };
        }


    }

}
