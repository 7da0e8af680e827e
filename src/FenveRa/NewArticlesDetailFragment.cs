/*
 * Shows one article, built from the NewArticlesModelDetail passed to newInstance. OnCreateView
 * adds the views through the base page's helpers. OnActivityCreated lets the presenter fill the
 * logo, title and keywords, then builds the text and gallery from the article's content blocks and
 * hides the market image. Every picture goes through showPicture, which uses a stored file when
 * one exists and otherwise loads from the URL and starts a download to keep a copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// One article: logo, title, keywords, its text blocks and pictures.
    /// </summary>
    public class NewArticlesDetailFragment : MediaPageFragment, NewArticleDetailPresenter.IView
    {
        NewArticlesModelDetail article;
        ImageView ivLogo, ivMarket;
        TextView tvTitle, tvKeywords, tvDescription;
        LinearLayout gallery;

        public static NewArticlesDetailFragment newInstance(NewArticlesModelDetail article)
        {
            // The article lives only in this field, and OnActivityCreated reads it directly, so
            // the page must be made through newInstance with an article.
            return new NewArticlesDetailFragment { article = article };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            ivLogo = AddImage();
            tvTitle = AddText();
            tvKeywords = AddText();
            ivMarket = AddImage();
            tvDescription = AddText();
            gallery = Add(new LinearLayout(Context));
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            new NewArticleDetailPresenter(this).showArticleDetails(article);
            // Takes the short and then the long text of each block, in block order, drops empty
            // ones and joins the rest with line breaks. For example, blocks ("A", "") and (null,
            // "B") give "A\nB". An empty result hides the description.
            var text = string.Join("\n", article.articleContent.SelectMany(c => new[] { c.shortText, c.longText }).Where(t => !string.IsNullOrEmpty(t)));
            if (text == "") hideDescription(); else showDescription(text);
            // The first content block is skipped. For every other block, its main image comes
            // before its gallery images, and a null gallery counts as empty. Blank paths are
            // dropped, so a block with neither image adds nothing.
            var images = article.articleContent.Skip(1).SelectMany(c => (c.galleryImagePaths ?? new List<string>()).Prepend(c.imagePath)).Where(p => !string.IsNullOrEmpty(p)).ToList();
            if (images.Count == 0) hideGallery(); else showGallery(images);
            // Runs last, so the market image stays hidden whatever the presenter did earlier.
            hideMarketImage();
        }

        // A picture saved before shows from its file; otherwise it shows from the server and is saved for next time.
        void showPicture(ImageView image, string url)
        {
            // Channel and context are captured now, so the callback uses the values from the
            // moment the picture was asked for.
            var channelId = User.GetCurrentChannelId();
            var context = Context;
            ArticleRepository.Instance.getArticlePicture(null, url).applySchedulers().Subscribe(picture =>
            {
                // A stored record counts only if its file still exists; otherwise the picture
                // falls through to the network.
                if (picture != null && File.Exists(picture.filePath))
                {
                    Picasso.With(context).Load(new Java.IO.File(picture.filePath)).Into(image);
                    return;
                }
                Picasso.With(context).Load(url).Into(image);
                // The file name is the URL's last path segment, so "a/b/c.jpg" gives "c.jpg". With
                // no '/', LastIndexOf returns -1 and the whole URL is used.
                var path = PathUtil.GetArticlePageFilePathNew(channelId, url.Substring(url.LastIndexOf('/') + 1), false);
                new PictureDownloader(new PictureDownloadCallback(context, path)).download(url, url, channelId);
            });
        }

        public void showOrgLogo(string imageUrl) => showPicture(ivLogo, imageUrl);

        public void showTitle(string title) => tvTitle.Text = title;

        public void showKeywords(string location, string categories, string subcategories, string date)
        {
            // Empty parts are dropped before joining, so ("X", "", null, "Y") gives "X | Y".
            tvKeywords.Text = string.Join(" | ", new[] { location, categories, subcategories, date }.Where(s => !string.IsNullOrEmpty(s)));
        }

        public void showDescription(string descriptionString) => tvDescription.Text = descriptionString;

        public void hideDescription() => Hide(tvDescription);

        public void showGallery(List<string> imgUrls)
        {
            foreach (var url in imgUrls)
            {
                // Each URL gets its own ImageView, added to the gallery row in list order.
                showPicture(Add(new ImageView(Context), gallery), url);
            }
        }

        public void hideGallery() => Hide(gallery);

        public void showMarketImage(string marketImageUrl) => showPicture(ivMarket, marketImageUrl);

        public void hideMarketImage() => Hide(ivMarket);
    }
}
