using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DecoupledUtilities;
using Newtonsoft.Json;
using static Utilities.Constants;

namespace Utilities
{
    public static class FlexLayoutApi
    {
        /// <summary>
        /// Keeps containers by id for the life of the process; nothing here removes entries.
        /// </summary>
        private static Dictionary<string, Container> cache = new Dictionary<string, Container>();

        public static IObservable<Container> getContainerObs(string id)
        {
            return Observable.Create<Container>(observer =>
            {
                try
                {
                    // The lock keeps another subscriber from adding the same id in the meantime.
                    lock (cache)
                    {
                        if(!cache.ContainsKey(id))
                        {
                            var container = getContainer(id);
                            cache.Add(id, container);
                        }
                        // Emits one value and never completes; any error goes to the error bus, not to
                        // the observer.
                        observer.OnNext(cache[id]);
                    }
                }
                catch (ArgumentException)
                {
                    //Ignore if there is no container for the given id
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                }
                return Disposable.Empty;
            });
        }
        private static Container getContainer(string id)
        {
            // The app type query part comes from AppTypeConfig and is appended after an ampersand.
            string url = api + "/dy-page/checkPage?seasonId="+id + "&" + AppTypeConfig.getAppType();
            var json = RestClient.GET(url, CachingStrategy.NetworkOrFail);
            return JsonConvert.DeserializeObject<Container>(json);
        }
    }
}
