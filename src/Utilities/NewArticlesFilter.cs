/*
 * Article filter whose tag, categories, locations and article types are each held as a single
 * string.
 */
namespace Utilities
{
    public class NewArticlesFilter
    {
        public string tag { get; set; }

        public string categories { get; set; }

        public string locations { get; set; }

        public string article_types { get; set; }
    }
}
