// Stand-in for the engine's UI Toolkit pointer follow-ups (internal to the engine): after a pointer event has been dispatched,
// the mouse pointer's MouseDown/Move/UpEvent is sent to the same target, and a release on the element that was pressed sends
// a ClickEvent.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    internal static class PointerDispatch
    {
        private static readonly Dictionary<int, IEventHandler> pressed = new Dictionary<int, IEventHandler>();

        public static void AfterDown(PointerDownEvent e)
        {
            pressed[e.pointerId] = e.target;
            if (e.pointerId == PointerId.mousePointerId)
                Send(MouseDownEvent.GetPooled(e), e.target);
        }

        public static void AfterMove(PointerMoveEvent e)
        {
            if (e.pointerId == PointerId.mousePointerId)
                Send(MouseMoveEvent.GetPooled(e), e.target);
        }

        public static void AfterUp(PointerUpEvent e)
        {
            if (e.pointerId == PointerId.mousePointerId)
                Send(MouseUpEvent.GetPooled(e), e.target);
            if (pressed.TryGetValue(e.pointerId, out var down))
            {
                pressed.Remove(e.pointerId);
                if (down == e.target)
                    Send(ClickEvent.GetPooled(e), e.target);
            }
        }

        private static void Send(EventBase e, IEventHandler target)
        {
            using (e)
            {
                e.target = target;
                EventDispatcher.Dispatch(e, target);
            }
        }
    }
}
