/*
 * Stores raw channel logo bytes in the channel_logo folder, keyed by channel.
 */
namespace Utilities.FileStore
{
    public class ChannelLogoFileStore : FileBytesStore
    {
        public ChannelLogoFileStore(string channelId) : base("channel_logo", channelId) { }
    }
}
