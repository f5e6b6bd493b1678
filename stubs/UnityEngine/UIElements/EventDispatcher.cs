// Stand-in for the engine's UI Toolkit event dispatch (internal to the engine): sends an event along the target's parent chain,
// trickling down from the root, at the target, then bubbling up, and runs the target's default actions.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    internal static class EventDispatcher
    {
        public static void Dispatch(EventBase evt, IEventHandler handler)
        {
            if (evt == null || handler == null)
                return;
            evt.target ??= handler;
            evt.OnTargetSet();
            evt.dispatch = true;

            // The path takes every parent with no check of enabled state, while the engine does
            // not deliver input events to disabled elements, so this stub can run callbacks on
            // elements that the engine would skip.
            var path = new List<CallbackEventHandler>();
            if (evt.target is VisualElement element)
            {
                for (var ancestor = element.hierarchy.parent; ancestor != null; ancestor = ancestor.hierarchy.parent)
                    path.Add(ancestor);
            }

            try
            {
                if (evt.tricklesDown)
                {
                    evt.propagationPhase = PropagationPhase.TrickleDown;
                    for (int i = path.Count - 1; i >= 0 && !evt.isPropagationStopped; i--)
                    {
                        evt.currentTarget = path[i];
                        path[i].HandleEvent(evt);
                    }
                }

                if (!evt.isPropagationStopped)
                {
                    evt.propagationPhase = PropagationPhase.AtTarget;
                    evt.currentTarget = evt.target;
                    evt.target.HandleEvent(evt);
                }

                if (evt.bubbles)
                {
                    evt.propagationPhase = PropagationPhase.BubbleUp;
                    for (int i = 0; i < path.Count && !evt.isPropagationStopped; i++)
                    {
                        evt.currentTarget = path[i];
                        path[i].HandleEvent(evt);
                    }
                }

                if (!evt.isDefaultPrevented)
                {
                    evt.currentTarget = evt.target;
                    evt.propagationPhase = PropagationPhase.DefaultActionAtTarget;
                    evt.target.HandleEvent(evt);
                    evt.propagationPhase = PropagationPhase.DefaultAction;
                    evt.target.HandleEvent(evt);
                }
            }
            finally
            {
                evt.propagationPhase = PropagationPhase.None;
                evt.currentTarget = null;
                evt.dispatch = false;
            }
            evt.PostDispatch();
        }
    }
}
