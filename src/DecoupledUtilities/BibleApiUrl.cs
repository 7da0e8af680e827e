/*
 * Builds Bible API request URLs by joining a base URL, a bible ID, a resource path and query
 * options. No escaping is done.
 */
namespace DecoupledUtilities
{
    public static class BibleApiUrl
    {
        /// <summary>
        /// Static and assignable, so changing it at runtime affects every URL built afterwards.
        /// </summary>
        public static string BASE_URL = "https://api.scripture.api.bible/v1";
        public const string SUFFIX_TEXT_CONTENT_TYPE = "content-type=text";

        public static string GetChapterUrl(string bibleId, string chapterId)
        {
            // For bibleId "X" and chapterId "JHN.3", the result is BASE_URL +
            // "/bibles/X/chapters/JHN.3?content-type=text".
            return GetBaseUrlWithBible(bibleId) + "/chapters/" + chapterId + "?" + SUFFIX_TEXT_CONTENT_TYPE;
        }

        public static string GetVersesUrl(string bibleId, string verseId)
        {
            return GetBaseUrlWithBible(bibleId) + "/verses/" + verseId + "?" + SUFFIX_TEXT_CONTENT_TYPE;
        }

        public static string GetSearchUrl(string bibleId, string passage)
        {
            // The passage is appended verbatim after query=, and the content-type option is not
            // added here.
            return GetBaseUrlWithBible(bibleId) + "/search?query=" + passage;
        }

        private static string GetBaseUrlWithBible(string bibleId)
        {
            return BASE_URL + "/bibles/" + bibleId;
        }
    }
}
