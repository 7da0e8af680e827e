/*
 * Caches a channel's theme model as JSON in the theme folder.
 */
using Newtonsoft.Json;
using Utilities;
using Utilities.FileStore;

namespace Utilities.FileStore
{
    public class ThemeFileStore : FileTextStore<ThemeModel>
    {
        public ThemeFileStore(string channelId) : base("theme", channelId) {}
    }
}
