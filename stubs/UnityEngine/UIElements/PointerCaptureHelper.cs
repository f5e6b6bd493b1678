// Stand-in for UnityEngine.UIElements.PointerCaptureHelper (the engine's UI Toolkit): which element holds each pointer's capture; taking or releasing it sends PointerCaptureOutEvent / PointerCaptureEvent.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public static class PointerCaptureHelper
    {
        private static readonly Dictionary<int, IEventHandler> captures = new Dictionary<int, IEventHandler>();

        public static bool HasPointerCapture(this IEventHandler handler, int pointerId) =>
            captures.TryGetValue(pointerId, out var holder) && holder == handler;

        public static void CapturePointer(this IEventHandler handler, int pointerId)
        {
            if (handler == null || HasPointerCapture(handler, pointerId))
                return;
            ReleasePointer(pointerId, handler);
            captures[pointerId] = handler;
            using (var e = PointerCaptureEvent.GetPooled(handler, null, pointerId))
                handler.SendEvent(e);
        }

        public static void ReleasePointer(this IEventHandler handler, int pointerId)
        {
            if (HasPointerCapture(handler, pointerId))
                ReleasePointer(pointerId, null);
        }

        /// <summary>
        /// The panel argument is ignored: one static table serves every panel, whereas Unity keeps
        /// pointer captures per panel.
        /// </summary>
        public static IEventHandler GetCapturingElement(this IPanel panel, int pointerId) => captures.TryGetValue(pointerId, out var holder) ? holder : null;

        private static void ReleasePointer(int pointerId, IEventHandler next)
        {
            if (!captures.TryGetValue(pointerId, out var holder))
                return;
            captures.Remove(pointerId);
            using (var e = PointerCaptureOutEvent.GetPooled(holder, next, pointerId))
                holder.SendEvent(e);
        }
    }
}
