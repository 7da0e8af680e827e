/*
 * Builds a page from a server-described tree of containers and adds it under page once the base
 * view is built. Each container becomes a LinearLayout holding first its components, then its
 * inner containers, each built the same way, so nesting in the data becomes nesting of layouts.
 * Components become text, buttons, images, bullets or lines. Each gets its weight, its margins
 * and, when FlexComponentAction yields one, a click action.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// A page laid out by the server: each container is a row or column of its components, then its inner containers.
    /// </summary>
    public class FlexLayoutFragment : MediaPageFragment
    {
        Container container;

        public static FlexLayoutFragment newInstance(Container container)
        {
            return new FlexLayoutFragment { container = container };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Adds the tree under page after base.OnCreateView has run.
            AddContainer(this.container, page);
            return view;
        }

        void AddContainer(Container ctn, ViewGroup parent)
        {
            var layout = Add(new LinearLayout(Context), parent);
            // Only horizontal containers change the orientation; any other value keeps the
            // LinearLayout default.
            if (ctn.getContainerOrientation() == ContainerOrientation.Horizontal)
                layout.Orientation = Orientation.Horizontal;
            if (!string.IsNullOrEmpty(ctn.bgColour))
                layout.SetBackgroundColor(UtilAndroid.ParseColor(ctn.bgColour));
            // Components always come before inner containers within a layout, and a container with
            // neither still adds its own layout.
            foreach (var cmp in ctn.components.OrEmpty())
                AddComponent(cmp, layout);
            foreach (var inner in ctn.containers.OrEmpty())
                AddContainer(inner, layout);
        }

        void AddComponent(Component cmp, LinearLayout parent)
        {
            View view;
            switch (cmp.getComponentType())
            {
                case ComponentType.Text:
                // Text and hyperlinks build the same styled text view; any difference between them
                // comes from the click action added below.
                case ComponentType.Hyperlink:
                    view = Styled(new TextView(Context), cmp);
                    break;
                case ComponentType.Button:
                    view = Styled(new Button(Context), cmp);
                    break;
                case ComponentType.Image:
                    view = Image(cmp.imageUrl);
                    break;
                case ComponentType.Bullet:
                    // A bullet is its image followed by its styled text in one horizontal row.
                    var row = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
                    row.AddView(Image(cmp.bulletUrl));
                    row.AddView(Styled(new TextView(Context), cmp));
                    view = row;
                    break;
                case ComponentType.Line:
                    view = new View(Context);
                    view.SetBackgroundColor(UtilAndroid.ParseColor(cmp.background));
                    break;
                // Unknown component types add nothing.
                default:
                    return;
            }
            var action = new FlexComponentAction((NavigationActivity)Activity, cmp).getActionFromComponent();
            if (action != null)
                view.Click += (s, e) => action();
            // Views wrap their content, and the weight shares the parent's spare room among
            // siblings.
            var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, cmp.weight);
            lp.setMarginsFromArray(cmp.margins);
            parent.AddView(view, lp);
        }

        TextView Styled(TextView view, Component cmp)
        {
            view.Text = cmp.text;
            if (!string.IsNullOrEmpty(cmp.textColor))
                view.SetTextColor(UtilAndroid.ParseColor(cmp.textColor));
            // A zero or negative size keeps the view's default text size; a positive value is in
            // scaled pixels.
            if (cmp.fontSize > 0)
                view.SetTextSize(ComplexUnitType.Sp, cmp.fontSize);
            return view;
        }

        ImageView Image(string url)
        {
            var image = new ImageView(Context);
            // Picasso fills in the image after it loads, so the view is returned empty at first.
            Picasso.With(Context).Load(url).Into(image);
            return image;
        }
    }
}
