/*
 * Lazily creates one shared repository that serves flex-layout containers. With connectivity it
 * defers to FlexLayoutApi; otherwise it emits a single null container and completes, so
 * subscribers must handle null.
 */
using System;
using System.Reactive.Linq;

namespace Utilities
{
    public class FlexLayoutRepository : IFlexLayoutRepository
    {
        private static FlexLayoutRepository instance;

        public static FlexLayoutRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FlexLayoutRepository();
                }
                return instance;
            }
        }

        public IObservable<Container> getContainer(string id)
        {
            if (InternetCheck.hasInternet()) {
                return FlexLayoutApi.getContainerObs (id);
            } else {
            return Observable.Return<Container>(null);
            }
        }
    }
}
