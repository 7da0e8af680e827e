/*
 * Caches a Channel as JSON in the channel folder, with writes serialized by a lock.
 */
using System.IO;
using Newtonsoft.Json;
using Utilities;

namespace Utilities.FileStore
{
    public class ChannelFileStore : FileTextStore<Channel>
    {
        /// <summary>
        /// Static, so writes for every channel share one lock; get takes no lock.
        /// </summary>
        private static object locker = new object();

        public ChannelFileStore(string channelId) : base("channel", channelId)
        {
        }

        public override void put(Channel obj)
        {
            Directory.CreateDirectory(fileDirectoryPath);
            var json = JsonConvert.SerializeObject(obj);
            lock (locker)
            {
                File.WriteAllText(filePath, json);
            }
        }
    }
}
