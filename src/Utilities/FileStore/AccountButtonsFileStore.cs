/*
 * Caches account button positions as JSON in the buttons_account folder, per channel.
 */
using System.Collections.Generic;

namespace Utilities.FileStore
{
    public class AccountButtonsFileStore : FileTextStore<List<ButtonPosition>>
    {
        public AccountButtonsFileStore(string channelId) : base("buttons_account", channelId)
        {
        }
    }
}
