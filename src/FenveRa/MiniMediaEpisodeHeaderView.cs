using System;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// The tablet episode screen's header: the episode's title, date, length and picture, in the root view it is given.
    /// </summary>
    public class MiniMediaEpisodeHeaderView
    {
        static readonly int titleId = View.GenerateViewId(), dateId = View.GenerateViewId(), lengthId = View.GenerateViewId(), imageId = View.GenerateViewId();
        readonly View rootView;

        public MiniMediaEpisodeHeaderView(View view)
        {
            rootView = view;
        }

        public void RefreshUI(NavigationActivity activity, MiniMediaEpisode episode)
        {
            Picasso.With(activity).Load(episode.thumbPath).Into(Bind(rootView, imageId, () => new ImageView(activity)));
            Bind(rootView, titleId, () => new TextView(activity)).Text = episode.name;
            Bind(rootView, dateId, () => new TextView(activity)).Text = episode.airDate.ToShortDateString();
            Bind(rootView, lengthId, () => new TextView(activity)).Text = string.IsNullOrEmpty(episode.duration) ? "" : episode.duration + " minutes";
        }

        /// <summary>
        /// The root's view with this id; made and added to the root the first time, so later calls rebind it.
        /// </summary>
        internal static T Bind<T>(View root, int id, Func<T> make) where T : View
        {
            var view = root.FindViewById<T>(id);
            if (view == null)
            {
                view = make();
                view.Id = id;
                ((ViewGroup)root).AddView(view);
            }
            return view;
        }
    }
}
