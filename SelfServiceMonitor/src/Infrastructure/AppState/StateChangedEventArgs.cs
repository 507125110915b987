/*
 * Event data for a state change: the state after the change and, when given, the action that made
 * it; otherwise ActionName is null.
 */
using System;

namespace SelfServiceMonitor.Infrastructure.AppState
{
    public class StateChangedEventArgs<T> : EventArgs
    {
        public T State { get; }
        public string ActionName { get; }

        public StateChangedEventArgs(T state, string actionName = null)
        {
            State = state;
            ActionName = actionName;
        }
    }
}
