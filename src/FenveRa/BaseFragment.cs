using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// Base of the app's pages: the dialogs and internet check their presenters ask for, and a
    /// screen view on each resume for pages that name their screen.
    /// </summary>
    public class BaseFragment : Fragment
    {
        public override void OnResume()
        {
            base.OnResume();
            if (getScreenName() != GaConst.ScreenName.None)
            {
                AnalyticsAndroid.getInstance().sendScreenView(getScreenName());
            }
        }

        public virtual GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.None;
        }

        public bool hasInternet()
        {
            return UtilAndroid.hasInternet(Activity, true);
        }

        public virtual void showDefaultDialog(string title, string message)
        {
            UtilAndroid.showDefaultDialog(Activity, title, message);
        }
    }
}
