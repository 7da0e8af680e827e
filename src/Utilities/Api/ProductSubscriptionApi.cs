/*
 * Loads a channel's app setup from the API: its system functions, its system configuration, and
 * the button order for the main menu and for the account screen. Each method builds a URL from the
 * channel id and the app type, performs a blocking GET when the observable is subscribed,
 * deserialises the JSON body, emits one value and completes. Failures at any step are posted to
 * ErrorBus and are not passed to OnError.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;
using System.Reactive.Disposables;

namespace Utilities.Api
{
    public static class ProductSubscriptionApi
    {
        public static IObservable<SystemFunction> getFunctions(string channelId)
        {
            return Observable.Create<SystemFunction>(observer =>
            {
                try
                {
                    var url = Constants.api + "/systemFunction/" + channelId + "?" + AppTypeConfig.getAppType();
                    var result = RestClient.GET(url, 4);
                    // The server returns a flat list of items, and
                    // SubscriptionUtil.setupAppFunctions turns it into the single SystemFunction
                    // that is emitted.
                    var functions = JsonConvert.DeserializeObject<List<SystemFunctionItem>>(result);
                    var sf = SubscriptionUtil.setupAppFunctions(functions);
                    observer.OnNext(sf);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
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
                    // Same path as getFunctions plus "/config", so channel 7 requests
                    // /systemFunction/7/config?<app type>.
                    var url = Constants.api + "/systemFunction/" + channelId + "/config?" + AppTypeConfig.getAppType();
                    var result = RestClient.GET(url, 4);
                    var config = JsonConvert.DeserializeObject<SystemConfig>(result);
                    observer.OnNext(config);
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
                    // getButtonOrderForMainMenu and getButtonOrderForAccount differ only in
                    // orderType, "main" here and "account" below. The app type follows an '&'
                    // because the query already holds a parameter.
                    var url = Constants.api + "/app/button/" + channelId + "?orderType=main&" + AppTypeConfig.getAppType();
                    var result = RestClient.GET(url, 4);
                    var buttons = JsonConvert.DeserializeObject<List<ButtonPosition>>(result);
                    observer.OnNext(buttons);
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
                    var url = Constants.api + "/app/button/" + channelId + "?orderType=account&" + AppTypeConfig.getAppType();
                    var result = RestClient.GET(url, 4);
                    var buttons = JsonConvert.DeserializeObject<List<ButtonPosition>>(result);
                    observer.OnNext(buttons);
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
