// Stand-in for UnityEngine.UIElements.CallbackEventHandler (the engine's UI Toolkit): keeps the callbacks registered per event
// type and phase, and calls them when an event sent through SendEvent passes this handler.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public abstract class CallbackEventHandler : IEventHandler
    {
        private sealed class Registration
        {
            public long TypeId;
            public Delegate Callback;
            public TrickleDown Phase;
            public object UserArgs;
            public bool Once;
            public bool Removed;
            public Action<EventBase, Registration> Invoke;
        }

        private List<Registration> callbacks;

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new() =>
            Add(EventBase<TEventType>.TypeId(), callback, useTrickleDown, null, false, (e, r) => ((EventCallback<TEventType>)r.Callback)((TEventType)e));

        public void RegisterCallback<TEventType, TUserArgsType>(EventCallback<TEventType, TUserArgsType> callback, TUserArgsType userArgs,
            TrickleDown useTrickleDown = TrickleDown.NoTrickleDown) where TEventType : EventBase<TEventType>, new() =>
            Add(EventBase<TEventType>.TypeId(), callback, useTrickleDown, userArgs, false,
                (e, r) => ((EventCallback<TEventType, TUserArgsType>)r.Callback)((TEventType)e, (TUserArgsType)r.UserArgs));

        // Called for the first matching event only, then unregistered.
        public void RegisterCallbackOnce<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new() =>
            Add(EventBase<TEventType>.TypeId(), callback, useTrickleDown, null, true, (e, r) => ((EventCallback<TEventType>)r.Callback)((TEventType)e));

        public void RegisterCallbackOnce<TEventType, TUserArgsType>(EventCallback<TEventType, TUserArgsType> callback, TUserArgsType userArgs,
            TrickleDown useTrickleDown = TrickleDown.NoTrickleDown) where TEventType : EventBase<TEventType>, new() =>
            Add(EventBase<TEventType>.TypeId(), callback, useTrickleDown, userArgs, true,
                (e, r) => ((EventCallback<TEventType, TUserArgsType>)r.Callback)((TEventType)e, (TUserArgsType)r.UserArgs));

        public void UnregisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new() => Remove(EventBase<TEventType>.TypeId(), callback, useTrickleDown);

        public void UnregisterCallback<TEventType, TUserArgsType>(EventCallback<TEventType, TUserArgsType> callback,
            TrickleDown useTrickleDown = TrickleDown.NoTrickleDown) where TEventType : EventBase<TEventType>, new() =>
            Remove(EventBase<TEventType>.TypeId(), callback, useTrickleDown);

        // Sends the event along its path (trickle down, target, bubble up), then runs the default actions.
        public virtual void SendEvent(EventBase e) => EventDispatcher.Dispatch(e, this);

        // Calls the callbacks that match the event's current phase.
        public virtual void HandleEvent(EventBase evt)
        {
            if (evt == null)
                return;
            switch (evt.propagationPhase)
            {
                case PropagationPhase.TrickleDown:
                    Invoke(evt, TrickleDown.TrickleDown);
                    break;
                case PropagationPhase.BubbleUp:
                    Invoke(evt, TrickleDown.NoTrickleDown);
                    break;
                case PropagationPhase.AtTarget:
                    Invoke(evt, TrickleDown.TrickleDown);
                    Invoke(evt, TrickleDown.NoTrickleDown);
                    break;
                case PropagationPhase.DefaultActionAtTarget:
                    ExecuteDefaultActionAtTarget(evt);
                    break;
                case PropagationPhase.DefaultAction:
                    ExecuteDefaultAction(evt);
                    break;
            }
        }

        public bool HasTrickleDownHandlers() => Has(TrickleDown.TrickleDown);

        public bool HasBubbleUpHandlers() => Has(TrickleDown.NoTrickleDown);

        protected virtual void ExecuteDefaultActionAtTarget(EventBase evt) { }

        protected virtual void ExecuteDefaultAction(EventBase evt) { }

        private void Add(long typeId, Delegate callback, TrickleDown phase, object userArgs, bool once, Action<EventBase, Registration> invoke)
        {
            if (callback == null)
                throw new ArgumentException("callback parameter is null");
            callbacks ??= new List<Registration>();
            foreach (var existing in callbacks)
            {
                if (!existing.Removed && existing.TypeId == typeId && existing.Phase == phase && Equals(existing.Callback, callback))
                {
                    // Registering the same callback again only updates its arguments.
                    existing.UserArgs = userArgs;
                    return;
                }
            }
            callbacks.Add(new Registration { TypeId = typeId, Callback = callback, Phase = phase, UserArgs = userArgs, Once = once, Invoke = invoke });
        }

        private void Remove(long typeId, Delegate callback, TrickleDown phase)
        {
            if (callbacks == null)
                return;
            for (int i = 0; i < callbacks.Count; i++)
            {
                var r = callbacks[i];
                if (r.TypeId == typeId && r.Phase == phase && Equals(r.Callback, callback))
                {
                    r.Removed = true;
                    callbacks.RemoveAt(i);
                    return;
                }
            }
        }

        private bool Has(TrickleDown phase)
        {
            if (callbacks == null)
                return false;
            foreach (var r in callbacks)
            {
                if (r.Phase == phase)
                    return true;
            }
            return false;
        }

        private void Invoke(EventBase evt, TrickleDown phase)
        {
            if (callbacks == null || callbacks.Count == 0)
                return;
            long typeId = evt.eventTypeId;
            foreach (var r in callbacks.ToArray())
            {
                if (evt.isImmediatePropagationStopped)
                    return;
                if (r.Removed || r.TypeId != typeId || r.Phase != phase)
                    continue;
                if (r.Once)
                    Remove(r.TypeId, r.Callback, r.Phase);
                r.Invoke(evt, r);
            }
        }
    }
}
