/*
 * Loads a channel's subscription setup: system functions, system config, customised message and
 * the main and account button orders. Each loader checks connectivity when called; online it picks
 * the VOD or Product API by build type and passes every result through Do into a per-channel file
 * store, offline it reads that store instead. getChannelSubscriptionData zips the five streams
 * into one ChannelSubscription and derives the visible button lists from them.
 * GetLocalSystemFunctions reads the stored functions synchronously, with no network call.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DecoupledUtilities;
using Utilities.Api;
using Utilities.FileStore;

namespace Utilities
{
    public class SubscriptionRepository : ISubscriptionRepository
    {
        private static SubscriptionRepository instance;
        public static SubscriptionRepository Instance {
            get
            {
                if(instance == null)
                {
                    instance = new SubscriptionRepository();
                }
                return instance;
            }
        }

        public IObservable<ChannelSubscription> getChannelSubscriptionData(String channelId)
        {
            // Each loader makes its own connectivity check, so a connection change between these
            // calls can mix live and cached parts.
            var functions = getSystemFunctions(channelId);
            var config = getSystemConfig(channelId);
            var customisedMessage = getCustomisedMessage(channelId);
            var mainButtonPositions = getMainButtonPositions(channelId);
            var accountButtonPositions = getAccountButtonPositions(channelId);

            // Zip pairs values by position: the first ChannelSubscription appears once all five
            // sources have emitted, and an error from any source ends the combined stream.
            return Observable.Zip(functions, config, customisedMessage, mainButtonPositions, accountButtonPositions, 
                (functions, config, customisedMessage, mainOrder, accountOrder) =>
            {
                // Both button lists get the same inputs in the same order, account order before
                // main order.
                return new ChannelSubscription
                {
                    functions = functions,
                    config = config,
                    customisedMessage = customisedMessage,
                    main = SubscriptionUtil.FilterAndConvertMainButtons(functions, config, accountOrder, mainOrder),
                    account = SubscriptionUtil.FilterAndConvertAccountButtons(functions, config, accountOrder, mainOrder)
                };
            });
           
        }

        public IObservable<SystemFunction> getSystemFunctions(String channelId)
        {
            SystemFunctionFileStore cache = new SystemFunctionFileStore(channelId);

            if (InternetCheck.hasInternet())
            {
                // Product builds use the product API; VOD and any other type use the VOD API.
                return (BuildConfig.productType switch
                {
                    ProductType.VOD => VodSubscriptionApi.getFunctions(channelId),
                    ProductType.Product => ProductSubscriptionApi.getFunctions(channelId),
                    _ => VodSubscriptionApi.getFunctions(channelId)
                })
                .Do(functions => { cache.put(functions); });
            }
            else
            {
                // Offline, this gives the last functions saved by the online branch.
                return cache.get();
            }
        }

        /// <summary>
        /// Blocks until the stored value is read; returns null when no file exists.
        /// </summary>
        public SystemFunction GetLocalSystemFunctions(String channelId)
        {
            SystemFunctionFileStore cache = new SystemFunctionFileStore(channelId);
            if (cache.exists())
            {
                // Wait blocks the caller and rethrows any error from the store's observable.
                return cache.get().Wait();
            }

            return null;
        }

        public bool IsOfflineEnabledInLocal(string channelId)
        {
            var functions = GetLocalSystemFunctions(channelId);
            // No stored functions means offline mode counts as disabled.
            return functions != null ? functions.offlineApp : false;
        }

        public IObservable<SystemConfig> getSystemConfig(String channelId)
        {
            SystemConfigFileStore cache = new SystemConfigFileStore(channelId);

            if (InternetCheck.hasInternet())
            {
                return (BuildConfig.productType switch
                {
                    ProductType.VOD => VodSubscriptionApi.getConfig(channelId),
                    ProductType.Product => ProductSubscriptionApi.getConfig(channelId),
                    _ => VodSubscriptionApi.getConfig(channelId)
                })
                .Do(config => { cache.put(config); });
            }
            else
            {
                return cache.get();
            }
        }

        public IObservable<CustomisedMessage> getCustomisedMessage(string channelId)
        {
            CustomisedMessageFileStore cache = new CustomisedMessageFileStore(channelId);

            if (InternetCheck.hasInternet())
            {
                // Every arm uses the VOD API here, whatever the product type.
                return (BuildConfig.productType switch
                {
                    ProductType.VOD => VodSubscriptionApi.getCustomisedMessage(channelId),
                    ProductType.Product => VodSubscriptionApi.getCustomisedMessage(channelId),
                    _ => VodSubscriptionApi.getCustomisedMessage(channelId)
                })
                .Do(message => { cache.put(message); });
            }
            else
            {
                return cache.get();
            }
        }

        /// <summary>
        /// Same network-or-cache pattern as the loaders above, for the main menu button order.
        /// </summary>
        public IObservable<List<ButtonPosition>> getMainButtonPositions(String channelId)
        {
            MainButtonsFileStore cache = new MainButtonsFileStore(channelId);
            if (InternetCheck.hasInternet())
            {
                return (BuildConfig.productType switch
                {
                    ProductType.VOD => VodSubscriptionApi.getButtonOrderForMainMenu(channelId),
                    ProductType.Product => ProductSubscriptionApi.getButtonOrderForMainMenu(channelId),
                    _ => VodSubscriptionApi.getButtonOrderForMainMenu(channelId),
                }).Do(mainBtns => {
                    cache.put(mainBtns);
                });
            } else
            {
                return cache.get();
            }

        }

        /// <summary>
        /// Same pattern again, for the account menu button order.
        /// </summary>
        public IObservable<List<ButtonPosition>> getAccountButtonPositions(String channelId)
        {
            AccountButtonsFileStore cache = new AccountButtonsFileStore(channelId);
            if (InternetCheck.hasInternet())
            {
                return (BuildConfig.productType switch
                {
                    ProductType.VOD => VodSubscriptionApi.getButtonOrderForAccount(channelId),
                    ProductType.Product => ProductSubscriptionApi.getButtonOrderForAccount(channelId),
                    _ => VodSubscriptionApi.getButtonOrderForAccount(channelId),
                }).Do(acctBtns =>
                {
                    cache.put(acctBtns);
                });
            } else
            {
                return cache.get();
            }
        }
    }

    /// <summary>
    /// Result of getChannelSubscriptionData: the three raw sources plus the filtered main and
    /// account button lists.
    /// </summary>
    public class ChannelSubscription
    {
        public SystemFunction functions;
        public SystemConfig config;
        public CustomisedMessage customisedMessage;
        public List<ButtonData> main;
        public List<ButtonData> account;
    }
}
