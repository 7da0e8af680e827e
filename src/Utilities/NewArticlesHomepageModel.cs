/*
 * Title, title type and filter type shared by home page sections; the subclasses add the contents
 * list.
 */
namespace Utilities
{
    public class NewArticlesHomepageModel
    {
        public string title { get; set; }

        public int titleTypeId { get; set; }

        public int filterTypeId { get; set; }
    }

}
