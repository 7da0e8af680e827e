/*
 * Home page section that takes its title and filter types from the base class and holds articles
 * as its contents.
 */
using System.Collections.Generic;
namespace Utilities
{
    public class NewArticlesHomePageArticles : NewArticlesHomepageModel
    {
        public List<NewArticlesModel> contents;
    }
}
