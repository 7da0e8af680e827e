/*
 * Response shapes: two carry a latest flag and a message, and one carries a timestamp with a list
 * of updated article summaries.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class ReturnedLastestData
    {
        public bool latest;

        public string message;
    }

    public class ReturnedLatestArticle
    {
        public bool latest;

        public string message;
    }

    public class ReturnedAllArticles
    {
        public int timestamp;

        public List<NewArticlesModel> updatedArticles;
    }
}
