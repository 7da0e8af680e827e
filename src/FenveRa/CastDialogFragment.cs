/*
 * A cast status dialog built in code. It names the selected route, shows the casting title, and
 * adds a DRM notice when the media has a merchant. An event bus subscription keeps the title
 * current from view creation to view destruction. Stop casting unselects the route, clears the
 * saved reconnection data and closes the dialog.
 */
using System;
using System.Reactive;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.MediaRouter.Media;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// What is casting and where; a rejoined session shows its saved media. Stop casting ends the session.
    /// </summary>
    public class CastDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        CastMediaModel model;
        IDisposable events;

        public static CastDialogFragment newInstance(CastMediaModel model)
        {
            return new CastDialogFragment { model = model };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var router = MediaRouter.GetInstance(Context);
            var layout = new LinearLayout(Context);
            layout.AddView(new TextView(Context) { Text = "Casting to " + router.SelectedRoute.Name });
            var tvTitle = new TextView(Context) { Text = model?.title };
            layout.AddView(tvTitle);
            if (!string.IsNullOrEmpty(model?.merchant))
            {
                layout.AddView(new TextView(Context) { Text = Constants.CHROMECAST_DRM_MESSAGE });
            }
            var stop = new Button(Context) { Text = "Stop casting" };
            stop.Click += (s, e) =>
            {
                // The reconnection data is cleared along with the route, so a stopped session is
                // not rejoined later.
                router.Unselect(MediaRouter.UnselectReasonStopped);
                new CastReconnectionManager(Context).clearData();
                Dismiss();
            };
            layout.AddView(stop);
            // Updates are posted to the UI thread; once the fragment has no activity, they are
            // dropped.
            events = CastDialogEventBus.subscribe(Observer.Create<CastMediaModel>(m => Activity?.RunOnUiThread(() => tvTitle.Text = m?.title)));
            return layout;
        }

        public override void OnDestroyView()
        {
            // Disposing here ends the title updates before the view they write to goes away.
            events?.Dispose();
            base.OnDestroyView();
        }
    }
}
