/*
 * Holds one state value of type T, replaced via Set or changed by Update actions, with each change
 * exposed as an event and an observable.
 */
using System;

namespace SelfServiceMonitor.Infrastructure.AppState.StateModels
{
    public interface IBaseStateModel<T>
    {
        T Get();
        void Set(T newState, string actionName = null);
        void Update(params Action<T>[] actions);
        void Update(string actionName, params Action<T>[] actions);
        event EventHandler<StateChangedEventArgs<T>> StateChangedEvent;
        IObservable<StateChangedEventArgs<T>> StateChanged { get; }

    }
}
