/*
 * Shows one season episode. The fragment builds its widgets on the base page, then creates a
 * SeasonEpisodePresenter once the activity exists, passing the translation id and the current
 * channel, profile and user ids, and asks it to populate the page. The presenter calls back
 * through the IView methods to fill texts and images, reveal or hide buttons and wire the clicks.
 * Play and watchlist clicks go back to the presenter. The download button instead gets a delete or
 * download listener, depending on whether the episode is already stored. Every callback writes to
 * widget fields set in OnCreateView, so the view must exist before the presenter runs.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    public class SeasonEpisodeFragment : MediaPageFragment, SeasonEpisodePresenter.IView
    {
        /// <summary>
        /// Translation id set by newInstance. It is read by the presenter in OnActivityCreated and
        /// passed to the player in playVideo.
        /// </summary>
        string id;
        SeasonEpisodePresenter presenter;
        ImageView ivPoster, ivSeasonPoster;
        TextView tvName, tvTags, tvSynopsis, tvSeasonName, tvSeasonNumber, tvEntitlement, tvInsights;
        Button btnPlay, btnDownload, btnWatchlist;

        public static SeasonEpisodeFragment newInstance(string translationId)
        {
            return new SeasonEpisodeFragment { id = translationId };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view comes first; the Add helpers below create the widgets that every
            // presenter callback writes to.
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            ivPoster = AddImage();
            tvName = AddText();
            tvTags = AddText();
            tvEntitlement = AddText();
            tvInsights = AddText();
            btnPlay = AddButton("Play");
            btnDownload = AddButton("Download");
            btnWatchlist = AddButton("Add to Watchlist");
            tvSynopsis = AddText();
            ivSeasonPoster = AddImage();
            tvSeasonName = AddText();
            tvSeasonNumber = AddText();
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Built here rather than in OnCreate because populateEpisodePage calls straight back
            // into the widget fields, which exist only after OnCreateView.
            presenter = new SeasonEpisodePresenter(this, AnalyticsAndroid.getInstance(), id, User.GetCurrentChannelId(), User.getCurrentProfileId(), User.getUserId());
            presenter.populateEpisodePage();
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.EpisodeInfo;
        }

        public void showEpisodeDetail(string episodeName, string synopsis, string tags, FilePath episodePosterPath)
        {
            tvName.Text = episodeName;
            // Only the synopsis goes through StringUtil.RemoveHtml; the name and tags are shown
            // exactly as given.
            tvSynopsis.Text = StringUtil.RemoveHtml(synopsis);
            tvTags.Text = tags;
            ShowImage(ivPoster, episodePosterPath);
        }

        public void showSeasonDetail(string seasonName, string seasonNumber, FilePath seasonPosterPath)
        {
            tvSeasonName.Text = seasonName;
            tvSeasonNumber.Text = seasonNumber;
            ShowImage(ivSeasonPoster, seasonPosterPath);
        }

        public void showEntitlementType(string entitlementId) => tvEntitlement.Text = entitlementId;

        public void showInsights(InsightData insights) => ShowInsights(tvInsights, insights);

        public void hideInsights() => Hide(tvInsights);

        public void playVideo(VideoAsset asset, string name, FilePath thumbPath) => AVPlayerUtil.playVideo(Activity, asset, name, id);

        public void startDownload(VideoAsset asset)
        {
        }

        public void setupDownloadButton() => btnDownload.Visibility = ViewStates.Visible;

        public void ShowAddToWatchList() => btnWatchlist.Visibility = ViewStates.Visible;

        public void HideAddToWatchList() => Hide(btnWatchlist);

        public void registerListeners(SeasonEpisode translation)
        {
            // The OS version is read once, when the listeners are registered, and captured by the
            // play handler for every later tap.
            var os = UtilAndroid.getOsVersion();
            btnPlay.Click += (s, e) => presenter.playFeature(User.isLoggedIn, translation, os, true);
            // The download state is checked only here, so the label and listener reflect the state
            // at registration time. For example, a stored episode shows "Delete download" with a
            // SeasonEpisodeDeleteListener, and both stay that way until registerListeners runs
            // again.
            var downloaded = AvAssetRepository.Instance.VideoIsDownloaded(translation.id, User.GetCurrentChannelId(), VideoAssetType.Episode);
            btnDownload.Text = downloaded ? "Delete download" : "Download";
            btnDownload.SetOnClickListener(downloaded ? new SeasonEpisodeDeleteListener(navigationActivity, translation) : new SeasonEpisodeDownloadClickListener(navigationActivity, translation));
            btnWatchlist.Click += (s, e) => presenter.addToWatchlist(User.isLoggedIn, translation.name);
        }
    }
}
