/*
 * Stores raw app banner bytes in the app_banner folder, keyed by channel.
 */
namespace Utilities.FileStore
{
    public class AppBannerFileStore : FileBytesStore
    {
        public AppBannerFileStore(string channelId) : base("app_banner", channelId) { }
    }
}
