/*
 * Shows a season: header images and texts, trailer and watchlist buttons, and a list of episode
 * rows. After the activity exists, the fragment creates a SeasonPresenter with the season id and
 * the current channel, profile and user ids. It asks the presenter to populate the page, passing
 * whether the device is a tablet and the singleSeries flag, and the presenter then drives the
 * IView methods. Each episode row opens that episode's page when it has a translation id, and
 * always carries a Play button whose listener returns to the presenter with the row's item.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    public class SeasonFragment : MediaPageFragment, SeasonPresenter.IView
    {
        /// <summary>
        /// Season id and series flag given to newInstance; both are read only when the presenter is
        /// created.
        /// </summary>
        string id;
        bool singleSeries;
        SeasonPresenter presenter;
        ImageView ivBanner, ivPoster, ivClassification;
        TextView tvTitle, tvSeasonInfo, tvGenre, tvSynopsis, tvCopyright, tvAudioType, tvEntitlement, tvClassification;
        Button btnTrailer, btnWatchlist;
        /// <summary>
        /// Holds one row per episode; showEpisodes empties and refills it.
        /// </summary>
        LinearLayout episodesLayout;

        public static SeasonFragment newInstance(string id, bool singleSeries)
        {
            return new SeasonFragment { id = id, singleSeries = singleSeries };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            ivBanner = AddImage();
            ivPoster = AddImage();
            tvTitle = AddText();
            tvSeasonInfo = AddText();
            tvGenre = AddText();
            ivClassification = AddImage();
            tvClassification = AddText();
            tvEntitlement = AddText();
            btnTrailer = AddButton("Trailer");
            btnWatchlist = AddButton("Add to Watchlist");
            tvSynopsis = AddText();
            tvAudioType = AddText();
            tvCopyright = AddText();
            episodesLayout = Add(new LinearLayout(Context));
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Created after OnCreateView so that the callbacks made during populateSeasonPage find
            // their widgets already in place.
            presenter = new SeasonPresenter(this, AnalyticsAndroid.getInstance(), id, User.GetCurrentChannelId(), User.getCurrentProfileId(), User.getUserId());
            presenter.populateSeasonPage(UtilAndroid.isTablet(), singleSeries, false);
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.SeasonInfo;
        }

        public void showDetail(string title, string synopsis, string copyright, string audioType)
        {
            tvTitle.Text = title;
            tvSynopsis.Text = synopsis;
            tvCopyright.Text = copyright;
            tvAudioType.Text = audioType;
        }

        public void showPoster(FilePath thumbPath) => ShowImage(ivPoster, thumbPath);

        public void showBanner(FilePath bannerPath) => ShowImage(ivBanner, bannerPath);

        public void hideBanner() => Hide(ivBanner);

        public void ShowAddToWatchList() => btnWatchlist.Visibility = ViewStates.Visible;

        public void HideAddToWatchList() => Hide(btnWatchlist);

        public void showSeasonInfo(string seasonInfo) => tvSeasonInfo.Text = seasonInfo;

        public void showGenre(string genre) => tvGenre.Text = genre;

        public void hideGenre() => Hide(tvGenre);

        /// <summary>
        /// The classification arrives as an API URL and is turned into a FilePath with
        /// FilePath.FromApiUrl before it is loaded into the image.
        /// </summary>
        public void showClassificationImage(string classificationUrl) => ShowImage(ivClassification, FilePath.FromApiUrl(classificationUrl));

        public void showClassificationText(string classificationText) => tvClassification.Text = classificationText;

        public void hideClassificationText() => Hide(tvClassification);

        public void hideInsights()
        {
        }

        public void showEntitlementType(string entitlementType) => tvEntitlement.Text = entitlementType;

        public void showEpisodes(Season season, List<SeasonTableItems> seasonTableItems, bool showOnlyOwnedEpisodes)
        {
            // Clearing first means a repeated call replaces the rows instead of appending a second
            // copy of the list.
            episodesLayout.RemoveAllViews();
            foreach (var item in seasonTableItems)
            {
                // Each row is a horizontal LinearLayout inside episodesLayout, holding in order
                // the thumbnail, the numbered title, the duration and the Play button.
                var row = Add(new LinearLayout(Context) { Orientation = Orientation.Horizontal }, episodesLayout);
                AddImage(item.episodeThumbPath, row);
                var title = AddText(row);
                title.Text = item.episodeTitleWithNumber;
                AddText(row).Text = item.duration;
                // A row without an episode translation id is still shown and still has Play; only
                // tapping the row itself does nothing.
                if (item.episode_translation_id != null)
                {
                    row.SetOnClickListener(new SeasonListButtonListener(navigationActivity, item.episode_translation_id));
                }
                // The listener receives the presenter and the whole SeasonTableItems entry, not
                // just an id, so the presenter decides what to play.
                AddButton("Play", row).SetOnClickListener(new SeasonPlayButtonListener(presenter, item));
            }
        }

        public void playVideo(VideoAsset playData, string name, FilePath thumbPath) => AVPlayerUtil.playVideo(Activity, playData, name);

        public void registerListeners(Season translation, List<Trailer> trailers)
        {
            // The OS version is read at each tap here, whereas the episode page reads it once at
            // registration.
            btnTrailer.Click += (s, e) => presenter.playMainTrailer(translation, trailers, UtilAndroid.getOsVersion(), true);
            btnWatchlist.Click += (s, e) => presenter.addToWatchlist(User.isLoggedIn, translation.name);
        }
    }
}
