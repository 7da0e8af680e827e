/*
 * Plain data holders for content rows: a carousel row with its items, header, link and type
 * fields, and a genre row that keeps movie items and season items in separate lists.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    public class StandardCarouselRow
    {
        public const String TYPE_MOVIE = "Movie";
        public const String TYPE_SERIES = "Video/Audio Series";
        public const String TYPE_SEASON = "Season";
        public const String TYPE_EPISODE = "Episode";

        public List<CarouselItem> items;
        public String header;
        public String carouselType;
        public String type;
        public String link;
        /// <summary>
        /// Nullable, so a row can leave the thumbnail type unset.
        /// </summary>
        public int? episodeThumbTypeId;
    }

    public class StandardGenreRow
    {
        public List<CarouselItem> movieItems;
        public List<CarouselItem> seasonItems;
        public String header;
    }
}
