/*
 * Loads button icons and images through Picasso, either straight into an ImageView or wrapped by
 * ObservableUtil.Create. Alternate-icon requests fall back to the bundled icon for the button's
 * type when the button has no alternate URL. Otherwise they go through FetchImageObservable and
 * then FetchNetworkImage. That method picks an Api or file FilePath based on whether the string is
 * an http link. It then loads it through AndroidEx.Load and calls Picasso's synchronous Get.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using AndroidX.AppCompat.Content.Res;
using DecoupledUtilities;
using Square.Picasso;
using System.Reactive.Linq;

namespace FenveRa
{
    public static class UtilPicasso
    {
        public static IObservable<Android.Graphics.Drawables.Drawable> FetchAlternateIconObservable(Context context, Utilities.NavButton button)
        {
            if (string.IsNullOrEmpty(button.alternateIconUrl))
            {
                return ObservableUtil.Create(() => AppCompatResources.GetDrawable(context, button.type.GetIconResourceId()));
            }

            // The fetched bitmap is wrapped so both branches emit the same Drawable type.
            return FetchImageObservable(context, button.alternateIconUrl).Select(bitmap => new Android.Graphics.Drawables.BitmapDrawable(bitmap));
        }

        public static void SetImageByButtonType(Context context, Utilities.NavButton button, Android.Widget.ImageView imageView)
        {
            // Clears the old image first so a reused view does not keep showing the previous
            // button's icon. Picasso refuses an empty path, so an empty URL is passed as none.
            imageView.SetImageDrawable(null);
            Picasso.With(context)
                .Load(string.IsNullOrEmpty(button.alternateIconUrl) ? null : button.alternateIconUrl)
                .MemoryPolicy(MemoryPolicy.NoCache)
                .Into(imageView);
            // Without an alternate URL, the icon comes from the button type's bundled resource and
            // no network load is started.
            if (string.IsNullOrEmpty(button.alternateIconUrl))
            {
                var id = button.type.GetIconResourceId();
                imageView.SetImageResource(id);
            }
            else
            {
                //Add Fit for horizontal center
                Picasso.With(context)
                    .Load(button.alternateIconUrl)
                    .Fit()
                    .Into(imageView);
            }
        }



        /// <summary>
        /// A placeholderResId of 0 means no placeholder; any other value is used as the placeholder
        /// resource.
        /// </summary>
        public static IObservable<Bitmap> FetchImageObservable(Context context, string imageUrl,  int placeholderResId = 0)
        {
            return ObservableUtil.Create(() => FetchNetworkImage(context, imageUrl, placeholderResId));
        }

        private static Bitmap FetchNetworkImage(Context context, string imageUrl, int placeholderResId = 0)
        {
            // Blank or whitespace-only URLs are turned into null before the path kind is chosen.
            if (string.IsNullOrWhiteSpace(imageUrl))
            {
                imageUrl = null;
            }

            Utilities.FilePath filePath;
            if (imageUrl.IsHttpLink())
            {
                filePath = Utilities.FilePath.FromApiUrl(imageUrl);
            }
            else
            {
                filePath = Utilities.FilePath.FromFile(imageUrl);
            }

            // This resolves to the AndroidEx.Load extension, which passes Api paths as URL strings
            // and other paths as Files.
            var creator = Picasso.With(context).Load(filePath);
            if (placeholderResId == 0)
            {
                creator = creator.NoPlaceholder();
            }
            else
            {
                creator = creator.Placeholder(placeholderResId);
            }

            // Get loads and decodes the image on the calling thread and returns the bitmap rather
            // than setting it into a view.
            return creator.Get();
        }


    }
}
