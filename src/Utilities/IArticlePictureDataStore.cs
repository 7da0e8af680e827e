using System;
using System.Reactive;
using Utilities;

namespace Utilities
{
    /// <summary>
    /// Local store contract for article pictures, each call taking a file name and content type;
    /// the get returns a Picture, save and delete also take the url and channel and complete with
    /// Unit, and deleteAllArticlePicture takes no key.
    /// </summary>
    public interface IArticlePictureDataStore
    {
        IObservable<Picture> GetArticlePicture(string fileName, string contentType);
        IObservable<Unit> saveArticlePicture(string fileName, string url, string channelId, string contentType);
        IObservable<Unit> deleteArticlePicture(string fileName,string url, string channelId, string contentType);
        IObservable<Unit> deleteAllArticlePicture();
    }
}
