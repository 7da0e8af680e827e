/*
 * Loads a Bible chapter, passage or verse and shows the view its reference and HTML-stripped text.
 * FetchBibleContent picks an API call from the kind of reference and maps each response to one
 * BibleRootModel. Progress is shown before the call and hidden on both success and error. A null
 * model leads to an apology dialog.
 */
using System;
using DecoupledUtilities;
using System.Reactive.Linq;

namespace Utilities
{
    public class BibleContentPresenter : BasePresenter
    {
        private BibleContentPresenter.IView view;

        public BibleContentPresenter(BibleContentPresenter.IView view)
        {
            this.view = view;
        }

        public void FetchBibleContent(string bibleId, string refId)
        {
            // Without a connection nothing happens at all, not even a progress indicator or a
            // message.
            if (!view.hasInternet())
                return;

            view.showProgress();

            // Since both VERSE and CHAPTER are not included in SearchPassage, we need to check refId type and call the correct API
            BibleReferenceType type = StringUtil.ParseBibleRefType(refId);
            IObservable<BibleRootModel> result;
            // All branches yield the same observable type, so the one subscription below serves
            // them all. References of any other kind fall through to the verse endpoint.
            switch (type)
            {
                case BibleReferenceType.Chapter: result = BibleApi.FetchChapter(bibleId, refId).Select(result => result?.data); break;
                case BibleReferenceType.Passage: result = BibleApi.SearchPassage(bibleId, refId).Select(result => {
                    var data = result?.data?.passages;
                    // A passage search can return several passages, and only the first is kept. An
                    // empty or missing list becomes null, which the success handler turns into the
                    // error dialog.
                    return data.IsNotNullOrEmpty() ? data[0] : null;
                }); break;
                case BibleReferenceType.Verse: 
                default: result = BibleApi.FetchVerse(bibleId, refId).Select(result => result?.data); break;
            }

            result
            .applySchedulers()
            .Subscribe(
            rootModel =>
            {
                view.hideProgress();

                if (rootModel == null)
                {
                    view.showDefaultDialog("Error", "Sorry, this feature is powered by a third party and is currently not available. Please try again later.");
                    return;
                }
                string strippedContent = StringUtil.RemoveHtml(rootModel.content);
                view.ShowBibleContent(rootModel.reference, strippedContent);
            }, 
            (exception) =>
            {
                view.hideProgress();
                HandleException(view, exception);
            });
        }

        public interface IView : IBaseView, IProgressView
        {
            void ShowBibleContent(string reference, string content);
        }
    }
}
