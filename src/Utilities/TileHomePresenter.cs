/*
 * Presenter that shows a theme's background image, background colour and tiles on the tile home
 * view.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class TileHomePresenter : BasePresenter
    {
        private IView view;

        private ThemeModel theme;

        public TileHomePresenter(IView view, ThemeModel theme)
        {
            this.view = view;
            this.theme = theme;
        }

        /// <summary>
        /// The image and the colour are each applied only if the string is non-empty, so both may
        /// be set, the image first.
        /// </summary>
        public void showBackground()
        {
            if (!string.IsNullOrEmpty(theme.image))
            {
                view.setBackgroundImage(theme.image);
            }

            if (!string.IsNullOrEmpty(theme.colour))
            {
                view.setBackgroundColor(theme.colour);
            }
        }

        public void showTiles()
        {
            view.showTiles(theme.themeTiles);
        }

        public interface IView : IBaseView, IProgressView
        {
            void setBackgroundColor(string hexColor);

            void setBackgroundImage(string imageUrl);

            void showTiles(List<ThemeTile> tiles);

            void showNotificationButton(string message);

            void hideNotificationButton();
        }
    }
}
