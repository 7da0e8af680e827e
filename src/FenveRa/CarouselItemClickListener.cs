/*
 * Click handler for a carousel item that opens a detail screen for the stored id, title and
 * channel. The stored type string picks which navigator method runs, and every call passes the
 * carousel analytics category.
 */
using System;
using Android.Views;
using Utilities;

namespace FenveRa
{
  public class CarouselItemClickListener : Java.Lang.Object, View.IOnClickListener
  {
    ContentDetailNavigator navigator;
    Channel channel;
    string id;
    string title;
    string type;
  
    public CarouselItemClickListener(ContentDetailNavigator navigator, string type, Channel channel, string id, string title)
    {
      this.navigator = navigator;
      this.type = type;
      this.channel = channel;
      this.id = id;
      this.title = title;
    }
  
    public void OnClick(View v)
    {
      // The type must match one of these strings exactly; any other value, or null, falls through
      // and the click does nothing.
      switch (type)
      {
        case "Movie":
          navigator.goToMovie(id, title, channel, GaConst.Category.Carousel);
          break;
        case "Season":
          navigator.goToSeason(id, title, channel, GaConst.Category.Carousel);
          break;
        case "Video/Audio Series":
          navigator.goToSeries(id, title, channel, GaConst.Category.Carousel);
          break;
        case "Episode":
          navigator.goToEpisodeCarousel(id, title, channel, GaConst.Category.Carousel);
          break;
      }
    }
  
  }
}
