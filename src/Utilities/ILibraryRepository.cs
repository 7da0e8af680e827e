/*
 * Fetches library items for a user, a profile and a channel.
 */
using System;
using Utilities;

namespace Utilities
{
    public interface ILibraryRepository
    {
        IObservable<LibraryItems> getLibraryItems(string userId, string profileId, string channelId);
    }
}
