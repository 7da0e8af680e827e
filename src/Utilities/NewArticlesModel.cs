/*
 * Summary of one article in snake_case members: title, type, image path, author, publish date,
 * descriptions, location, owning channel partner, and its tags, categories and keywords, each held
 * as a single string. firstContentType and firstContentId are plain ints, so a value that is never
 * set reads as 0.
 */
namespace Utilities
{
    public class NewArticlesModel
    {
        public int id { get; set; }

        public string title { get; set; }

        public int article_type_id { get; set; }

        public string type { get; set; }

        public string image_path { get; set; }

        public string author { get; set; }

        public string publish_date { get; set; }

        public string google_description { get; set; }

        public string short_description { get; set; }

        public string location { get; set; }

        public int channel_partner_id { get; set; }

        public string categories { get; set; }

        public string sub_categories { get; set; }

        public string tags { get; set; }

        public string focus_keywords { get; set; }

        public int firstContentType { get; set; }

        public int firstContentId { get; set; }
    }
}
