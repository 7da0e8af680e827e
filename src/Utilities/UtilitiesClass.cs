/*
 * Gathers small helpers used across the app: UtilitiesClass opens the SQLite database, splits
 * channel id lists, formats genres, reads which media an episode offers, tells PDF buttons apart
 * and decides whether a profile's limits allow a film. PathUtil lays out downloads as the personal
 * folder, then the channel id, then a content folder such as audio, pdf, pdfpage or article, then
 * the file. Its path getters only compose strings and never touch the disk, so the matching
 * create-folder method has to run before a file is written there. isPdfMissing and
 * ListOfflinePlayFiles are the helpers that read what is actually on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using DecoupledUtilities;
using SQLite;

namespace Utilities
{
	public static class UtilitiesClass
	{
		/// <summary>
		/// Each call opens a new connection to the database file in the personal folder, and the
		/// caller owns it and has to dispose it. BusyTimeout makes a statement wait up to
		/// Constants.DATABASE_BUSY_TIMEOUT for a lock held by another connection instead of failing
		/// at once.
		/// </summary>
		public static SQLiteConnection getDatabaseConnection()
		{
			return new SQLiteConnection(Path.Combine(PathUtil.personalFolder, Constants.DB_NAME)) { BusyTimeout = Constants.DATABASE_BUSY_TIMEOUT };
		}

		/// <summary>
		/// "7" gives ["7"]; "7, 8" gives ["7", "8"].
		/// </summary>
		public static List<string> ChannelIdToList(string channelId)
		{
			return channelId.SplitAndTrim(',').ToList();
		}

		public static bool isMiriLix()
		{
			return BuildConfigUtil.getChannelPartnerId() == ChannelPartnerId.MIRILIX;
		}

		/// <summary>
		/// Joins the genre names with a comma and a space, so Drama and Family give "Drama, Family"
		/// and an empty list gives an empty string.
		/// </summary>
		public static string BuildGenreText(List<Genre> genres)
		{
			return string.Join(", ", genres.OrEmpty().Select(genre => genre.name));
		}

		/// <summary>
		/// Asset media types follow the /play codes: "1" video, "2" audio.
		/// </summary>
		public static void GetMiniMediaEpisodeType(MiniMediaEpisode e, out bool hasVideo, out bool hasAudio, out bool showRead, out int pdfNum, out int bibleNum)
		{
			// Each flag is true when at least one asset carries that code, so one episode can
			// report both video and audio.
			hasVideo = e.avAssets.OrEmpty().Any(asset => asset.mediaType == "1");
			hasAudio = e.avAssets.OrEmpty().Any(asset => asset.mediaType == "2");
			// A null list counts as zero, so showRead is false only when both lists are null or
			// empty; two PDFs and no bibles give pdfNum 2, bibleNum 0 and showRead true.
			pdfNum = e.pdfItems?.Count ?? 0;
			bibleNum = e.bibles?.Count ?? 0;
			showRead = pdfNum > 0 || bibleNum > 0;
		}

		public static bool isPdf(ButtonType type)
		{
			// Only these six PDF button types count; every other ButtonType gives false.
			return new[] { ButtonType.Pdf, ButtonType.Pdf2, ButtonType.Pdf3, ButtonType.Pdf4, ButtonType.Pdf5, ButtonType.Pdf6 }.Contains(type);
		}

		/// <summary>
		/// True when no downloaded copy of the button's PDF is kept for the channel, or its record can't be read.
		/// </summary>
		public static bool isPdfMissing(ButtonType type, string channelId)
		{
			// Catch turns any repository error into a null page, and Wait blocks the calling
			// thread until the observable finishes, so the lookup runs synchronously wherever this
			// is called.
			var page = PdfPageRepository.Instance.GetPdfPage(type, channelId).Catch(Observable.Return<PdfPage>(null)).Wait();
			// A record whose file has since been deleted also counts as missing.
			return page == null || !File.Exists(page.filePath);
		}

		/// <summary>
		/// Restriction ids: 65001 language, 65002 violence, 65003 sexual themes, 65004 adult themes.
		/// The film can be watched when no level is above the profile's limit for it.
		/// </summary>
		public static bool canWatchFilm(InsightData contentInsights, List<ProfileInsights> profileInsights)
		{
			var levels = new Dictionary<int, int> { [65001] = contentInsights.language, [65002] = contentInsights.violence, [65003] = contentInsights.sexualThemes, [65004] = contentInsights.adultThemes };
			// Profile limits for category ids outside the four are skipped, and an empty profile
			// list allows every film. Example: violence 3 against a 65002 limit of 2 gives false;
			// against a limit of 3 it gives true.
			return profileInsights.All(limit => !levels.TryGetValue(limit.measurement_category_id, out var level) || level <= limit.value);
		}

		/// <summary>
		/// The account's channel: the one the app shows now.
		/// </summary>
		public static string getChannelIdForLogin(SystemFunction functions, SystemConfig config)
		{
			return User.GetCurrentChannelId();
		}

		public static int getIndexOfButtonInMenu(ButtonType type, List<NavButton> buttons)
		{
			// Gives the position of the first button with the type, or -1 when none has it.
			return buttons.FindIndex(button => button.type == type);
		}
	}

	/// <summary>
	/// Downloaded files live under the personal folder, one folder per channel and content type.
	/// With relative set, a path is given relative to the personal folder.
	/// </summary>
	public static class PathUtil
	{
		/// <summary>
		/// Read from the system on every access; SpecialFolderOption.Create makes the folder when
		/// it does not exist yet.
		/// </summary>
		public static string personalFolder => Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);

		static string path(bool relative, params string[] parts)
		{
			// Joins the parts with the platform separator. Example: "7", "audio", "42.mp3" give
			// 7/audio/42.mp3 when relative, otherwise the personal folder followed by that. A null
			// part makes Path.Combine throw ArgumentNullException.
			var result = Path.Combine(parts);
			return relative ? result : Path.Combine(personalFolder, result);
		}

		/// <summary>
		/// Always builds absolute paths; Directory.CreateDirectory also makes missing parent
		/// folders and does nothing for folders that exist, so repeated calls change nothing.
		/// </summary>
		static void createFolders(string channelId, params string[] folders)
		{
			foreach (var folder in folders)
			{
				Directory.CreateDirectory(path(false, channelId, folder));
			}
		}

		public static string GetParentThumbPath(string channelId, string type, string id, bool relative = false)
		{
			return path(relative, channelId, type, id + "_thumb.jpg");
		}

		public static string GetMovieOrSeasonBannerPath(string channelId, string type, string id, bool relative = false)
		{
			return path(relative, channelId, type, id + "_banner.jpg");
		}

		/// <summary>
		/// Episode files sit in an episode subfolder of the type folder, e.g. type "season" and id
		/// "5" give &lt;channel&gt;/season/episode/5_thumb.jpg, the folder
		/// CreateFoldersForDownloadEpisode makes.
		/// </summary>
		public static string GetEpisodeThumbPath(string channelId, string type, string id, bool relative = false)
		{
			return path(relative, channelId, type, "episode", id + "_thumb.jpg");
		}

		public static string GetEpisodeVideoFilePath(string channelId, string type, string id, bool relative = false)
		{
			return path(relative, channelId, type, "episode", id + ".mp4");
		}

		public static string GetMovieVideoFilePath(string channelId, string id, bool relative)
		{
			return path(relative, channelId, Constants.movie, id + ".mp4");
		}

		public static string GetAudioFilePath(string channelId, string id, bool relative)
		{
			return path(relative, channelId, "audio", id + ".mp3");
		}

		/// <summary>
		/// Episode "12" with label "A" gives &lt;channel&gt;/pdf/12_A.pdf, so each label of one
		/// episode gets its own file.
		/// </summary>
		public static string GetPdfFilePath(string channelId, string episodeId, string label, bool relative)
		{
			return path(relative, channelId, "pdf", episodeId + "_" + label + ".pdf");
		}

		public static string GetChannelPdfPath(string channelId, bool relative)
		{
			return path(relative, channelId, "pdfpage");
		}

		public static string GetPdfPageFilePathNew(string channelId, string name, bool relative)
		{
			return path(relative, channelId, "pdfpage", name);
		}

		public static string GetChannelArticlePath(string channelId, bool relative)
		{
			return path(relative, channelId, "article");
		}

		public static string GetArticlePageFilePathNew(string channelId, string name, bool relative)
		{
			return path(relative, channelId, "article", name);
		}

		public static bool IsChannelFileExist(string channelId)
		{
			return new FileStore.ChannelFileStore(channelId).exists();
		}

		/// <summary>
		/// The tag names a folder directly under the personal folder, not under a channel; the
		/// result holds the full paths of the files directly inside it, without subfolders, or is
		/// empty when the folder does not exist.
		/// </summary>
		public static string[] ListOfflinePlayFiles(string tag)
		{
			var folder = path(false, tag);
			return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
		}

		public static void CreateFoldersForDownloadMovie(string channelId)
		{
			createFolders(channelId, Constants.movie);
		}

		public static void CreateFoldersForDownloadMiniMedia(string channelId)
		{
			// Makes Constants.series/episode, which matches the episode getters only when their
			// type is Constants.series, plus the channel's audio and pdf folders.
			createFolders(channelId, Path.Combine(Constants.series, "episode"), "audio", "pdf");
		}

		public static void CreateFoldersForDownloadEpisode(string channelId)
		{
			createFolders(channelId, Path.Combine("season", "episode"));
		}

		public static void createFolderForPdfPage(string channelId)
		{
			createFolders(channelId, "pdfpage");
		}

		public static void createFolderForArticle(string channelId)
		{
			createFolders(channelId, "article");
		}
	}
}
