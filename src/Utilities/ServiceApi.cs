/*
 * Collects service times for a list of sites by requesting each site in turn and emitting one
 * combined list.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;

namespace Utilities
{
    public static class ServiceApi
    {
        public static IObservable<List<ServiceTime>> getChurchServicesObservable(List<OrgSite> sites)
        {
            return Observable.Create<List<ServiceTime>>(observer =>
            {
                try
                {
                    var list = new List<ServiceTime>();
                    // Sites are fetched one after another in list order. An empty list emits an
                    // empty result. A failure for any site discards everything gathered so far and
                    // only posts to the error bus, with no completion.
                    foreach (OrgSite site in sites)
                    {
                        list.AddRange(getServiceTimes(site.id));
                    }

                    observer.OnNext(list);
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }

        static List<ServiceTime> getServiceTimes(string siteId)
        {
            var servicesString = RestClient.GET(Constants.api + "/event/siteService?siteId=" + siteId + "&" + AppTypeConfig.getAppType(), RetryAttempt.Once);
            // If parsing returns null, AddRange in the caller throws ArgumentNullException, which
            // then goes to the error bus.
            return JsonUtil.ParseListFromJsonArray<ServiceTime>(servicesString);
        }
    }
}
