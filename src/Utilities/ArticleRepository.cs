/*
 * Shared entry point for article picture storage. It forwards each call to an
 * ArticlePictureDataStore and, in the delete-all case, also empties the channel's article folder
 * on disk. Instance creates the repository on first use, and the private constructor keeps other
 * code from making another one.
 */
using System;
using System.IO;
using System.Reactive;
using DecoupledUtilities;

namespace Utilities
{
    public class ArticleRepository : IArticleRepository
    {
        static ArticleRepository instance;

        ArticlePictureDataStore dataStore;

        public static ArticleRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ArticleRepository();
                }
                return instance;
            }
        }

        ArticleRepository()
        {
            dataStore = new ArticlePictureDataStore();
        }

        public IObservable<Picture> getArticlePicture(String fileName, String contentType)
        {
            return dataStore.GetArticlePicture(fileName, contentType);
        }

        public IObservable<Unit> saveArticlePicture(String filePath, String url, String channelId, String contentType)
        {
            return dataStore.saveArticlePicture(filePath, url, channelId, contentType);
        }

        public IObservable<Unit> deleteAllArticlePicture(String channelId)
        {
            // These files are deleted right away, when the method is called, while the table drop
            // in the returned observable runs only once it is subscribed. Only files directly
            // inside the folder are removed, and the drop clears the rows of all channels.
            var path = PathUtil.GetChannelArticlePath(channelId, false);

            if (Directory.Exists(path))
            {
                DirectoryInfo di = new DirectoryInfo(path);
                foreach (FileInfo file in di.EnumerateFiles())
                {
                    Console.WriteLine("deleting " + file.Name);
                    file.Delete();
                }
            }
            return dataStore.deleteAllArticlePicture();
        }

        public IObservable<Unit> deleteArticlePicture(String fileName, String url, String channelId, String contentType)
        {
            return dataStore.deleteArticlePicture(fileName, url, channelId, contentType);
        }
    }
}
