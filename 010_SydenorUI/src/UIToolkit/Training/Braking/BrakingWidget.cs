/*
 * Each frame, reads the rider's braking event and its time value, and drives a status label, a
 * progress stripe and the background classes. Before braking starts it counts down and fills the
 * stripe over the last 3 seconds. While braking it turns the background red and hides the stripe.
 * Before braking ends it counts down with a shrinking red stripe. Otherwise the background gets
 * the hidden class and the widget is hidden once a transition ends. OnDisplayChanged is raised on
 * every ShowWidget call, including each frame, not only on actual changes.
 */
using System;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UIElements;
using I18n = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UIToolkit.Training.Braking
{
    /// <summary>
    /// Displays braking warnings during reals training
    /// </summary>
    public class BrakingWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        /// <summary>
        /// Width of the countdown window in seconds; events further away leave the widget
        /// untouched.
        /// </summary>
        const int ShowInfoStatesAheadOfSeconds = 3;
        const string RedStyleSheetClassName = "red";
        const string HiddenStyleSheetClassName = "hidden";

        readonly VisualElement background;
        readonly VisualElement stripe;
        readonly Label statusLabel;

        /// <summary>
        /// Null when the rider passed to SetRider is not a RouteRider, which keeps the widget
        /// hidden.
        /// </summary>
        RouteRider rider;
        
        public System.Action<bool> OnDisplayChanged;

        public BrakingWidget(VisualElement root) : base(root)
        {
            background = root.AssertQ("Background");
            stripe = root.AssertQ("Stripe");
            statusLabel = root.AssertQ<Label>("StatusLabel");
            background.AddToClassList(HiddenStyleSheetClassName);

            ShowWidget(false);

            // Registered on the root, so transitions ending on the background or other child
            // elements reach this handler.
            root.RegisterCallback<TransitionEndEvent>(OnTransitionEnd);
        }

        public void SetRider(RealRider riderToSet)
        {
            rider = riderToSet as RouteRider;
        }
        
        protected override void Update()
        {
            if (rider == null)
            {
                ShowWidget(false);
                return;
            }

            // Used below as the number of seconds until the event changes.
            var t = (float)rider.BrakingEventTime;
            switch (rider.BrakingEvent)
            {
                case BrakingEstimator.BrakingEvent.None:
                case BrakingEstimator.BrakingEvent.HasStoppedBraking:
                    // Only the class is added here. The widget itself is hidden by OnTransitionEnd
                    // once a transition finishes.
                    background.AddToClassList(HiddenStyleSheetClassName);
                    break;
                case BrakingEstimator.BrakingEvent.WillStartBraking:
                    UpdateWidgetBeforeBraking(t);
                    break;
                case BrakingEstimator.BrakingEvent.Braking:
                    UpdateWidgetOnBraking();
                    break;
                case BrakingEstimator.BrakingEvent.WillStopBraking:
                    UpdateWidgetBeforeBrakingEnds(t);
                    break;
            }
        }

        void OnTransitionEnd(TransitionEndEvent evt)
        {
            // Hides the widget when the finished transition was on the background, or on any
            // element while the background has the hidden class.
            if (evt.target != background && !background.ClassListContains(HiddenStyleSheetClassName)) return;

            ShowWidget(false);
        }

        void UpdateWidgetBeforeBraking(float time)
        {
            // Example: time 2.3 rounds up to 3, so the label shows 3 and the stripe is 100 × (1 −
            // 2.3 / 3) ≈ 23% wide. Time 3.4 rounds up to 4, which is over the window, so nothing
            // is updated.
            var brakingInSeconds = Mathf.CeilToInt(time);
            if (brakingInSeconds > ShowInfoStatesAheadOfSeconds) return;
            // At a time of zero or less the label keeps its previous text while the stripe reaches
            // full width.
            if (brakingInSeconds >= 1) statusLabel.text = I18n.Get("BrakingWidgetBrakingStartsInLabel", Math.Ceiling(time));
            stripe.style.width = new Length(100 * (1 - time / ShowInfoStatesAheadOfSeconds), LengthUnit.Percent);
            background.RemoveFromClassList(RedStyleSheetClassName);
            background.RemoveFromClassList(HiddenStyleSheetClassName);
            stripe.RemoveFromClassList(RedStyleSheetClassName);
            stripe.SetDisplay(true);
            ShowWidget(true);
        }

        void UpdateWidgetOnBraking()
        {
            statusLabel.text = I18n.Get("BrakingWidgetBrakingLabel");
            background.AddToClassList(RedStyleSheetClassName);
            stripe.SetDisplay(false);
            ShowWidget(true);
        }

        void UpdateWidgetBeforeBrakingEnds(float time)
        {
            var brakingInSeconds = Mathf.CeilToInt(time);
            if (brakingInSeconds > ShowInfoStatesAheadOfSeconds) return;
            if (brakingInSeconds >= 1) statusLabel.text = I18n.Get("BrakingWidgetBrakingEndsInLabel", Math.Ceiling(time));
            // The stripe shrinks as the end approaches. For example, time 1.5 gives 1.5 / 3 × 100
            // = 50% width.
            stripe.style.width = new Length(time / ShowInfoStatesAheadOfSeconds * 100, LengthUnit.Percent);
            stripe.AddToClassList(RedStyleSheetClassName);
            background.RemoveFromClassList(RedStyleSheetClassName);
            stripe.SetDisplay(true);
            ShowWidget(true);
        }

        void ShowWidget(bool show)
        {
            SetDisplay(show);
            OnDisplayChanged?.Invoke(show);
        }
    }
}
