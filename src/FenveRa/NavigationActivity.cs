using AndroidX.AppCompat.App;

namespace FenveRa
{
    /// <summary>
    /// The main screen: bottom tabs and the overflow menu. Only what ChannelManager needs is here so
    /// far; the main shell's issue adds the rest.
    /// </summary>
    public partial class NavigationActivity : AppCompatActivity
    {
        /// <summary>
        /// Recolours the tabs for the current channel; there are no tabs to recolour yet.
        /// </summary>
        public void changeChannelColours()
        {
        }
    }
}
