/*
 * Persists offline events as JSON, one object per line, in a text file per tag and channel, and
 * reads them back as a single JSON array string. The two subclasses fix the tag, so play and
 * launch events go to separate directories.
 */
using System.IO;
using System.Text;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public class ListTextStore<T>
    {
        string filePath;

        public ListTextStore(string tag, string channelId)
        {

            // The directory sits under the Personal special folder; CreateDirectory does nothing
            // if it already exists.
            string dir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), tag);
            Directory.CreateDirectory(dir);
        
            // Only the directory is created here, so the file exists only after the first
            // PutSingleItem.
            this.filePath = Path.Combine(dir, channelId + ".txt");
        }

        public string GetItemsList()
        {
            var builder = new StringBuilder();

            // StreamReader throws FileNotFoundException when nothing has been stored yet for this
            // channel.
            using (TextReader reader = new StreamReader(filePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    builder.AppendString(line, ",");
                }
            }

            // The comma-joined lines are wrapped in square brackets, so no stored items give "[]".
            return "[" + builder + "]";
        }

        public void PutSingleItem(T item)
        {
            // Opens in append mode, so each call adds one line and keeps earlier items.
            using (TextWriter writer = new StreamWriter(filePath, true))
            {
                var serializedLog = JsonConvert.SerializeObject(item);
                writer.WriteLine(serializedLog);
            }
        }
    }

    public class OfflinePlayTextStore:ListTextStore<OfflinePlayEvent>
    {
        public OfflinePlayTextStore(string channelId):base("offlinePlay", channelId)
        {

        }

    }

    public class OfflineLaunchTextStore : ListTextStore<OfflineLaunchEvent>
    {
        public OfflineLaunchTextStore(string channelId) : base("offlineLaunch", channelId)
        {
        }
    }
}
