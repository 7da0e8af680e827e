/*
 * Fetches a layout Container by id, as an observable.
 */
using System;
using System.Reactive;

namespace Utilities
{
    public interface IFlexLayoutRepository
    {
        IObservable<Container> getContainer(string id);
    }
}
