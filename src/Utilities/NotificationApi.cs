/*
 * Wraps the server's notification endpoints as Rx observables: listing topics, listing and
 * removing unsubscribed topics, registering a device token and fetching recent notifications. Each
 * Observable.Create body makes its blocking REST call only when subscribed and completes before
 * Subscribe returns, so every new subscription sends the request again. Each URL ends with the
 * fragment from AppTypeConfig.getAppType() after a final "&". In these methods a failure is posted
 * to ErrorBus instead of reaching the observer through OnError.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Disposables;


namespace Utilities
{
    public static class NotificationApi
    {
        public static IObservable<List<Topic>> getNotificationTopics(string channelId)
        {
            // The request is made inside the subscribe function, so nothing goes to the server
            // until something subscribes.
            return Observable.Create<List<Topic>>(observer =>
            {
                try
                {
                    var apiResult = RestClient.GET(Constants.api + "/notification/topics?channelPartnerId="+channelId+"&" + AppTypeConfig.getAppType());

                    // The response body is parsed straight into the topic list and emitted as a
                    // single value followed by completion.
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Topic>>(apiResult);

                    observer.OnNext(result);
                    observer.OnCompleted();
                }
                catch(Exception e)
                {
                    // After an exception the observer gets neither OnError nor OnCompleted, so
                    // subscribers waiting for completion keep waiting.
                    ErrorBus.postEvent(e);
                }
                // The work is already done when this returns, so disposing the subscription has
                // nothing to cancel.
                return Disposable.Empty; 
            });
        
        }
        public static IObservable<List<UnsubscribedTopic>> getUnsubscribedNotificationTopics(string firebaseToken)
        {
            return Observable.Create<List<UnsubscribedTopic>>(observer =>
            {
                try
                {
                    var apiResult = RestClient.GET(Constants.api + "/notification/unSubscribeTopic?applicationToken="+ firebaseToken +"&" + AppTypeConfig.getAppType());

                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<UnsubscribedTopic>>(apiResult);

                    observer.OnNext(result);
                    observer.OnCompleted();
                }
                catch(Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty; 
            });
        
        }
        public static IObservable<Unit> unsubscribeFromTopic(string firebaseToken, string[] topicIds)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    // The key is repeated once per id so the server reads a list. For ids "a" and
                    // "b" the body is notificationTopicIds%5B%5D=a&notificationTopicIds%5B%5D=b.
                    // An empty array sends an empty form.
                    List<KeyValuePair<String, String>> body = new List<KeyValuePair<string, string>>();

                    for (int i = 0; i < topicIds.Length; i++)
                    {
                         body.Add(new KeyValuePair<String, String>("notificationTopicIds[]", topicIds[i]));
                    }

                    var apiResult = RestClient.POST(Constants.api + "/notification/unSubscribeTopic?applicationToken="+ firebaseToken +"&" + AppTypeConfig.getAppType(), new FormUrlEncodedContent(body));

                    // Any other status code sends the observer no notification, and no error
                    // reaches ErrorBus.
                    if(apiResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }
                }
                catch(Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty; 
            });
        
        }
        public static IObservable<Unit> sendRegistrationTokenToServer(string firebaseToken, string channelPartnerId, ProductType productType, string id = null)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    // The token and channel partner id are joined into the query string as given,
                    // with no encoding.
                    var apiLink = Constants.api + "/notification/registerApplication?applicationToken=" 
                                                + firebaseToken+ "&channelPartnerId=" + channelPartnerId + "&"
                                                + AppTypeConfig.getAppType();

                    // A null or empty id adds no user or profile parameter. With id "42",
                    // ProductType.Product adds "&userId=42", and any other product type adds
                    // "&profileId=42".
                    if(!String.IsNullOrEmpty(id))
                    {
                        if (productType == ProductType.Product)
                        {
                            apiLink = apiLink + "&userId=" + id;
                        }
                        else
                        {
                            apiLink = apiLink + "&profileId=" + id;
                        }

                    }
                    
                    // The POST sends an empty string as its body, because every value travels in
                    // the query string.
                    var apiResult = RestClient.POST(apiLink, "");

                    if(apiResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Only completion is signalled and no value is emitted, so subscribers
                        // must react in their OnCompleted handler.
                        observer.OnCompleted();
                    }
                }
                catch(Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty; 
            });
        }
        public static IObservable<List<PushNotificationNetwork>> getRecentNotificationsObservable(string firebaseToken, string channelId)
        {
            // The request is handed to the shared ApiUtil list helper together with
            // ErrorHandleType.ToErrorBus, so error handling is decided by that flag.
            return ApiUtil.GetApiCallListObservable<PushNotificationNetwork>(Constants.api + "/notification/recent?applicationToken="+ firebaseToken +"&channelPartnerId="+channelId+"&" + AppTypeConfig.getAppType(), ErrorHandleType.ToErrorBus);
        }
    }
}
