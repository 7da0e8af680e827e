/*
 * Exposes the Bible API reads as cold observables. Each method builds a URL with BibleApiUrl,
 * attaches BibleConstants.BIBLE_AUTH_HEADER, and lets ThirdPartyApiUtil run the GET and JSON parse
 * only when the observable is subscribed.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace DecoupledUtilities
{
    public static class BibleApi
    {
        public static IObservable<BibleBaseResult> FetchVerse(string bibleId, string verseId)
        {
            // The result is a single BibleRootModel in data. The request runs again on every
            // subscription.
            return ThirdPartyApiUtil.GetApiCallObservable<BibleBaseResult>(
                BibleApiUrl.GetVersesUrl(bibleId, verseId), BibleConstants.BIBLE_AUTH_HEADER
            );
        }

        public static IObservable<BibleBaseResult> FetchChapter(string bibleId, string chapterId)
        {
            return ThirdPartyApiUtil.GetApiCallObservable<BibleBaseResult>(
                BibleApiUrl.GetChapterUrl(bibleId, chapterId), BibleConstants.BIBLE_AUTH_HEADER
            );
        }

        public static IObservable<BibleResult<BiblePassages>> SearchPassage(string bibleId, string passage)
        {
            // Search results arrive as a passages list inside data, not as a single model.
            return ThirdPartyApiUtil.GetApiCallObservable<BibleResult<BiblePassages>>(
                BibleApiUrl.GetSearchUrl(bibleId, passage), BibleConstants.BIBLE_AUTH_HEADER
            );
        }
    }
}
