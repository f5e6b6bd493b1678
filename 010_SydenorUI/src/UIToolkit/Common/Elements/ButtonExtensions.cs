/*
 * Attaches click callbacks to UI Toolkit buttons and elements, and adds a "soft disabled" state
 * that blocks those callbacks through a USS class instead of the element's real enabled state.
 * Each Button overload does the same setup. It tags the button as supporting soft disabling and
 * drops any previous clickable. If a callback exists, it installs a Clickable on mobile or a
 * MouseClickable elsewhere. The callback is wrapped in a guard that checks the disabled class,
 * fires analytics when a name is given, and then runs. SetSoftEnabled switches that class and the
 * picking mode, and IsSoftEnabled reads the class back.
 */
using System;
using System.Threading.Tasks;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    public static class ButtonExtensions
    {
        /// <summary>
        /// SetSoftEnabled checks for this tag and logs a warning when it is asked to disable an
        /// element that lacks it.
        /// </summary>
        private const string SoftDisableSupportTag = "support-soft-disabling";
        private const string DisabledUssClass = "disabled";
        public static void Clicked(this Button me, Action callback, string analyticsName = null)
        {
            me.AddToClassList(SoftDisableSupportTag);
            // Clearing first means a null callback leaves the button with no click handling at
            // all, and calling this again replaces the earlier binding instead of adding to it.
            me.clickable = null;
            if (callback == null) return;
            // Picking is set back to Position, which SetSoftEnabled switches to Ignore while an
            // element is disabled.
            me.SetPickingModeRecursive(PickingMode.Position);
            Action clickedAction = () =>
            {
                // The class is checked when the click happens, so soft enabling or disabling later
                // takes effect without binding the callback again.
                if (me.ClassListContains(DisabledUssClass)) return;

                if (!string.IsNullOrEmpty(analyticsName))
                    me.FireAnalytics(analyticsName);
                callback?.Invoke();
            };

            if (Platform.IsMobile)
            {
                me.clickable = new Clickable(clickedAction);
                return;
            }

            me.clickable = new MouseClickable(clickedAction);
        }

        public static void Clicked(this Button me, Action callback, Func<string> analyticsNameFunc)
        {
            me.AddToClassList(SoftDisableSupportTag);
            me.clickable = null;
            if (callback == null) return;
            me.SetPickingModeRecursive(PickingMode.Position);
            Action clickedAction = () =>
            {
                if (me.ClassListContains(DisabledUssClass)) return;

                // The name function runs on every click, so the analytics name can reflect current
                // state. A null function or an empty result skips analytics.
                var analyticsName = analyticsNameFunc?.Invoke();
                if (!string.IsNullOrEmpty(analyticsName))
                    me.FireAnalytics(analyticsName);
                callback?.Invoke();
            };

            if (Platform.IsMobile)
            {
                me.clickable = new Clickable(clickedAction);
                return;
            }

            me.clickable = new MouseClickable(clickedAction);
        }

        public static void Clicked(this Button me,
            Action callback,
            TimeSpan repeatDelay,
            TimeSpan repeatInterval,
            string analyticsName = null)
        {
            // The same callback handles both the first press and every repeat tick.
            me.Clicked(callback, callback, repeatDelay, repeatInterval, analyticsName);
        }

        public static void Clicked(this Button me,
            Action callback,
            Action repeatedCallback,
            TimeSpan repeatDelay,
            TimeSpan repeatInterval,
            string analyticsName = null)
        {
            me.AddToClassList(SoftDisableSupportTag);
            me.clickable = null;
            // This returns early only when both callbacks are null. If just one is null, its phase
            // still fires analytics but invokes nothing.
            if (callback == null && repeatedCallback == null) return;
            me.SetPickingModeRecursive(PickingMode.Position);
            Action clickedAction = () =>
            {
                if (me.ClassListContains(DisabledUssClass)) return;

                if (!string.IsNullOrEmpty(analyticsName))
                    me.FireAnalytics(analyticsName);
                callback?.Invoke();
            };
            // Analytics fires on every repeat tick as well as on the first press.
            Action repeatedAction = () =>
            {
                if (me.ClassListContains(DisabledUssClass)) return;

                if (!string.IsNullOrEmpty(analyticsName))
                    me.FireAnalytics(analyticsName);
                repeatedCallback?.Invoke();
            };

            if (Platform.IsMobile)
            {
                me.clickable = new Clickable(() => { }, // Just use here invalid callback, we'll set our own below 
                    (long)repeatDelay.TotalMilliseconds,
                    (long)repeatInterval.TotalMilliseconds);
                // The handler treats a null event as a repeat tick and any non-null event as the
                // first click, and routes to the matching wrapper.
                me.clickable.clickedWithEventInfo += evt =>
                {
                    if (evt == null)
                    {
                        repeatedAction?.Invoke();
                    }
                    else
                    {
                        clickedAction?.Invoke();
                    }
                };
                return;
            }

            // On desktop, both wrappers and both timings go directly to MouseClickable.
            me.clickable = new MouseClickable(clickedAction, repeatedAction, repeatDelay, repeatInterval);
        }
        
        public static void AsyncClicked(this Button me, Func<Task> asyncCallback, string analyticsName = null)
        {
            me.AddToClassList(SoftDisableSupportTag);
            me.clickable = null;
            if (asyncCallback == null)
                return;
            me.SetPickingModeRecursive(PickingMode.Position);
            Action clickedAction = () =>
            {
                if (me.ClassListContains(DisabledUssClass)) return;

                if (!string.IsNullOrEmpty(analyticsName))
                    me.FireAnalytics(analyticsName);

                LoadingSpinner spinner = null;
                // A spinner is only used when the button has an icon image. An existing
                // LoadingSpinner child is reused; otherwise one is created on the button.
                if (!me.iconImage.IsEmpty())
                    spinner = me.Q<LoadingSpinner>() ?? LoadingSpinner.CreateOnButton(me);

                // The wrapper is a plain Action and cannot await, so the task is handed to the
                // spinner and to AsyncCall, and the handler returns at once.
                var task = asyncCallback.Invoke();
                spinner?.ShowUpUntil(task, me);
                task.AsyncCall();
            };

            if (Platform.IsMobile)
            {
                me.clickable = new Clickable(clickedAction);
                return;
            }

            me.clickable = new MouseClickable(clickedAction);
        }
        
        public static void AsyncClicked(this Button me, Func<Task> asyncCallback, Func<string> analyticsNameFunc)
        {
            me.AddToClassList(SoftDisableSupportTag);
            me.clickable = null;
            if (asyncCallback == null)
                return;
            me.SetPickingModeRecursive(PickingMode.Position);
            Action clickedAction = () =>
            {
                if (me.ClassListContains(DisabledUssClass)) return;

                // Unlike the string overload, analytics fires whenever the function is non-null,
                // even if it returns null or an empty name.
                if (analyticsNameFunc != null)
                    me.FireAnalytics(analyticsNameFunc());

                LoadingSpinner spinner = null;
                if (!me.iconImage.IsEmpty())
                    spinner = me.Q<LoadingSpinner>() ?? LoadingSpinner.CreateOnButton(me);

                var task = asyncCallback.Invoke();
                spinner?.ShowUpUntil(task, me);
                task.AsyncCall();
            };

            if (Platform.IsMobile)
            {
                me.clickable = new Clickable(clickedAction);
                return;
            }

            me.clickable = new MouseClickable(clickedAction);
        }

        /// <summary>
        /// This overload adds no soft-disable tag and no disabled check. It adds a manipulator
        /// instead of replacing the clickable, so calling it twice stacks two handlers.
        /// </summary>
        public static void Clicked(this VisualElement me, Action callback, string analyticsName = null)
        {
            if (callback == null) return;
            Action clickAction = () =>
            {
                if (!string.IsNullOrEmpty(analyticsName))
                    me.FireAnalytics(analyticsName);
                callback?.Invoke();
            }; 
            if (Platform.IsMobile)
            {
                me.AddManipulator(new TouchClickManipulator(clickAction));
                return;
            }

            me.AddManipulator(new MouseClickable(clickAction));
        }

        public static void SetSoftEnabled(this VisualElement me, bool enabled)
        {
            // Returns early when the element is already in the requested state. For example, with
            // enabled=true and no disabled class, false == false, so nothing changes.
            if (me.ClassListContains(DisabledUssClass) == !enabled) return;
            // The warning only applies when disabling. Enabling an untagged element goes ahead
            // silently.
            if (!enabled && !me.ClassListContains(SoftDisableSupportTag))
            {
                Debug.LogWarning("Trying to soft-disable button that doesn't support it. Click action won't be suppressed! " +
                                 "Use ButtonExtensions.Clicked or ButtonExtensions.AsyncClickedfunctions instead of Button.clicked to assign a callback. " +
                                 $"Button: {me.PrintPath()}");
            }
            me.EnableInClassList(DisabledUssClass, !enabled);
            // Picking is set only on this element, not on its children.
            me.pickingMode = enabled ? PickingMode.Position : PickingMode.Ignore;
        }
        
        public static bool IsSoftEnabled(this Button me) => !me.ClassListContains(DisabledUssClass);
    }
}
