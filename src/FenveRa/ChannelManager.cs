/*
 * Chooses and switches the app's current channel. getChannelObservableForTab maps three tab types
 * to a fixed or configured channel id and fetches that channel when it differs from the current
 * one. For other tabs it returns to primaryChannel when the user is on a different channel;
 * otherwise it emits the current channel unchanged. setPrimaryChannel must have been called for
 * that return to happen, and changeChannel stores a chosen channel.
 */
using System;
using System.Reactive.Linq;
using Utilities;
using FileStore = Utilities.FileStore;

namespace FenveRa
{
    public static class ChannelManager
    {
        /// <summary>
        /// Set by setPrimaryChannel; while it is null, IsInOtherChannelPage is false.
        /// </summary>
        private static Channel primaryChannel;

        public static IObservable<Channel> getChannelObservableForTab(ButtonType buttonType)
        {
            var currentChannel = User.getCurrentChannel();

            if (buttonType == ButtonType.Resources || buttonType == ButtonType.Resonate || buttonType == ButtonType.MiriLix)
            {
                var newTabChannelId = "";
                var navDelegate = NavDelegate.getInstance();


                if (buttonType == ButtonType.Resonate)
                {
                    newTabChannelId = "241931";
                }
                else if (buttonType == ButtonType.MiriLix)
                {
                    newTabChannelId = "1486";
                }
                else if (buttonType == ButtonType.Resources)
                {
                    if (navDelegate.functions.customResources)
                    {
                        // With custom resources on, the first resource config entry supplies the
                        // channel id; an empty value falls through to returning the current
                        // channel.
                        newTabChannelId = navDelegate.config.resource[0].configValue;
                    }
                    else
                    {
                        newTabChannelId = "241931";
                    }
                }

                // Example: on the Resonate tab while already on channel 241931, nothing is fetched
                // and the current channel is emitted at the end.
                if (currentChannel.id != newTabChannelId && !String.IsNullOrEmpty(newTabChannelId))
                {
                    return ChannelRepository.Instance.getChannelData(newTabChannelId);
                }
            }
            else if (IsInOtherChannelPage())
            {
                return ChannelRepository.Instance.getChannelData(primaryChannel.id);
            }

            return Observable.Return(currentChannel);
        }

        /// <summary>
        /// Does nothing for null. When given a channel it saves it as current, recolours the
        /// navigation and writes it to that channel's file store.
        /// It also selects the channel's analytics tracker.
        /// </summary>
        public static void changeChannel(NavigationActivity navActivity, Channel channel)
        {
            if (channel != null)
            {
                User.saveCurrentChannel(channel);
                AnalyticsAndroid.getInstance().setCurrentAppTracker(channel.analysisTrackingId);
                navActivity.changeChannelColours();

                // also save the new channel to its local file store
                new FileStore.ChannelFileStore(channel.id).put(channel);
            }
        }

        public static void setPrimaryChannel(Channel channel)
        {
            primaryChannel = channel;
        }

        public static Boolean IsInOtherChannelPage()
        {
            return primaryChannel != null && primaryChannel.id != User.GetCurrentChannelId();
        }

        private static String getChannelPartnerId(ChannelPartner channelPartner)
        {
            // Gives the enum's numeric value as text; a member with value 3 yields "3".
            return ((int)channelPartner).ToString();
        }
    }
}
