/*
 * Runs a callback when a pointer stays down on the target for a delay without moving more than a
 * set distance. Pointer down schedules the callback; moving past the threshold, releasing or
 * cancelling pauses and drops the pending task. The callbacks are registered for the trickle-down
 * phase, so the target gets them before its children handle them.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    public class LongPressManipulator : Manipulator
    {
        private const int DefaultDelayMs = 500;
        private const float DefaultDragCancelThreshold = 10f;

        readonly Action onLongPress;
        readonly int delayMs;
        readonly float dragCancelThreshold;

        /// <summary>
        /// Null means no press is pending, so move events are ignored.
        /// </summary>
        IVisualElementScheduledItem longPressTask;
        Vector2 pointerDownPosition;

        public LongPressManipulator(Action onLongPress, int delayMs = DefaultDelayMs, float dragCancelThreshold = DefaultDragCancelThreshold)
        {
            this.onLongPress = onLongPress;
            this.delayMs = delayMs;
            this.dragCancelThreshold = dragCancelThreshold;
        }

        protected override void RegisterCallbacksOnTarget()
        {
            target.RegisterCallback<PointerDownEvent>(OnPointerDown, TrickleDown.TrickleDown);
            target.RegisterCallback<PointerMoveEvent>(OnPointerMove, TrickleDown.TrickleDown);
            target.RegisterCallback<PointerUpEvent>(OnPointerUp, TrickleDown.TrickleDown);
            target.RegisterCallback<PointerCancelEvent>(OnPointerCancel, TrickleDown.TrickleDown);
        }

        protected override void UnregisterCallbacksFromTarget()
        {
            target.UnregisterCallback<PointerDownEvent>(OnPointerDown, TrickleDown.TrickleDown);
            target.UnregisterCallback<PointerMoveEvent>(OnPointerMove, TrickleDown.TrickleDown);
            target.UnregisterCallback<PointerUpEvent>(OnPointerUp, TrickleDown.TrickleDown);
            target.UnregisterCallback<PointerCancelEvent>(OnPointerCancel, TrickleDown.TrickleDown);
        }

        void OnPointerDown(PointerDownEvent evt)
        {
            // Cancels any earlier pending press so that only one callback is ever scheduled.
            longPressTask?.Pause();
            longPressTask = null;
            longPressTask = target.schedule.Execute(onLongPress);
            longPressTask.ExecuteLater(delayMs);
            // The start point that OnPointerMove measures drift from.
            pointerDownPosition = evt.position;
        }

        void OnPointerMove(PointerMoveEvent evt)
        {
            if (longPressTask == null)
                return;
            // Straight-line distance from the press point; a move of (6, 8) is exactly 10, which
            // is not over the default threshold, so the press stays pending.
            float distance = ((Vector2)evt.position - pointerDownPosition).magnitude;
            if (distance > dragCancelThreshold)
            {
                longPressTask.Pause();
                longPressTask = null;
            }
        }

        void OnPointerUp(PointerUpEvent _)
        {
            // A release before the delay ends cancels the callback; after the delay it has already
            // run.
            longPressTask?.Pause();
            longPressTask = null;
        }

        void OnPointerCancel(PointerCancelEvent _)
        {
            longPressTask?.Pause();
            longPressTask = null;
        }
    }
}
