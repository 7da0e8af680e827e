/*
 * Loads per-channel settings from the API: available functions, the system config, customised
 * messages, and the button order for two menus. Each is a cold observable that makes its GET when
 * subscribed, emits one parsed value and then completes. On failure none of them calls OnError.
 * The first two pass the parsed data through SubscriptionUtil before emitting it.
 */
using Utilities;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Newtonsoft.Json;
using DecoupledUtilities;

namespace Utilities.Api
{
    public class VodSubscriptionApi
    {
        public static IObservable<SystemFunction> getFunctions(string channelId)
        {
            return Observable.Create<SystemFunction>(observer =>
            {
                try
                {
                    var response = RestClient.GET(Constants.api + "/systemFunction/" + channelId + "?" + AppTypeConfig.getAppType());
                    // The body is parsed as a JSON array of items, and setupAppFunctions turns
                    // that list into the single SystemFunction that is emitted.
                    var appFunctionsList = JsonUtil.ParseListFromJsonArray<SystemFunctionItem>(response);
                    var appFunctionSetup = SubscriptionUtil.setupAppFunctions(appFunctionsList);

                    observer.OnNext(appFunctionSetup);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    // Exceptions that ApiExceptionVerifier recognises as API errors are dropped
                    // here without being posted; only other exceptions reach ErrorBus.
                    var isApiException = ApiExceptionVerifier.IsApiException(e);
                    if (!isApiException)
                    {
                        ErrorBus.postEvent(e);
                    }
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<SystemConfig> getConfig(string channelId)
        {
            return Observable.Create<SystemConfig>(observer =>
            {
                try
                {
                    //an empty array can be returned instead of an object,
                    //which cannot be parsed as an object,
                    //so we use {} when we see an empty array
                    var response = RestClient.GET(Constants.api + "/systemFunction/" + channelId + "/ssconfig?" + AppTypeConfig.getAppType());
                    // Only the exact text "[]" is swapped, so an empty array with whitespace
                    // inside is passed to the parser unchanged.
                    if (response == "[]")
                        response = "{}";

                    var result = JsonUtil.ParseObjectFromJson<SystemConfig>(response);
                    // Runs on the parsed config before subscribers receive it; if it throws,
                    // nothing is emitted.
                    SubscriptionUtil.setupEncryptedConfig(result);

                    observer.OnNext(result);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }
        public static IObservable<CustomisedMessage> getCustomisedMessage(string channelId)
        {
            return Observable.Create<CustomisedMessage>(observer =>
            {
                try
                {
                    // This URL has a slash before the query string, which the other URLs in this
                    // class do not.
                    var response = RestClient.GET(Constants.api + "/channel-customise/messages/" + channelId + "/?" + AppTypeConfig.getAppType());
                    var customisedMessage = JsonConvert.DeserializeObject<CustomisedMessage>(response);

                    observer.OnNext(customisedMessage);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }
        public static IObservable<List<ButtonPosition>> getButtonOrderForMainMenu(string channelId)
        {
            return Observable.Create<List<ButtonPosition>>(observer =>
            {
                try
                {
                    // The main and account button orders differ only in the orderType query value,
                    // and both deserialize to a list of ButtonPosition.
                    var response = RestClient.GET(Constants.api + "/app/button/" + channelId + "?orderType=main&" + AppTypeConfig.getAppType());
                    var buttonPositions = JsonConvert.DeserializeObject<List<ButtonPosition>>(response);

                    observer.OnNext(buttonPositions);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        public static IObservable<List<ButtonPosition>> getButtonOrderForAccount(string channelId)
        {
            return Observable.Create<List<ButtonPosition>>(observer =>
            {
                try
                {
                    var response = RestClient.GET(Constants.api + "/app/button/" + channelId + "?orderType=account&" + AppTypeConfig.getAppType());
                    var buttonPositions = JsonConvert.DeserializeObject<List<ButtonPosition>>(response);

                    observer.OnNext(buttonPositions);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }
    }
}
