/*
 * Loads a channel, its subscription and its theme as one reactive result, then writes them into
 * the user's saved current, master or second channel slots and sets up navigation from them.
 * getChannelInitializeObs pairs the channel and subscription streams and then fetches the theme,
 * which needs the subscription's function items. OnChannelSelected subscribes to that stream,
 * stores or downloads the channel logo, starts prefetches for enabled functions and calls init.
 * The init, initMaster and initSecond methods share the same steps: save to a slot, save
 * organisation prefs, clear the carousel cache, initialise NavDelegate and set the primary
 * channel.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using FenveRa;
using Utilities.FileStore;

namespace Utilities
{
    public class ChannelInitializer
    {
        /// <summary>
        /// Channel that getChannelInitializeObs fetches; the init methods use the channel passed to
        /// them instead.
        /// </summary>
        private string channelId;

        /// <summary>
        /// Not read here except to hand on to NavDelegate.init in each init method.
        /// </summary>
        private IPreferenceHelper prefHelper;

        public ChannelInitializer(string channelId, IPreferenceHelper prefHelper)
        {
            this.channelId = channelId;
            this.prefHelper = prefHelper;
        }

        /// <summary>
        /// Emits one tuple of channel, subscription and theme for each channel/subscription pair;
        /// the theme fetch can only start once the subscription is known.
        /// </summary>
        public IObservable<Tuple<Channel, ChannelSubscription, ThemeModel>> getChannelInitializeObs()
        {
            IObservable<Channel> channelObservable = ChannelRepository.Instance.getChannelData(channelId);
            IObservable<ChannelSubscription> subscriptionObservable = SubscriptionRepository.Instance.getChannelSubscriptionData(channelId);

            // Zip matches by position, so the first channel goes with the first subscription, the
            // second with the second, and so on; no tuple is emitted until both streams have
            // produced a value.
            return Observable.Zip(channelObservable, subscriptionObservable,
                                  (channel, subscription) => (channel, subscription))
                             .SelectMany(zipped =>
                             {
                                 var c = Observable.Return(zipped.Item1);
                                 var s = Observable.Return(zipped.Item2);
                                 // The theme request is keyed by this channel id and the
                                 // subscription's function items, which is why it sits inside
                                 // SelectMany rather than in the first Zip.
                                 var t = ThemeRepository.Instance.getTheme(channelId, zipped.Item2.functions.items);

                                 // Getting the App Dir Allocation
                                 string[] appDirectory = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                                 long totalSize = 0;
                                 foreach (string item in appDirectory)
                                 {
                                     FileInfo file = new FileInfo(item);
                                     totalSize += file.Length;
                                 }
                                 System.Console.WriteLine($"This directory has {totalSize} bytes.");
                                 // Getting the App Dir Allocation End

                                 return Observable.Zip(c, s, t,
                                                       (channel, subscription, theme) => Tuple.Create(channel, subscription, theme));
                             });
        }

        /// <summary>
        /// Makes the channel the current one, and is the only one of the three init methods that
        /// also sets the analytics tracker from channel.analysisTrackingId.
        /// </summary>
        public void init(Channel channel, ChannelSubscription subscription, ThemeModel theme)
        {
            User.saveCurrentChannel(channel);
            AnalyticsAndroid.getInstance().setCurrentAppTracker(channel.analysisTrackingId);
            User.saveCurrentSubscription(subscription);
            User.saveCurrentTheme(theme);
            User.saveOrganisationPrefs(channel.name, channel.id);
            CarouselApi.clearCache();

            NavDelegate navDelegate = NavDelegate.getInstance();
            navDelegate.init(subscription.functions,
                             subscription.config,
                             subscription.customisedMessage,
                             subscription.main,
                             subscription.account,
                             prefHelper, theme);
            ChannelManager.setPrimaryChannel(channel);
        }

        /// <summary>
        /// Same steps as init, but the data is saved to the master slots and no analytics tracker
        /// is set.
        /// </summary>
        public void initMaster(Channel channel, ChannelSubscription subscription, ThemeModel theme)
        {
            User.saveMasterChannel(channel);
            User.saveMasterSubscription(subscription);
            User.saveMasterTheme(theme);
            User.saveOrganisationPrefs(channel.name, channel.id);
            CarouselApi.clearCache();

            NavDelegate navDelegate = NavDelegate.getInstance();
            navDelegate.init(subscription.functions,
                             subscription.config,
                             subscription.customisedMessage,
                             subscription.main,
                             subscription.account,
                             prefHelper, theme);
            ChannelManager.setPrimaryChannel(channel);
        }

        /// <summary>
        /// Same steps as init, but the data is saved to the second-channel slots; OnChannelSelected
        /// calls it just before init, so NavDelegate and the primary channel are set up twice in a
        /// row.
        /// </summary>
        public void initSecond(Channel channel, ChannelSubscription subscription, ThemeModel theme)
        {
            User.saveSecondChannel(channel);
            User.saveSecondSubscription(subscription);
            User.saveSecondTheme(theme);
            User.saveOrganisationPrefs(channel.name, channel.id);
            CarouselApi.clearCache();

            NavDelegate navDelegate = NavDelegate.getInstance();
            navDelegate.init(subscription.functions,
                             subscription.config,
                             subscription.customisedMessage,
                             subscription.main,
                             subscription.account,
                             prefHelper, theme);
            ChannelManager.setPrimaryChannel(channel);
        }

        /// <summary>
        /// Fetches and applies the selected channel, then calls initCompleted; on a stream error,
        /// the error goes to ErrorBus and initCompleted is not called.
        /// </summary>
        public void OnChannelSelected(string firebaseToken, Action initCompleted)
        {
            // With no connection it returns at once: nothing is fetched, no error is posted and
            // initCompleted is never invoked.
            if (!InternetCheck.hasInternet())
            {
                return;
            }

            var observable = getChannelInitializeObs();

            // Runs before the Subscribe handler for each tuple, so the logo store or download has
            // been started by the time init runs.
            observable.applySchedulers().Do(tuple =>
            {
                var channel = tuple.Item1;
                var channelFileStore = new ChannelFileStore(channel.id);
                var logoFileStore = new ChannelLogoFileStore(channel.id);
                var path = channel.logoPath?.Path;
                // A channel with no logo path is written to its file store here; one with a path
                // is handed to DownloadUtil instead and is not written to the store by this code.
                if (string.IsNullOrEmpty(path))
                {
                    channelFileStore.put(channel);
                    return;
                }

                DownloadUtil.DownloadChannelLogo(channel);

            }).Subscribe(tuple =>
                        {
                            var channel = tuple.Item1;
                            var subscription = tuple.Item2;
                            var theme = tuple.Item3;

                            var functions = subscription.functions;

                            // In the master partner homepage build, any channel other than the
                            // partner's own is also saved as the child channel.
                            if (BuildConfig.buildType == BuildType.MasterChannelPartnerHomepage
                                && channel.id != BuildConfigUtil.getChannelPartnerId())
                            {
                                User.saveChildChannel(channel);
                            }

                            if (functions.events)
                            {
                                // Events and notifications are prefetched fire-and-forget; their
                                // subscriptions are not kept or disposed here.
                                EventsRepository.Instance.prefetchEvents(ChannelRepository.Instance, channel.id).applySchedulers().Subscribe();
                            }

                            if (functions.notifications)
                            {
                                PushNotificationRepository.Instance
                                                    .prefetchRecentNotifications(firebaseToken,
                                                                                 channel.id).applySchedulers()
                                                          .Subscribe();
                            }

                            // The second-channel slot is filled only once, while both the saved
                            // second channel and the saved subscription are still null; later
                            // selections leave it unchanged.
                            if (BuildConfig.buildType == BuildType.MasterChannelPartnerHomepage
                                && channel.id != BuildConfigUtil.getChannelPartnerId()
                                && User.getSecondChannel() == null
                                && User.getSecondSubcription() == null)
                            {
                                initSecond(channel, subscription, theme);
                            }

                            // init runs last, so the current slot and the primary channel always
                            // end up as this channel, even when initSecond has just run.
                            init(channel, subscription, theme);
                            initCompleted?.Invoke();
                        }, error => ErrorBus.postEvent(error));
        }
    }
}
