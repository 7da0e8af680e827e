/*
 * Local store of PDF page urls: every call takes a file name and a ButtonType, save and delete
 * also take the url and channel, and deleteAllPdfUrl takes no key.
 */
using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IPdfDataStore
    {
        IObservable<PdfPage> GetPdfPage(string fileName, ButtonType buttonType);
        IObservable<Unit> savePdfUrl(string fileName, string url, string channelId, ButtonType buttonType);
        IObservable<Unit> deletePdfUrl(string fileName, string url, string channelId, ButtonType buttonType);
        IObservable<Unit> deleteAllPdfUrl();
    }
}
