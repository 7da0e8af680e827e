/*
 * Two presenters drive the page. TileHomePresenter, built with the current theme, sets the
 * background and the tiles. HomeNotificationButtonPresenter, given the navigation functions, the
 * push token and the channel id, decides whether the notifications button shows. Views are created
 * hidden in OnCreateView and revealed by the callbacks, so both presenters start in
 * OnActivityCreated, after the views exist. Each tile and the notifications button open their
 * destination through a TileClickListener keyed by a ButtonType.
 */
using System.Linq;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Square.Picasso;

namespace FenveRa
{
    /// <summary>
    /// The theme's tiled home: its background and one tile per button, with the recent notifications button above.
    /// </summary>
    public class TileHomeFragment : BaseFragment, TileHomePresenter.IView, HomeNotificationButtonPresenter.IView
    {
        TileHomePresenter presenter;
        HomeNotificationButtonPresenter notificationPresenter;
        LinearLayout layout, tiles;
        ImageView background;
        Button notificationButton;
        ProgressBar progressBar;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Presenters exist from OnCreate but are first used in OnActivityCreated, when their
            // view callbacks have widgets to write to.
            presenter = new TileHomePresenter(this, User.getCurrentTheme());
            notificationPresenter = new HomeNotificationButtonPresenter(this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            layout = new LinearLayout(Context);
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            layout.AddView(background = new ImageView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(notificationButton = new Button(Context) { Visibility = ViewStates.Gone });
            // Wired once here; showNotificationButton later changes only the text and visibility.
            notificationButton.SetOnClickListener(new TileClickListener((NavigationActivity)Activity, ButtonType.Notifications));
            layout.AddView(tiles = new LinearLayout(Context));
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter.showBackground();
            presenter.showTiles();
            notificationPresenter.init(NavDelegate.getInstance().functions, FirebaseRegistrationHelper.getRegistrationToken(Activity), User.GetCurrentChannelId());
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.TileTwoByThree;
        }

        public void setBackgroundColor(string hexColor)
        {
            // hexColor must be a form Color.ParseColor accepts, such as "#RRGGBB"; any other
            // string makes it throw.
            layout.SetBackgroundColor(Color.ParseColor(hexColor));
        }

        public void setBackgroundImage(string imageUrl)
        {
            background.Visibility = ViewStates.Visible;
            // The view is made visible first; Picasso then loads the image into it asynchronously.
            Picasso.With(Context).Load(imageUrl).Into(background);
        }

        public void showTiles(List<ThemeTile> themeTiles)
        {
            // Tiles are added in ascending order value, whatever their position in the list. The
            // tiles layout is never cleared, so each call appends to it.
            foreach (var tile in themeTiles.OrderBy(t => t.order))
            {
                var button = new Button(Context) { Text = tile.name };
                button.SetOnClickListener(new TileClickListener((NavigationActivity)Activity, tile.buttonType));
                tiles.AddView(button);
            }
        }

        public void showNotificationButton(string message)
        {
            notificationButton.Text = message;
            notificationButton.Visibility = ViewStates.Visible;
        }

        public void hideNotificationButton()
        {
            notificationButton.Visibility = ViewStates.Gone;
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
