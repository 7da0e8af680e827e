/*
 * A fragment, not a list adapter, that builds one page view: a title line above an ImageView. The
 * title and image address come from the constructor, and Picasso fills the image after the layout
 * is returned.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Square.Picasso;

namespace FenveRa
{
    /// <summary>
    /// One page of a PageIndicatorAdapter: its image, under its title when it has one.
    /// </summary>
    public class PageAdapter : BaseFragment
    {
        readonly string image, title;

        public PageAdapter(string image, string id, string type, string title)
        {
            this.image = image;
            this.title = title;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            // A null title still adds an empty line, so the image always sits second.
            layout.AddView(new TextView(Context) { Text = title ?? "" });
            var imageView = new ImageView(Context);
            // Picasso loads the image off the main thread and sets it on the view when it arrives.
            Picasso.With(Context).Load(image).Into(imageView);
            layout.AddView(imageView);
            return layout;
        }
    }
}
