/*
 * Creates a SeriesPresenter with the series id and the current profile, user and channel, then
 * takes one of two paths. Without a name, it asks for the series page, which fills the detail
 * block and the episode rows. With a name, it hides the detail block, shows the name as the title
 * and asks for the full series page. Both episode callbacks end in showMedia, which rebuilds one
 * row per episode with buttons chosen from the episode's flags and its download state. The owner
 * channel's name is fetched asynchronously, and that line is hidden if the fetch fails.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Utilities;

namespace FenveRa
{
    /// <summary>
    /// A mini-media series: its detail and episodes; opened with a name, it lists the episodes under that name alone.
    /// </summary>
    public class SeriesFragment : MediaPageFragment, SeriesPresenter.IView
    {
        /// <summary>
        /// name stays null unless the caller passes one to NewInstance; it selects which populate
        /// call runs.
        /// </summary>
        string id, name;
        SeriesPresenter presenter;
        LinearLayout detailLayout, episodesLayout;
        ImageView ivPoster;
        TextView tvTitle, tvSynopsis, tvAudioType, tvEntitlement, tvClassification, tvCopyright, tvOwnerChannel, tvPublisher;
        Button btnWatchlist;

        public static SeriesFragment NewInstance(string seriesId, string name = null)
        {
            return new SeriesFragment { id = seriesId, name = name };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            tvTitle = AddText();
            // The detail widgets live inside detailLayout so that hideSeriesDetail hides them
            // together, while tvTitle sits outside and stays visible.
            detailLayout = Add(new LinearLayout(Context));
            ivPoster = AddImage(null, detailLayout);
            tvPublisher = AddText(detailLayout);
            tvOwnerChannel = AddText(detailLayout);
            tvEntitlement = AddText(detailLayout);
            tvClassification = AddText(detailLayout);
            tvSynopsis = AddText(detailLayout);
            tvAudioType = AddText(detailLayout);
            tvCopyright = AddText(detailLayout);
            btnWatchlist = AddButton("Add to Watchlist");
            // Starts hidden; only showWatchlistButton reveals it.
            Hide(btnWatchlist);
            episodesLayout = Add(new LinearLayout(Context));
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            presenter = new SeriesPresenter(this, AnalyticsAndroid.getInstance(), id, User.getCurrentProfileId(), User.getUserId(), User.getCurrentChannel());
            if (name == null)
            {
                presenter.populateSeriesPage(NavDelegate.getInstance().functions);
            }
            else
            {
                // The detail block is hidden and the title taken from the name before
                // populateFullSeriesPage runs, so only the title and episodes show.
                hideSeriesDetail();
                tvTitle.Text = name;
                presenter.populateFullSeriesPage(NavDelegate.getInstance().functions);
            }
        }

        public override GaConst.ScreenName getScreenName()
        {
            return GaConst.ScreenName.Series;
        }

        public void showSeriesDetail(string seriesName, string synopsis, FilePath posterPath, string audioType)
        {
            tvTitle.Text = seriesName;
            tvSynopsis.Text = StringUtil.RemoveHtml(synopsis);
            tvAudioType.Text = audioType;
            ShowImage(ivPoster, posterPath);
        }

        public void hideSeriesDetail() => Hide(detailLayout);

        public void showClassification(string classification) => tvClassification.Text = classification;

        public void hideClassification() => Hide(tvClassification);

        public void showCopyright(string copyright) => tvCopyright.Text = copyright;

        public void hideCopyright() => Hide(tvCopyright);

        /// <summary>
        /// Looks up a single channel id and shows the name of the first channel returned; an error
        /// from the lookup hides the line instead.
        /// </summary>
        public void showOwnerChannel(string channelId) => ChannelRepository.Instance.getChannelNames(new List<string> { channelId }).applySchedulers()
            .Subscribe(channels => tvOwnerChannel.Text = channels[0].name, error => hideOwnerChannel());

        public void hideOwnerChannel() => Hide(tvOwnerChannel);

        public void showWatchlistButton(Series series)
        {
            btnWatchlist.Visibility = ViewStates.Visible;
            // The handler captures this series object and reads its name when tapped.
            btnWatchlist.Click += (s, e) => presenter.addToWatchlist(User.isLoggedIn, series.name);
        }

        public void hideWatchlistButton() => Hide(btnWatchlist);

        public void showMedia(List<MiniMediaEpisode> episodes)
        {
            // Existing rows are removed so a second call, including through showFullMedia,
            // replaces the list.
            episodesLayout.RemoveAllViews();
            foreach (var episode in episodes)
            {
                var row = Add(new LinearLayout(Context), episodesLayout);
                AddImage(episode.thumbPath, row);
                AddText(row).Text = episode.name;
                // Date, then author if present: an author A gives "date | A", and an empty or null
                // author gives only the date.
                AddText(row).Text = episode.airDate.ToShortDateString() + (string.IsNullOrEmpty(episode.author) ? "" : " | " + episode.author);
                // Watch, Listen and Read appear only when their flag is set, so a row may have
                // none of them; the download and Share buttons always appear.
                if (episode.hasVideo)
                    AddButton("Watch", row).SetOnClickListener(new MiniMediaVideoClickListener(navigationActivity, episode));
                if (episode.hasAudio)
                    AddButton("Listen", row).SetOnClickListener(new MiniMediaAudioClickListener(navigationActivity, episode));
                if (episode.showRead)
                    AddButton("Read", row).SetOnClickListener(new ReadClickListener(navigationActivity, episode));
                // The download state is read per row while the list is built; the label and
                // listener stay fixed until showMedia runs again.
                var downloaded = MiniMediaRepository.Instance.MiniMediaIsDownloaded(episode.id, User.GetCurrentChannelId());
                AddButton(downloaded ? "Delete download" : "Download", row).SetOnClickListener(downloaded
                    ? new MiniMediaDeleteListener(navigationActivity, episode) : new MiniMediaDownloadClickListener(navigationActivity, episode));
                AddButton("Share", row).SetOnClickListener(new MiniMediaShareClickListener(navigationActivity, episode));
            }
        }

        /// <summary>
        /// The full list is rendered exactly like the normal one.
        /// </summary>
        public void showFullMedia(List<MiniMediaEpisode> episodes) => showMedia(episodes);

        public void showEntitlementType(string entitlementType) => tvEntitlement.Text = entitlementType;

        public void showPublisher(string channelName) => tvPublisher.Text = channelName;

        public void hidePublisher() => Hide(tvPublisher);
    }
}
