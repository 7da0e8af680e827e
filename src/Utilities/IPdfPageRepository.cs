/*
 * Repository for PDF pages: get one by file name and ButtonType, or save one with its url and
 * channel.
 */
using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IPdfPageRepository
    {
        IObservable<PdfPage> getPdfPage(string fileName, ButtonType buttonType);
        IObservable<Unit> savePdfPage(string fileName, string url, string channelId, ButtonType buttonType);
    }
}
