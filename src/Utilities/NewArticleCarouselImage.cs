/*
 * Carousel entry for an article: its title, author, publish date, image path and an image id that
 * may be null.
 */
using System;
namespace Utilities
{
    public class NewArticleCarouselImage
    {

        public int id { get; set; }

        public string title { get; set; }

        public string author { get; set; }

        public string publish_date { get; set; }

        public string image_path { get; set; }

        public Nullable<int> image_id { get; set; }

        public int article_content_article_id { get; set; }
    }

}
