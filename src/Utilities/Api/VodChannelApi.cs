/*
 * Fetches channel data from the REST API and exposes each fetch as a cold observable. Most results
 * go straight to subscribers, and one is also cached to disk. Every URL is built by string
 * concatenation on Constants.api and includes the query fragment from AppTypeConfig.getAppType().
 * The hand-written observables run their request synchronously inside Observable.Create, so each
 * subscription makes a new GET; the last five methods hand the URL and an error policy to ApiUtil
 * instead. Among the hand-written ones, only getChannelNames passes errors to subscribers as well
 * as to ErrorBus.
 */
using Utilities;
using Utilities.FileStore;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reactive;
using System.Net;
using Utilities.Api;

namespace Utilities.Api
{
    public static class VodChannelApi
    {
        private static Dictionary<string, ChannelNetwork> channelDataCache = new Dictionary<string, ChannelNetwork>();

        public static IObservable<ChannelNetwork> getChannelDataObservable(string channelId)
        {
            // Order matters: the GET, the mapping to the presenter model and the file write all
            // finish before OnNext. The cached file is therefore already updated when subscribers
            // receive the channel, and if any step throws, nothing is emitted.
            return Observable.Create<ChannelNetwork>(observer => {
                try
                {
                    var channelNetwork = getChannelData(channelId);
                    var fileStore = new ChannelFileStore(channelId);
                    fileStore.put(ChannelMapper.NetworkToPresenter(channelNetwork));

                    observer.OnNext(channelNetwork);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    // On failure the sequence gets neither OnError nor OnCompleted, and the error
                    // is only posted to ErrorBus. An ApiException with status 404 is replaced by a
                    // fixed title and message. Any other ApiException, and any other exception, is
                    // posted as it is.
                    var error = e as ApiException;
                    if (error != null)
                    {
                        if (error.getStatusCode() == HttpStatusCode.NotFound)
                        {
                            ErrorBus.postEvent("Sorry, we encountered a problem", "Sorry we are currently unable to load this content. Please try another title.");
                        }
                        else
                        {
                            ErrorBus.postEvent(e);
                        }
                    }
                    else
                    {
                        ErrorBus.postEvent(e);
                    }
                }

                // The work is already done by the time Create returns, so there is nothing left to
                // cancel.
                return Disposable.Empty;
            });
        }

        private static ChannelNetwork getChannelData(string channelId)
        {
            JsonSerializer serializer = new JsonSerializer();
            // The response is parsed to a JObject first, so a body that is not a JSON object
            // throws here and reaches the caller's catch. The channelId goes into the path
            // unescaped.
            var JObj = JObject.Parse(RestClient.GET(Constants.api + "/channels/" + channelId + "?" + AppTypeConfig.getAppType() + "&include=contactInformation")); //Convert to JSON Object                        
            ChannelNetwork channelInfo = serializer.Deserialize<ChannelNetwork>(JObj.CreateReader());

            return channelInfo;
        }

        /// <summary>
        /// Gives list of channel for the customer (user). This will help to user message board feature more efficiently.
        /// e.g a user belongs to two church org they can keep track of both church message in one page.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static IObservable<List<SingleChannelData>> getCustomerChannelsObservable(string userId)
        {
            return Observable.Create<List<SingleChannelData>>(observer =>
            {
                try
                {
                    observer.OnNext(getCustomerChannels(userId));
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }

                return Disposable.Empty;
            });
        }


        private static List<SingleChannelData> getCustomerChannels(string userId)
        {
            JsonSerializer serializer = new JsonSerializer();
            // Two paths. When isMiriLix() is true, the user record is fetched with its channels.
            // Otherwise userId is not used at all, and a one-entry list is built from the current
            // channel.
            if (UtilitiesClass.isMiriLix())
            {
                var customerChannelsUrlAPI = Constants.api + "/users/" + userId + "?include=channels&" + AppTypeConfig.getAppType();
                var JObj = JObject.Parse(RestClient.GET(customerChannelsUrlAPI)); //Convert to JSON Object
                CustomerChannelData data = serializer.Deserialize<CustomerChannelData>(JObj.CreateReader());
                return data.channels;
            } 


            List<SingleChannelData> single = new List<SingleChannelData>();

            // User only contain one org channel for single org channel we need to get information for it
            var channelData = getChannelData(User.GetCurrentChannelId());
            if (channelData == null)
            {
                // Returns null rather than an empty list, and the observable passes that null on
                // through OnNext.
                return null;
            }

            // The colour falls back to primaryColour when menuColour is null or empty, e.g.
            // menuColour "" and primaryColour "#123456" give "#123456".
            single.Add(new SingleChannelData
            {
                id = channelData.id,
                thumb = channelData.logo,
                colour = string.IsNullOrEmpty(channelData.menuColour) ? channelData.primaryColour : channelData.menuColour
            });

            return single;
        }

