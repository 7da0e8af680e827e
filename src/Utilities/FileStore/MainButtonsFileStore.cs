/*
 * Caches main menu button positions as JSON in the buttons_main folder, per channel.
 */
using System.Collections.Generic;

namespace Utilities.FileStore
{
    public class MainButtonsFileStore : FileTextStore<List<ButtonPosition>>
    {
        public MainButtonsFileStore(string channelId) : base("buttons_main", channelId)
        {
        }
    }
}
