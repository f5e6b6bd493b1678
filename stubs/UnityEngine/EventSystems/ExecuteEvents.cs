// Stand-in for UnityEngine.EventSystems.ExecuteEvents (the engine's UI module): sends an event to
// the handlers of that kind on a target object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (handler, eventData) => handler.OnSubmit(eventData);

        public static EventFunction<IMoveHandler> moveHandler { get; } = (handler, eventData) => handler.OnMove((AxisEventData)eventData);

        // Calls the functor on every enabled handler of type T on the target; true when one was found.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
                return false;
            var handlers = new List<T>();
            foreach (var component in target.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                    handlers.Add(handler);
            }
            foreach (var handler in handlers)
                functor(handler, eventData);
            return handlers.Count > 0;
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (handler, eventData) => handler.OnPointerClick((PointerEventData)eventData);
    }
}
