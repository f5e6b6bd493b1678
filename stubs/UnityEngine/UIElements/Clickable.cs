// Stand-in for UnityEngine.UIElements.Clickable (the engine's UI Toolkit): calls its clicked actions when the target is pressed and released inside it (left button), or when a button takes a navigation submit.
using System;

namespace UnityEngine.UIElements
{
    public class Clickable : PointerManipulator
    {
        private bool active;
        private int activePointerId = PointerId.invalidPointerId;

        public Clickable(Action handler)
        {
            clicked = handler;
            activators.Add(new ManipulatorActivationFilter { button = MouseButton.LeftMouse });
        }

        public Clickable(Action handler, long delay, long interval) : this(handler)
        {
        }

        public event Action<EventBase> clickedWithEventInfo;

        public event Action clicked;

        internal bool HasClickedHandlers => clicked != null || clickedWithEventInfo != null;

        protected override void RegisterCallbacksOnTarget()
        {
            target.RegisterCallback<PointerDownEvent>(OnPointerDown);
            target.RegisterCallback<PointerUpEvent>(OnPointerUp);
            target.RegisterCallback<PointerCancelEvent>(OnPointerCancel);
            target.RegisterCallback<PointerCaptureOutEvent>(OnPointerCaptureOut);
        }

        protected override void UnregisterCallbacksFromTarget()
        {
            target.UnregisterCallback<PointerDownEvent>(OnPointerDown);
            target.UnregisterCallback<PointerUpEvent>(OnPointerUp);
            target.UnregisterCallback<PointerCancelEvent>(OnPointerCancel);
            target.UnregisterCallback<PointerCaptureOutEvent>(OnPointerCaptureOut);
            active = false;
        }

        // Runs the clicked actions as a click would (a navigation submit on a button).
        internal void SimulateSingleClick(EventBase evt) => Invoke(evt);

        protected void Invoke(EventBase evt)
        {
            clicked?.Invoke();
            clickedWithEventInfo?.Invoke(evt);
        }

        private void OnPointerDown(PointerDownEvent evt)
        {
            if (active || !CanStartManipulation(evt))
                return;
            active = true;
            activePointerId = evt.pointerId;
            target.CapturePointer(evt.pointerId);
            evt.StopPropagation();
        }

        private void OnPointerUp(PointerUpEvent evt)
        {
            if (!active || !CanStopManipulation(evt))
                return;
            active = false;
            target.ReleasePointer(activePointerId);
            if (target.ContainsPoint(evt.localPosition))
                Invoke(evt);
            evt.StopPropagation();
        }

        private void OnPointerCancel(PointerCancelEvent evt)
        {
            if (!active)
                return;
            active = false;
            target.ReleasePointer(activePointerId);
        }

        private void OnPointerCaptureOut(PointerCaptureOutEvent evt) => active = false;
    }
}
