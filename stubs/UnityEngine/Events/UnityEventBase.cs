// Stand-in for UnityEngine.Events.UnityEventBase (the engine): the listeners added from code, in
// the order added; Invoke calls each of those present when it starts, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();

        internal void AddDelegate(Delegate listener)
        {
            if (listener != null)
                listeners.Add(listener);
        }

        // The last one added that equals the given delegate.
        internal void RemoveDelegate(Delegate listener)
        {
            int index = listeners.LastIndexOf(listener);
            if (index >= 0)
                listeners.RemoveAt(index);
        }

        internal void InvokeAll(Action<Delegate> call)
        {
            foreach (var listener in listeners.ToArray())
                call(listener);
        }
    }
}
