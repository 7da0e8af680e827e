/*
 * Shows an article's details on a view. It picks a logo image from the article's first content
 * entry, then passes the location, categories, subcategories and publish date as keywords, and
 * finally sets the title.
 */
using System.Collections.Generic;
using System.Reactive.Linq;

namespace Utilities
{
    public class NewArticleDetailPresenter
    {
        private IView view;

        public NewArticleDetailPresenter(IView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Only articleContent[0] is read, so an article with an empty content list throws before
        /// anything is shown. A first entry whose type is neither 97002 nor 97003 gets no logo, but
        /// its keywords and title are still shown.
        /// </summary>
        public void showArticleDetails(NewArticlesModelDetail article)
        {
            //adds logo
            if (article.articleContent[0].contentTypeId == 97002)
            {
                var img = ArticlesApi.getArticlesModelImage(article.articleContent[0].contentId.ToString());
                view.showOrgLogo(img.path);
            }else if (article.articleContent[0].contentTypeId == 97003)
            {
                var episode = ArticlesApi.getArticleEpisode(article.articleContent[0].contentId.Value);
                view.showOrgLogo(episode.posters.normal);
            }
            //adds keywords
            view.showKeywords(article.location, article.categories, article.subCategories, article.publishDate);

            //adds title
            view.showTitle(article.title);
        }

        /// <summary>
        /// Of these members, showArticleDetails calls only showOrgLogo, showKeywords and showTitle.
        /// </summary>
        public interface IView {
            void showOrgLogo(string imageUrl);
            void showTitle(string title);
            /**
             * shows location, category, sub category
             * */
            void showKeywords(string location, string categories, string subcategories,string date);
            /**
             * Show rich text description
             * */
            void showDescription(string descriptionString);
            void hideDescription();
            void showGallery(List<string> imgUrls);
            void hideGallery();
            void showMarketImage(string marketImageUrl);
            void hideMarketImage();
        }
    }
}