        /// <summary>
        /// This method will convert domains to channel names which was configured to organisation. e.g if a user belongs to a 
        /// church org and the church org can create channels such as Friends and Youth. So in order to easily identify message from multiple
        /// channels then we need to use these methods to identify the message to channel. so we can display channel name in that case.
        /// </summary>
        /// <param name="channelIds"></param>
        /// <returns></returns>
        public static IObservable<List<ChannelNetwork>> getChannelNames(List<string> channelIds)
        {
            return Observable.Create<List<ChannelNetwork>>(observer =>
            {
                try
                {
                    observer.OnNext(fetchChannelNames(channelIds));
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    // After posting, the error is also sent to the subscriber, so its onError
                    // handler runs.
                    observer.OnError(e);
                }

                return Disposable.Empty;
            });
        }

        private static List<ChannelNetwork> fetchChannelNames(List<string> channelIds)
        {
            // Joins the ids with commas, e.g. ["a","b","c"] gives "a,b,c" and an empty list gives
            // "". The separator test uses IndexOf, which finds the first match, so a repeated id
            // in the last place gets a comma after it: ["a","b","a"] gives "a,b,a,".
            var channelStr = "";
            foreach (var channelId in channelIds)
            {
                channelStr += channelId;
                if (channelIds.IndexOf(channelId) != (channelIds.Count - 1))
                {
                    channelStr += ",";
                }
            }

            return JsonConvert.DeserializeObject<List<ChannelNetwork>>(RestClient.GET(Constants.api + "/channels/multiple?channelIds=" + channelStr + "&" + AppTypeConfig.getAppType()));
        }

        public static IObservable<List<AppBannerNao>> getBannerUrlObservable(string channelId)
        {
            return Observable.Create<List<AppBannerNao>>(observer =>
            {
                try
                {
                    observer.OnNext(getBannerUrl(channelId));
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }

                return Disposable.Empty;
            });
        }

        private static List<AppBannerNao> getBannerUrl(string channelPartnerId)
        {
            // The banner list comes from a sub-resource of the channel, and the body is
            // deserialized straight to a list with no JObject step.
            var JSONBanner = RestClient.GET(Constants.api + "/channels/" + channelPartnerId + "/banners?" + AppTypeConfig.getAppType());
            return JsonConvert.DeserializeObject<List<AppBannerNao>>(JSONBanner);
        }

        

        public static IObservable<List<OrgChannelData>> getSyvoVoChannelsObservable()
        {
            // ApiUtil makes the request with ErrorHandleType.Both as its error policy, and the
            // channelType value selects which channels the list holds.
            return ApiUtil.GetApiCallListObservable<OrgChannelData>(Constants.api + "/channels?channelType=syvovo&include=sites&" + AppTypeConfig.getAppType(), ErrorHandleType.Both);
        }

        public static IObservable<List<OrgChannelData>> getZenbeVanChannelsObservable()
        {
            return ApiUtil.GetApiCallListObservable<OrgChannelData>(Constants.api + "/channels?channelType=zenbevan&include=sites&" + AppTypeConfig.getAppType(), ErrorHandleType.Both);
        }

        public static IObservable<List<OrgChannelData>> getChurchesObservable()
        {
            return ApiUtil.GetApiCallListObservable<OrgChannelData>(Constants.api + "/channels?channelType=church&include=sites,contactinformation&" + AppTypeConfig.getAppType(), ErrorHandleType.Both);
        }

        public static IObservable<List<OrgChannelData>> getSlaveChannelsObservable(string masterChannelId)
        {
            // Lists the channels whose parentChannel is the given id; unlike the three calls
            // above, it adds no include parameter.
            return ApiUtil.GetApiCallListObservable<OrgChannelData>(Constants.api + "/channels?parentChannel=" + masterChannelId + "&" + AppTypeConfig.getAppType(), ErrorHandleType.Both);
        }

        public static IObservable<OrgChannelData> getOrgSiteDataObservable(string channelId)
        {
            // Fetches one channel with its sites, using ErrorHandleType.ToErrorBus rather than
            // Both.
            return ApiUtil.GetApiCallObservable<OrgChannelData>(Constants.api + "/channels/" + channelId + "?include=sites&" + AppTypeConfig.getAppType(), ErrorHandleType.ToErrorBus);
        }
    }
}
