// Stand-in for UnityEngine.UIElements.Clickable (the engine's UI Toolkit): calls its clicked actions when the target is pressed
// and released inside it (left button), or when a button takes a navigation submit; a repeating one clicks on the press and
// then at its interval while held.
using System;

namespace UnityEngine.UIElements
{
    public class Clickable : PointerManipulator
    {
        private readonly long delay;
        private readonly long interval;
        private bool active;
        private int activePointerId = PointerId.invalidPointerId;
        private IVisualElementScheduledItem repeater;

        public Clickable(Action handler)
        {
            clicked = handler;
            activators.Add(new ManipulatorActivationFilter { button = MouseButton.LeftMouse });
        }

        public Clickable(Action handler, long delay, long interval) : this(handler)
        {
            this.delay = delay;
            this.interval = interval;
        }

        public event Action<EventBase> clickedWithEventInfo;

        public event Action clicked;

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
            Stop();
        }

        // Runs the clicked actions as a click would (a navigation submit on a button).
        internal void SimulateSingleClick(EventBase evt) => Invoke(evt);

        // The actions of a click; a repeat tick passes no event.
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
            if (interval > 0)
            {
                Invoke(evt);
                repeater = target.schedule.Execute(() => Invoke(null)).Every(interval).StartingIn(delay);
            }
            evt.StopPropagation();
        }

        private void OnPointerUp(PointerUpEvent evt)
        {
            if (!active || !CanStopManipulation(evt))
                return;
            bool repeating = repeater != null;
            Stop();
            target.ReleasePointer(activePointerId);
            if (!repeating && target.ContainsPoint(evt.localPosition))
                Invoke(evt);
            evt.StopPropagation();
        }

        private void OnPointerCancel(PointerCancelEvent evt)
        {
            if (!active)
                return;
            Stop();
            target.ReleasePointer(activePointerId);
        }

        private void OnPointerCaptureOut(PointerCaptureOutEvent evt) => Stop();

        private void Stop()
        {
            active = false;
            repeater?.Pause();
            repeater = null;
        }
    }
}
