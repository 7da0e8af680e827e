/*
 * Pairs a timestamp with carousels typed as object, which leaves their shape to the code that
 * reads them.
 */
namespace Utilities
{
    public class NewArticlesLatsetHomePageArticles
    {
        public int timestamp;
        public object carousels;
    }

}
