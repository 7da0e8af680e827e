/*
 * Opens an episode's PDFs or bible passages when tapped. OnClick sends an analytics event, then
 * asks the repository for a local readable-item list. If none comes back and the episode has PDFs,
 * an API PDF check must complete before anything opens. OnReadClicked then chooses between a list
 * dialog, a single PDF view and a single bible passage, based on the episode's counts.
 */
using System;
using System.Reactive;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Utilities;

namespace FenveRa
{
    public class ReadClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private NavigationActivity navActivity;
        private MiniMediaEpisode episode;

        public ReadClickListener(NavigationActivity navActivity, MiniMediaEpisode episode)
        {
            this.navActivity = navActivity;
            this.episode = episode;
        }

        public void OnClick(View v)
        {
            AnalyticsAndroid.getInstance().sendEvent(GaEventFactory.getClickPdfFromSeriesListEvent(episode.name));
            MiniMediaRepository.Instance.GetLocalReadableItemLists(episode.id, User.GetCurrentChannelId())
                .applySchedulers()
                .Subscribe(readableItems =>
                {
                    // Only a missing local list combined with at least one PDF triggers the check;
                    // bible-only episodes, or episodes with a local list, open at once.
                    if (readableItems == null && episode.pdfNum > 0)
                    {
                        var channel = User.getCurrentChannel();
                        MiniMediaApi.getPdfCheckObs(episode.id, User.getCurrentProfileId(), channel.id, true, UtilAndroid.getOsVersion())
                            .applySchedulers()
                            .Subscribe(unit =>
                            {
                            }, ex =>
                            {
                                ApiException apiEx = ex as ApiException;
                                var prdTitleVoucherOnly = episode.series != null && episode.series.voucherOnly == 1;
                                UtilAndroid.HandleUnauthorizeOrForbiddenError(navActivity, prdTitleVoucherOnly, apiEx);
                            }, () =>
                            {
                                // Opening waits for the check to complete and ignores any values
                                // it emits; a failing check goes to the error handler instead, and
                                // nothing opens.
                                OnReadClicked();
                            });
                    }
                    else
                    {
                        OnReadClicked();
                    }
                });
        }

        private void OnReadClicked()
        {
            var pdfNum = episode.pdfNum;
            var bibleNum = episode.bibleNum;
            // True when the episode has two or more items across both kinds. For example, pdfNum 1
            // with bibleNum 1, or pdfNum 2 with bibleNum 0, shows the dialog; pdfNum 1 with
            // bibleNum 0 skips it.
            if ((pdfNum > 0 && bibleNum > 0) || pdfNum > 1 || bibleNum > 1)
            {
                var pdfItems = episode.pdfItems;
                var bibles = episode.bibles;

                // The dialog preselects the first PDF when any PDF exists, otherwise the first
                // bible.
                var defaultLabel = pdfNum > 0 ? pdfItems[0].label : bibles[0].label;
                var dialog = new ReadableListDialogFragment(navActivity, pdfItems, bibles, episode.id, defaultLabel)
                {
                    Title = episode.name
                };
                dialog.Show(navActivity.SupportFragmentManager, "ReadableList");
                return;
            }

            if (pdfNum == 1)
            {
                var pdfUrl = episode.pdfItems[0].pdfUrl;
                // The fragment tag includes the URL, so each PDF gets its own tag.
                navActivity.replaceFragment(PdfViewFragment.NewInstance(pdfUrl, false), "pdf_view_fragment" + pdfUrl);
                return;
            }

            // Reached when the list condition fails and pdfNum is not 1, for example bibleNum 1
            // with no PDFs, so the first bible's label opens.
            BibleContentFragment frag = BibleContentFragment.NewInstance(episode.bibles[0].label, null);
            navActivity.ReplaceFragment(frag, "BibleContent", SwitchPageAnimationType.FromBottom);
        }
    }
}
