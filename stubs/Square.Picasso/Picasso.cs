// Stand-in for Square's Picasso image loader: loads nothing, and records on the ImageView the source it was given.
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Square.Picasso
{
    public enum MemoryPolicy { NoCache = 1, NoStore = 2 }

    public interface ITransformation
    {
        Bitmap Transform(Bitmap source);
        string Key { get; }
    }

    public class Picasso : Java.Lang.Object
    {
        public static Picasso With(Context context) => new();
        public RequestCreator Load(string path) => new(string.IsNullOrWhiteSpace(path) ? null : path);
        public RequestCreator Load(Java.IO.File file) => new(file?.AbsolutePath);
    }

    public class RequestCreator(string source) : Java.Lang.Object
    {
        int placeholder;

        public RequestCreator Fit() => this;
        public RequestCreator CenterCrop() => this;
        public RequestCreator Transform(ITransformation transformation) => this;
        public RequestCreator MemoryPolicy(MemoryPolicy policy, params MemoryPolicy[] additional) => this;
        public RequestCreator NoPlaceholder() { placeholder = 0; return this; }
        public RequestCreator Placeholder(int placeholderResId) { placeholder = placeholderResId; return this; }
        public Bitmap Get() => source == null ? null : new Bitmap { Source = source };

        public void Into(ImageView target)
        {
            if (source == null && placeholder != 0) target.SetImageResource(placeholder);
            else
            {
                target.SetImageDrawable(null);
                target.Source = source;
            }
        }
    }
}
