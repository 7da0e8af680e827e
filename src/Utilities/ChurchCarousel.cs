/*
 * Holds one season's carousel entry: ids, title, synopsis, season number, air date and its banner
 * and poster image sets.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class ChurchCarousel
    {
        public string seasonId;
        public string title;
        public string synopsis;
        public Banners banners;
        public string seasonNumber;
        public string airDate;
        public CarouselPosters posters;
        public string mini_media_series_translation_id;
    }
}
