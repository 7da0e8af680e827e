/*
 * Base class for JSON-text caches: each subclass supplies a folder tag and the channel id picks
 * the file. For example, tag "events" and id "42" give MyDocuments/events/42.txt.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Utilities;
using System.Reactive.Disposables;

namespace Utilities.FileStore
{
    public abstract class FileTextStore<T>
    {
        protected string channelId;
        protected string filePath;
        protected string fileDirectoryPath;

        protected FileTextStore(string tag, string channelId)
        {
            this.channelId = channelId;
            var appFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            fileDirectoryPath = Path.Combine(appFolder, tag ?? "");
            // A null channelId gives the file name ".txt".
            filePath = Path.Combine(fileDirectoryPath, channelId + ".txt");
        }

        public IObservable<T> get()
        {
            return Observable.Create<T>(emitter =>
            {
                try
                {
                    // A missing file or bad JSON ends in OnError with a FileStoreException naming
                    // the path, and the original exception is posted to ErrorBus.
                    var entity = JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath));
                    emitter.OnNext(entity);                   
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    emitter.OnError(new FileStoreException("FileTextStore, Error fetching from the file " + filePath));
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Virtual so that subclasses can add behaviour around the write, as ChannelFileStore does
        /// with a lock. The folder is created first, and an existing file is overwritten.
        /// </summary>
        public virtual void put(T obj)
        {
            Directory.CreateDirectory(fileDirectoryPath);
            var json = JsonConvert.SerializeObject(obj);
            File.WriteAllText(filePath, json);
        }

        public bool exists()
        {
            return File.Exists(filePath);
        }

        public void evict()
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
