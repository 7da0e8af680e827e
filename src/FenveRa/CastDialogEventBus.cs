/*
 * Process-wide event bus for CastMediaModel values. postEvent pushes into a synchronized subject,
 * so posts from several threads are serialized, and subscribers receive only events posted after
 * they subscribe.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace FenveRa
{
    public static class CastDialogEventBus
    {
        static readonly ISubject<CastMediaModel> bus = Subject.Synchronize(new Subject<CastMediaModel>());

        public static void postEvent(CastMediaModel model)
        {
            bus.OnNext(model);
        }

        public static IDisposable subscribe(IObserver<CastMediaModel> obsvr)
        {
            return bus.OfType<CastMediaModel>()
            .Subscribe(obsvr);
        }

    }
}
