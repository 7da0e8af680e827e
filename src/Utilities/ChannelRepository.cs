/*
 * Fetches channel, banner and channel-list data for presenters, choosing between network APIs and
 * per-channel file stores by checking connectivity when each method is called. Network results
 * arrive as network models and are mapped to presenter models through ChannelMapper or
 * AppBannerMapper. prefetchBanner and getAppBanner share AppBannerFileStore: the first saves
 * downloaded banner bytes under the channel id, and the second, offline on the community home
 * path, hands back that saved file's path. A single lazily created instance is reached through
 * Instance.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DecoupledUtilities;
using Utilities.Api;
using Utilities.FileStore;
using System.Net;
using Console = System.Console;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Utilities
{
    public class ChannelRepository : IChannelRepository
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static ChannelRepository instance;

        public static ChannelRepository Instance {
            get
            {
                if(instance == null)
                {
                    instance = new ChannelRepository();
                }
                return instance;
            }
        }

        public void prefetchBanner(IObservable<AppBanner> bannerObs, string channelId)
        {
            // The subscription is made here and not returned, so calling this only starts the
            // work, on a new thread.
            bannerObs
                .SubscribeOn(NewThreadScheduler.Default)
                .Subscribe(banner => {
                // Null-conditional access makes a null banner, a null path or an empty path skip
                // the download.
                if (!String.IsNullOrEmpty(banner?.path?.Path))
                {
                    WebClient webClient = new WebClient();
                    webClient.DownloadDataAsync(new Uri(banner.path.Path));
                    webClient.DownloadDataCompleted += (sender, e) => {
                        // Only a download that ends without error is saved; e.Result holds the
                        // downloaded bytes, which go to the store keyed by channelId that
                        // getAppBanner reads offline.
                        if (e.Error == null)
                        {
                            AppBannerFileStore fileStore = new AppBannerFileStore(channelId);
                            fileStore.put(e.Result);
                        }
                        };
                    }
                });
        }

        /// <summary>
        /// Online, Product builds use the product API and every other product type uses the VOD
        /// API, both mapped to presenter Channels.
        /// </summary>
        public IObservable<Channel> getChannelData(String channelId)
        {
            if (InternetCheck.hasInternet())
            {
                if (BuildConfig.productType == ProductType.Product)
                {
                    return ProductChannelApi.getChannelDataObs(channelId)
                    .Select(ChannelMapper.NetworkToPresenter);
                }
                return VodChannelApi.getChannelDataObservable(channelId)
                        .Select(ChannelMapper.NetworkToPresenter);
            } else
            {
                // Offline, the cached channel file is read only if it exists.
                if (PathUtil.IsChannelFileExist(channelId))
                {

                    ChannelFileStore fileStore = new ChannelFileStore(channelId);
                    return fileStore.get();
                } else
                {
                    // With no cached file a single null is emitted, so subscribers still get one
                    // value and must handle null.
                    return Observable.Return((Channel)null);
                }
            }
        }

       
        /// <summary>
        /// Returns an AppBanner whose path says where the image lives: File for a saved local copy,
        /// Api for a configured URL, or no path when there is no banner. Only the community home
        /// path checks connectivity.
        /// </summary>
        public IObservable<AppBanner> getAppBanner(SystemFunction functions, SystemConfig config, string channelId, bool communityHomeBanner = false)
        {
            if (communityHomeBanner)
            {
                if (!InternetCheck.hasInternet())
                {
                    AppBannerFileStore bannerFileStore = new AppBannerFileStore(channelId);
                    // The stored file is the one prefetchBanner writes for the same channel id.
                    if (bannerFileStore.exists())
                    {
                        var bannerPath = bannerFileStore.getFilePath();
                        return Observable.Return(new AppBanner
                        {
                            path = new FilePath
                            {
                                type = FilePathType.File,
                                filePath = bannerPath
                            },
                            id = null
                                    
                        });
                    } else
                    {
                        // No saved copy, so the banner has no path.
                        return Observable.Return(new AppBanner { });
                    }
                }
                else
                {
                    // Online with the app banner function off, the URL can still come from the
                    // first custom resource value; config.resource must then hold at least one
                    // entry.
                    if (!functions.appBanner)
                    {
                        if (functions.customResources)
                        {                           
                            return VodChannelApi.getBannerUrlObservable(config.resource[0].configValue)
                            .Select(AppBannerMapper.apiToPresenter);
                        }
                        return Observable.Return(new AppBanner());
                    }

                    // When config.banner is present it must hold at least one entry for the [0]
                    // read below.
                    if (config.banner == null)
                    {
                        return Observable.Return(new AppBanner());
                    }

                    return Observable.Return(new AppBanner
                    {
                        path = new FilePath
                        {
                            type = FilePathType.Api,
                            url = config.banner[0].configValue,
                        },
                        id = null
                    });
                }                
            }

            // Non-community order of choice: a configured app banner first, then the system banner
            // looked up by channel id, then an empty AppBanner. Example: appBanner false and
            // appSystemBanner true gives the API lookup by channelId.
            if (functions.appBanner && config.banner != null)
            {
                return Observable.Return(new AppBanner
                {
                    path = new FilePath
                    {
                        type = FilePathType.Api,
                        url = config.banner[0].configValue
                    },
                    id = null
                });
            }

            if (functions.appSystemBanner)
            {
                return VodChannelApi.getBannerUrlObservable(channelId)
                .Select(AppBannerMapper.apiToPresenter);
            }
            return Observable.Return(new AppBanner());
        }

        public IObservable<List<Channel>> getChannelNames(List<string> channelIds)
        {
            // Each network channel is mapped to a presenter Channel in the same order; an empty
            // list maps to an empty list.
            return VodChannelApi.getChannelNames(channelIds)
                .Select((List<ChannelNetwork> channels) =>
                {
                    var toReturn = new List<Channel>();

                    foreach (var channel in channels)
                    {
                        toReturn.Add(ChannelMapper.NetworkToPresenter(channel));
                    }

                    return toReturn;
                });
        }

        public IObservable<OrgChannelData> getChannelSites(String channelId)
        {
            // Built before the connectivity check because both branches use it.
            OrgSiteFileStore cache = new OrgSiteFileStore(channelId);

            if (InternetCheck.hasInternet())
            {
                // Do writes each fetched value to the cache as it passes through, so the store is
                // refreshed only when a subscriber runs this online observable.
                return VodChannelApi.getOrgSiteDataObservable(channelId)
                        .Do(channel => { cache.put(channel); });
            } else
            {
                // Offline, this gives whatever the store last saved for this channel.
                return cache.get();
            }
        }

        /// <summary>
        /// This and the methods below pass straight through to VodChannelApi, with no cache and no
        /// connectivity check.
        /// </summary>
        public IObservable<List<SingleChannelData>> getCustomerChannels(string userId)
        {
            return VodChannelApi.getCustomerChannelsObservable(userId);
        }       

        public IObservable<List<OrgChannelData>> getEzyChurchChannels()
        {
            return VodChannelApi.getChurchesObservable();
        }

        public IObservable<List<OrgChannelData>> getEzyConnectChannels()
        {
            return VodChannelApi.getSyvoVoChannelsObservable();
        }

        public IObservable<List<OrgChannelData>> getEzyRewardsChannels()
        {
            return VodChannelApi.getZenbeVanChannelsObservable();
        }

        public IObservable<List<OrgChannelData>> getSlaveChannels(string masterChannelId)
        {
            return VodChannelApi.getSlaveChannelsObservable(masterChannelId);
        }
    }
}
