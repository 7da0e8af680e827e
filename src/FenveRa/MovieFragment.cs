/*
 * Movie detail page. OnCreateView appends a banner, a poster, text lines, action buttons and an
 * extras column to the base page. OnActivityCreated builds the presenter with the movie id and the
 * current profile, user and channel, then asks it to fill the page, telling it whether the device
 * is a tablet. The presenter answers through the IView methods, which set texts and images or hide
 * parts of the page. registerListeners connects Play, Trailer, Download and Watchlist to the
 * presenter or to download listeners, using the translation it is given.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    public class MovieFragment : MediaPageFragment, MoviePresenter.IView
    {
        /// <summary>
        /// Set by newInstance and passed to the presenter in OnActivityCreated.
        /// </summary>
        string id;
        MoviePresenter presenter;
        ImageView ivBanner, ivPoster, ivClassification;
        TextView tvTitle, tvGenre, tvSynopsis, tvCopyright, tvAudioType, tvEntitlement, tvClassification, tvInsights;
        Button btnPlay, btnTrailer, btnDownload, btnWatchlist;
        LinearLayout extrasLayout;

        public static MovieFragment newInstance(string id)
        {
            return new MovieFragment { id = id };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call must come first, because it creates the page column that every Add
            // helper below appends to.
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            ivBanner = AddImage();
            ivPoster = AddImage();
            tvTitle = AddText();
            tvGenre = AddText();
            ivClassification = AddImage();
            tvClassification = AddText();
            tvEntitlement = AddText();
            tvInsights = AddText();
            btnPlay = AddButton("Play");
            btnTrailer = AddButton("Trailer");
            btnDownload = AddButton("Download");
            btnWatchlist = AddButton("Add to Watchlist");
            tvSynopsis = AddText();
            tvAudioType = AddText();
            tvCopyright = AddText();
            extrasLayout = Add(new LinearLayout(Context));
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The presenter receives the profile, user and channel that are current at this
            // moment.
            presenter = new MoviePresenter(this, AnalyticsAndroid.getInstance(), id, User.getCurrentProfileId(), User.getUserId(), User.GetCurrentChannelId());
            presenter.populateMoviePage(UtilAndroid.isTablet());
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.MovieInfo;
        }

        public void showDetail(string title, string genre, string synopsis, string copyright, string audioType)
        {
            tvTitle.Text = title;
            tvGenre.Text = genre;
            tvSynopsis.Text = synopsis;
            tvCopyright.Text = copyright;
            tvAudioType.Text = audioType;
        }

        public void showPoster(FilePath posterPath) => ShowImage(ivPoster, posterPath);

        public void showBanner(FilePath bannerPath) => ShowImage(ivBanner, bannerPath);

        public void showEntitlementType(string entitlementId) => tvEntitlement.Text = entitlementId;

        public void showInsights(InsightData insights) => ShowInsights(tvInsights, insights);

        public void hideInsights() => Hide(tvInsights);

        public void ShowAddToWatchList() => btnWatchlist.Visibility = ViewStates.Visible;

        public void HideAddToWatchList() => Hide(btnWatchlist);

        /// <summary>
        /// The classification arrives as an API URL and is turned into a FilePath before the image
        /// loads.
        /// </summary>
        public void showClassificationImage(string classificationUrl) => ShowImage(ivClassification, FilePath.FromApiUrl(classificationUrl));

        public void showClassificationText(string classificationText) => tvClassification.Text = classificationText;

        public void hideClassificationText() => Hide(tvClassification);

        public void showExtras(List<Extra> extras)
        {
            foreach (var extra in extras)
            {
                var button = AddButton(extra.name + " " + extra.duration, extrasLayout);
                // Login state and OS version are read when the extra is tapped, not when the
                // extras are shown.
                button.Click += (s, e) => presenter.playExtra(extra, User.isLoggedIn, UtilAndroid.getOsVersion(), true);
            }
        }

        public void hideExtras() => Hide(extrasLayout);

        public void setupDownloadButton() => btnDownload.Visibility = ViewStates.Visible;

        public void playVideo(VideoAsset asset, string name, FilePath thumbPath) => AVPlayerUtil.playVideo(Activity, asset, name);

        public void startDownload(VideoAsset asset)
        {
        }

        public void registerListeners(Movie translation, List<Trailer> trailers)
        {
            var os = UtilAndroid.getOsVersion();
            // The OS version is read once, when the listeners are registered, but login state is
            // read on every tap, so logging in afterwards is taken into account.
            btnPlay.Click += (s, e) => presenter.playFeature(User.isLoggedIn, translation, os, true);
            btnTrailer.Click += (s, e) => presenter.playMainTrailer(translation, trailers, os, true);
            // Whether the movie is already stored for this channel decides the button: a stored
            // movie gets the "Delete download" label and a delete listener, otherwise it gets a
            // download listener.
            var downloaded = MovieRepository.Instance.MovieIsDownloaded(translation.id, User.GetCurrentChannelId());
            btnDownload.Text = downloaded ? "Delete download" : "Download";
            btnDownload.SetOnClickListener(downloaded ? new MovieDeleteListener(navigationActivity, translation) : new MovieDownloadClickListener(navigationActivity, translation));
            btnWatchlist.Click += (s, e) => presenter.addToWatchlist(User.isLoggedIn, translation.name);
        }
    }
}
