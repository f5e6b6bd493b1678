// Stand-in for UnityEngine.UIElements.EventBase (the engine's UI Toolkit): an event's target, phase, propagation flags and time.
using System;

namespace UnityEngine.UIElements
{
    public abstract class EventBase : IDisposable
    {
        private static long lastTypeId;
        private IEventHandler targetHandler;

        protected EventBase()
        {
            Init();
        }

        public abstract long eventTypeId { get; }

        public long timestamp { get; private set; }

        public bool bubbles { get; protected set; }

        public bool tricklesDown { get; protected set; }

        public IEventHandler target
        {
            get => targetHandler;
            set => targetHandler = value;
        }

        public IEventHandler currentTarget { get; internal set; }

        public PropagationPhase propagationPhase { get; internal set; }

        public bool isPropagationStopped { get; private set; }

        public bool isImmediatePropagationStopped { get; private set; }

        public bool isDefaultPrevented { get; private set; }

        public bool dispatch { get; internal set; }


        public void StopPropagation() => isPropagationStopped = true;

        public void StopImmediatePropagation()
        {
            isPropagationStopped = true;
            isImmediatePropagationStopped = true;
        }

        public void PreventDefault() => isDefaultPrevented = true;

        public abstract void Dispose();

        protected internal static long RegisterEventType() => System.Threading.Interlocked.Increment(ref lastTypeId);

        protected virtual void Init()
        {
            timestamp = (long)(Time.realtimeSinceStartup * 1000f);
            targetHandler = null;
            currentTarget = null;
            propagationPhase = PropagationPhase.None;
            isPropagationStopped = false;
            isImmediatePropagationStopped = false;
            isDefaultPrevented = false;
            dispatch = false;
            bubbles = false;
            tricklesDown = false;
        }

        // Called once the event has passed its whole path, for the follow-up events the panel sends.
        internal virtual void PostDispatch() { }

        // Lets a subclass set where the event points, such as a pointer event's position in the target.
        internal virtual void OnTargetSet() { }
    }
}
