/*
 * One content block of an article: its text, an image or gallery image paths, a target link and
 * its position given by order. contentId and the gallery ids may be null.
 */
using System;
using System.Collections.Generic;
namespace Utilities
{
    public class ArticlesContents
    {
        public int id { get; set; }

        public string shortText { get; set; }

        public string longText { get; set; }

        public string imagePath { get; set; }

        public int articleId { get; set; }

        public int contentTypeId { get; set; }

        public List<Nullable<int>> galleryIds { get; set; }

        public Nullable<int> contentId { get; set; }

        public int order { get; set; }

        public int textId { get; set; }

        public List<string> galleryImagePaths { get; set; }

        public string targetUrl { get; set; }
    }
}
