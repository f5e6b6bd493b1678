/*
 * Owns the toast layer. On Awake it adds a UIDocument with its own copy of the panel settings,
 * sorted at the toast screen order and rescaled when the dashboard scaling changes, and finds the
 * container. The queue is what decides whether a toast counts as shown. ShowToast enqueues the
 * toast, adds its element with a short fade-in and schedules auto-hide. HideToast rebuilds the
 * queue without the toast before fading it out. Toasts sharing an Id are dropped from the queue
 * and the hierarchy immediately, with no fade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.Logging;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.UI.Controller;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;

namespace Sydenor.UI.UIToolkit.Toasts
{
    public class ToastController : MonoBehaviourWithLog
    {
        VisualElement Root => document.rootVisualElement;
        /// <summary>
        /// Replaced by a rebuilt queue whenever toasts are removed, since removals can come from
        /// the middle.
        /// </summary>
        Queue<Toast> toasts = new();
        UIDocument document;
        VisualElement toastContainer;

        void Awake()
        {
            document = gameObject.AddComponent<UIDocument>();
            CreatePanelSettings();
            document.visualTreeAsset = UitkScreensManager.ToastContainer;
            toastContainer = Root.AssertQ("Container");
        }

        public void ShowToast(Toast toast, TimeSpan? hideTimeout = null, bool hideDuplicates = true)
        {
            // Showing the same instance twice does nothing, including no new timeout.
            if (toasts.Contains(toast))
            {
                log.Info("Toast {Id} is already displayed", toast.Id);
                return;
            }

            if (hideDuplicates)
            {
                HideDuplicates(toast.Id);
            }

            toasts.Enqueue(toast);

            var ve = toast.Root;
            ve.AddToClassList("fade");
            toastContainer.Add(ve);
            // Removing the class a moment after the element is added lets the change out of the
            // faded state play as a transition.
            ve.schedule.Execute(() => ve.RemoveFromClassList("fade")).StartingIn(10);
            
            ScheduleRemove(toast, hideTimeout);
        }

        public void HideToast(Toast toast)
        {
            if (!toasts.Contains(toast))
            {
                return;
            }

            // The toast leaves the queue before fading, so IsShown is already false during the 300
            // ms fade-out.
            toasts = new Queue<Toast>(toasts.Where(x => x != toast).ToList());
            FadeOutAndRemove(toast);
        }

        public void HideToasts(string toastId)
        {
            HideDuplicates(toastId);
        }

        public bool IsShown(Toast toast)
        {
            return toasts.Contains(toast);
        }

        public bool IsShown(string toastId)
        {
            return toasts.Any(x => x.Id == toastId);
        }

        public void SetBottomMargin(float bottomMargin)
        {
            toastContainer.style.marginBottom = bottomMargin;
        }

        public void ResetBottomMargin()
        {
            toastContainer.style.marginBottom = 0;
        }

        private void HideDuplicates(string toastId)
        {
            var duplicates = toasts.Where(x => x.Id == toastId).ToList();
            toasts = new Queue<Toast>(toasts.Where(x => x.Id != toastId).ToList());
            // Duplicates are removed from the hierarchy directly, so they disappear without the
            // fade that HideToast uses.
            duplicates.ForEach(x => x.Root.RemoveFromHierarchy());
        }

        private void ScheduleRemove(Toast toast, TimeSpan? hideTimeout)
        {
            // Precedence is the call's timeout, then the toast's Timeout, then the 6 s default.
            // For example, Show() on a toast with a null Timeout hides it after 6000 ms, while
            // TimeSpan.Zero keeps it until hidden explicitly.
            var delay = hideTimeout ?? toast.Timeout ?? Toast.DefaultHideTimeout;
            if (delay.TotalMilliseconds <= 0)
            {
                return;
            }

            // If the toast was already hidden by then, HideToast returns early because it is no
            // longer queued.
            toast.Root.schedule.Execute(() => HideToast(toast)).StartingIn((long)delay.TotalMilliseconds);
        }

        private void FadeOutAndRemove(Toast toast)
        {
            toast.Root.EnableInClassList("fade", true);
            // Waits 300 ms so the fade class can take effect before the element is detached.
            toast.Root.schedule.Execute(toast.Root.RemoveFromHierarchy).StartingIn(300);
        }

        void CreatePanelSettings()
        {
            var panelSettings = Object.Instantiate(UitkScreensManager.Instance.PanelSettings);
            panelSettings.sortingOrder = (float)ScreenOrder.Toasts;
            // Applied once now and again on every scaling change, so the toast panel follows
            // dashboard scaling.
            Scaler.OnScalingChanged += () => { Scaler.ApplyScaling(panelSettings, Scaler.DashboardScaling); };
            Scaler.ApplyScaling(panelSettings, Scaler.DashboardScaling);
            document.panelSettings = panelSettings;
        }
    }
}
