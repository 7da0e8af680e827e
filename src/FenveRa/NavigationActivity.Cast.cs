using Android.Views;

namespace FenveRa
{
    /// <summary>
    /// The cast button of the main screen: a tap casts to the device's cast route or stops casting.
    /// </summary>
    public partial class NavigationActivity
    {
        void initCast(ViewGroup menuBar)
        {
            var castButton = new ColorableMediaRouteButton(this, null) { ContentDescription = "Cast" };
            menuBar.AddView(castButton);
            CastContext.getInstance().init(castButton);
        }

        protected override void OnDestroy()
        {
            CastContext.getInstance().finish();
            base.OnDestroy();
        }
    }
}
