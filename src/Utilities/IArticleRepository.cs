/*
 * Repository contract for article pictures: get a Picture by file name and content type, or save
 * one with its url and channel.
 */
using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IArticleRepository
    {
        IObservable<Picture> getArticlePicture(string fileName, string contentType);
        IObservable<Unit> saveArticlePicture(string fileName, string url, string channelId, string contentType);
    }
}
