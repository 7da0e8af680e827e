/*
 * Channel lookup contract: one channel by id, a user's channels, names for a list of ids, the app
 * banner built from system functions, config and a community-home flag, organisation channel lists
 * for each build flavour, the channels under a master channel, and one channel's sites.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Utilities;


namespace Utilities
{
    public interface IChannelRepository
    {
        IObservable<Channel> getChannelData(string channelId);
        IObservable<List<SingleChannelData>> getCustomerChannels(string userId);
        IObservable<List<Channel>> getChannelNames(List<string> channelIds);
        IObservable<AppBanner> getAppBanner(SystemFunction functions, SystemConfig config, string channelId, bool communityHomeBanner);
        IObservable<List<OrgChannelData>> getEzyConnectChannels();
        IObservable<List<OrgChannelData>> getEzyChurchChannels();
        IObservable<List<OrgChannelData>> getEzyRewardsChannels();
        IObservable<List<OrgChannelData>> getSlaveChannels(string masterChannelId);
        IObservable<OrgChannelData> getChannelSites(string channelId);
    }
}
