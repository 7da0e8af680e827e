/*
 * Full article detail. It holds the summary data under a mix of camelCase and snake_case names,
 * with subCategories and sub_categories as separate members, plus articleContent, the list of
 * ArticlesContents blocks. articleContent is a public field rather than a property.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class NewArticlesModelDetail
    {
        public int id { get; set; }

        public string title { get; set; }

        public int articleTypeId { get; set; }

        public string articleType { get; set; }

        public string tags { get; set; }

        public string focusKeywords { get; set; }

        public string categories { get; set; }

        public string subCategories { get; set; }

        public string author { get; set; }

        public string publishDate { get; set; }

        public string google_description { get; set; }

        public string short_description { get; set; }

        public string location { get; set; }

        public int channel_partner_id { get; set; }

        public string sub_categories { get; set; }

        public List<ArticlesContents> articleContent;
    }
}
