using System;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// What a flex page's component does when tapped: "dialog" shows its action data in the app's dialog,
    /// "miniMediaVideo" plays the episode as the series list's video listener does, with its checks.
    /// </summary>
    public class FlexComponentAction : ComponentAction
    {
        readonly NavigationActivity navActivity;

        public FlexComponentAction(NavigationActivity navActivity, Component cmp) : base(cmp)
        {
            this.navActivity = navActivity;
        }

        protected override Action getDialogAction(Component cmp)
        {
            return () => UtilAndroid.showDefaultDialog(navActivity, cmp.text, cmp.actionData?.episodeName);
        }

        protected override Action getMiniMediaAction(Component cmp)
        {
            var data = cmp.actionData;
            var episode = new MiniMediaEpisode { id = data.episodeId, name = data.episodeName, thumbPath = new FilePath(), series = new Series { voucherOnly = data.voucherOnly ? 1 : 0 } };
            return () => new MiniMediaVideoClickListener(navActivity, episode).OnClick(null);
        }
    }
}
