/*
 * Reads and writes a raw byte file at MyDocuments/tag/filename, for subclasses that each choose a
 * folder tag. get wraps the read in a cold observable, while put, exists, evict and getFilePath
 * act at once on the same path.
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
    /**
	 * Allows storing and reading raw bytes for downloaded or cached data.
	 */
    public abstract class FileBytesStore
    {
        private string channelId;
        private string filePath;
        private string fileDirectoryPath;

        protected FileBytesStore(string tag, string filename)
        {
            // The second argument is used as the file name with no extension added, unlike
            // FileTextStore, which appends .txt. A null tag or name becomes an empty path part.
            channelId = filename;
            var appFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            fileDirectoryPath = Path.Combine(appFolder, tag ?? "");
            filePath = Path.Combine(fileDirectoryPath, filename ?? "");
        }

        public IObservable<byte[]> get()
        {
            return Observable.Create<byte[]>(emitter =>
            {
                try
                {                    
                    byte[] obj = File.ReadAllBytes(filePath);
                    emitter.OnNext(obj);
                    emitter.OnCompleted();
                }
                catch (Exception e)
                {
                    // Subscribers get a FileStoreException naming the path, without the original
                    // exception attached, while the original goes to ErrorBus.
                    emitter.OnError(new FileStoreException("FileBytesStore， Error fetching from the file " + filePath));
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public string put(byte[] bytes)
        {
            // Creates the folder first so the write does not fail on first use; an existing file
            // is overwritten.
            Directory.CreateDirectory(fileDirectoryPath);
            File.WriteAllBytes(filePath, bytes);
            Console.WriteLine("Saving file: " + filePath);
            return filePath;
        }
        

        public bool exists()
        {
            return File.Exists(filePath);
        }

        public void evict()
        {
            File.Delete(filePath);
        }

        public string getFilePath()
        {
            return filePath;
        }
    }
    /**
	 * This exception is reported when reading a stored file fails
	 */
    public class FileStoreException : Exception
    {
        public FileStoreException(string message) : base(message)
        {
        }
    }
}
