/*
 * Shapes for deserialized Bible API payloads. Member names are lower-case so they match the JSON
 * keys directly.
 */
using System.Collections.Generic;

namespace DecoupledUtilities
{
    public class BiblePassages
    {
        /// <summary>
        /// Filled from the passages array inside a search result's data.
        /// </summary>
        public List<BibleRootModel> passages;
    }

    public class BibleRootModel
    {
        public string id { get; set; }
        public string bibleId { get; set; }
        public string bookId { get; set; }
        public string reference { get; set; }
        public string content { get; set; }
        public string copyright { get; set; }
    }

    /// <summary>
    /// Adds the chapter number, which is kept as a string like the other identifiers.
    /// </summary>
    public class BibleChapterModel : BibleRootModel
    {
        public string number;
    }

    public class BibleVerseModel : BibleRootModel
    {
        public string orgId;
        public string chapterId;
    }

    /// <summary>
    /// A verse-shaped item that can span several chapters, listed in chapterIds.
    /// </summary>
    public class BibleSearchPassageItem : BibleVerseModel
    {
        public List<string> chapterIds;
    }

    /// <summary>
    /// Paging fields describe the window: offset and limit give the requested slice, and total
    /// gives the overall match count.
    /// </summary>
    public class BibleSearchResult
    {
        public string query;
        public int limit;
        public int offset;
        public int total;
        public List<BibleSearchPassageItem> passages;
    }
}
