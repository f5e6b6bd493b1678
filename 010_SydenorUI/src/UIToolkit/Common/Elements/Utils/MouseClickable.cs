/*
 * Turns pointer presses and navigation submits on the target element into click callbacks, and can
 * repeat a callback while the press is held. A pointer down on the target, or on a non-focusable
 * direct child, starts tracking: it sets the active pseudo-state, listens for pointer moves
 * through InputController and starts the repeat timer. Releasing while tracking fires OnClick,
 * while moving too far, a pointer cancel, losing capture or detaching ends tracking with no click.
 * A submit fires OnClick at once and keeps repeating while submit stays pressed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
    /// <summary>
    ///     Adds an action to be invoked repeatedly
    /// </summary>
    public class MouseClickable : Clickable
    {
        private const float ClickMoveTolerance = 25f;
        /// <summary>
        /// Repeating is on only with a repeat callback and both timings above zero; SetUpRepeat
        /// truncates them to whole milliseconds, so a 0.5 ms delay becomes 0 and turns repeating
        /// off.
        /// </summary>
        private bool RepeatedAction => OnRepeatedClick != null && delay > 0 && interval > 0;

        public Action<Vector2> OnClick { get; set; }
        public Action OnRepeatedClick { get; set; }
        bool tracking;
        IVisualElementScheduledItem repeatScheduler;
        IVisualElementScheduledItem submitRepeatScheduler;
        long delay;
        long interval;

        public MouseClickable(Action clickAction) : base(null)
        {
            OnClick = _ => { clickAction?.Invoke(); };
        }

        public MouseClickable(Action clickAction, Action repeatedClickAction, TimeSpan repeatDelay,
            TimeSpan repeatInterval) : base(null)
        {
            OnClick = _ => { clickAction?.Invoke(); };
            OnRepeatedClick = repeatedClickAction;
            SetUpRepeat(repeatDelay, repeatInterval);
        }

        public void SetUpRepeat(TimeSpan repeatDelay, TimeSpan repeatInterval)
        {
            delay = (long)repeatDelay.TotalMilliseconds;
            interval = (long)repeatInterval.TotalMilliseconds;
            // Pausing and dropping the pointer repeat timer makes the next pointer down build a
            // new one with the new delay and interval instead of reusing the old timing.
            if (repeatScheduler == null) return;
            repeatScheduler.Pause();
            repeatScheduler = null;
        }

        protected override void RegisterCallbacksOnTarget()
        {
            target.RegisterCallback<PointerDownEvent>(OnPointerDownInternal);
            target.RegisterCallback<PointerUpEvent>(OnPointerUpInternal);
            target.RegisterCallback<PointerCancelEvent>(OnPointerCancelInternal);
            target.RegisterCallback<PointerCaptureOutEvent>(OnPointerCaptureOutInternal);
            target.RegisterCallback<NavigationSubmitEvent>(OnNavigationSubmitInternal);
            target.RegisterCallback<BlurEvent>(OnBlurInternal);
        }

        protected override void UnregisterCallbacksFromTarget()
        {
            // Cancelling first, while target is still set, clears the active pseudo-state and
            // removes the PointMove handler from InputController.
            CancelTracking();

            target.UnregisterCallback<PointerDownEvent>(OnPointerDownInternal);
            target.UnregisterCallback<PointerUpEvent>(OnPointerUpInternal);
            target.UnregisterCallback<PointerCancelEvent>(OnPointerCancelInternal);
            target.UnregisterCallback<PointerCaptureOutEvent>(OnPointerCaptureOutInternal);
            target.UnregisterCallback<NavigationSubmitEvent>(OnNavigationSubmitInternal);
            target.UnregisterCallback<BlurEvent>(OnBlurInternal);
            base.UnregisterCallbacksFromTarget();
        }

        private void OnPointerDownInternal(PointerDownEvent e)
        {
            // A second press is ignored while one is already tracked.
            if (tracking) return;

            var isCurrentTargetOrHasFocusableAncestor = false;
            if (e.target != target)
            {
                // Only direct children of the target count, and only ones that cannot take focus
                // themselves; a press on a deeper descendant starts nothing.
                if (e.target is VisualElement ve
                    && !ve.focusable
                    && target.Children().Any(x => x == e.target))
                {
                    isCurrentTargetOrHasFocusableAncestor = true;
                }
            }
            else
                isCurrentTargetOrHasFocusableAncestor = true;

            if (!isCurrentTargetOrHasFocusableAncestor) return;

            InputController.Instance.PointMove += PointMoved;
            tracking = true;

            target.SetActivePseudoState(true);

            // Negative infinity marks that no pointer position could be read, and PointMoved then
            // allows no movement tolerance.
            nativeDownPointerPosition = Pointer.current?.position?.ReadValue() ?? Vector2.negativeInfinity;

            if (RepeatedAction)
            {
                // The first press creates the timer; later presses reschedule the existing item to
                // fire after the delay again, keeping its interval.
                if (repeatScheduler == null)
                    repeatScheduler = target.schedule.Execute(OnTimer).Every(interval).StartingIn(delay);
                else
                    repeatScheduler.ExecuteLater(delay);
            }
        }

        private void OnTimer()
        {
            // Ticks that arrive after tracking has ended do nothing.
            if (tracking) OnRepeatedClick?.Invoke();
        }

        private void OnSubmitTimer()
        {
            // A submit has no release event to stop the timer, so each tick polls the submit input
            // and the timer pauses itself once it is released.
            if (!InputController.Instance.SubmitIsPressed())
            {
                submitRepeatScheduler?.Pause();
                return;
            }

            OnRepeatedClick?.Invoke();
        }

        Vector2 nativeDownPointerPosition = Vector2.negativeInfinity;

        private void PointMoved()
        {
            var curPointerPosition = Pointer.current?.position?.ReadValue() ?? Vector2.negativeInfinity;
            // Small moves are tolerated only when both positions were read; otherwise any move
            // ends tracking. Pressed at (100,100) and now at (115,110) is about 18 units away and
            // keeps tracking, while (120,120) is about 28 away and cancels.
            if (nativeDownPointerPosition != Vector2.negativeInfinity
                && curPointerPosition != Vector2.negativeInfinity)
            {
                //We do not cancel the drag on small moves (shakiness)
                if ((curPointerPosition - nativeDownPointerPosition).magnitude < ClickMoveTolerance) return;
            }

            CancelTracking();
        }

        private void CancelTracking()
        {
            // The tracking flag makes every call after the first do nothing.
            if (!tracking) return;
            if (InputController.Instance != null) InputController.Instance.PointMove -= PointMoved;
            target?.SetActivePseudoState(false);
            tracking = false;
            if (RepeatedAction) repeatScheduler?.Pause();
        }

        private void OnPointerUpInternal(PointerUpEvent e)
        {
            if (!tracking) return;
            // Tracking ends before the click fires, which stops the repeat timer and clears the
            // pseudo-state; after a held press with repeats, the release still fires one OnClick.
            CancelTracking();
            OnClick?.Invoke(e.localPosition);
        }

        private void OnPointerCancelInternal(PointerCancelEvent _) => CancelTracking();

        private void OnPointerCaptureOutInternal(PointerCaptureOutEvent _) => CancelTracking();

        private void OnBlurInternal(BlurEvent _) => submitRepeatScheduler?.Pause();

        private void OnNavigationSubmitInternal(NavigationSubmitEvent e)
        {
            //Click Pseudoclass simulation
            SimulateClickPseudoClass();

            // A submit has no pointer position, so OnClick receives Vector2.zero; stopping
            // propagation keeps ancestors from handling the same submit.
            OnClick?.Invoke(Vector2.zero);
            e.StopPropagation();

            if (RepeatedAction)
            {
                if (submitRepeatScheduler == null)
                    submitRepeatScheduler = target.schedule.Execute(OnSubmitTimer).Every(interval).StartingIn(delay);
                else
                    submitRepeatScheduler.ExecuteLater(delay);
            }
        }

        //Special case for collection elements: the Clickable is not properly receiving the pointer events
        //since the item is a separate visual element hierarchy
        private void SimulateClickPseudoClass()
        {
            // Capturing the element makes both scheduled lambdas act on the element that got the
            // submit; the pseudo-state is set on the next scheduler pass and cleared about 100 ms
            // later.
            var currentTarget = target;
            if (currentTarget == null) return;
            var schedule = currentTarget.schedule;
            schedule.Execute(() =>
            {
                if (currentTarget == null) return;
                currentTarget.SetActivePseudoState(true);
            }).ExecuteLater(0);
            schedule.Execute(() =>
            {
                if (currentTarget == null) return;
                currentTarget.SetActivePseudoState(false);
            }).ExecuteLater(100);
        }
    }
}
