/*
 * Shows and edits the slope target of a slope control workout, stored as a fraction where 0.01
 * means 1 %. The target is shown as a percentage with a separate sign label, and every change path
 * clamps it to -0.01–0.2. A click steps it by 0.001 and the held-button callback by 0.005. Beside
 * the number, a short graph of the slope scrolls left while the main rider moves at a speed of 1
 * or more. Update shifts the scroll offset each frame and requests a repaint, and
 * DrawProfilePreview redraws the five-point line from that offset and the last shown slope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutAdjustment
{
    public class SlopeControlWorkoutAdjustWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableEditation, ICustomizableAffected, ICustomizableMock,
        IHandle<CompAppActionMessage<CompAppSetTargetValueAction>>
    {
        private const double RepeatedActionDelay = 1000;
        private const double RepeatedActionInterval = 200;
        private const float GraphLineThickness = 3;
        /// <summary>
        /// GraphDurationSec is the number of segments that fit across the graph's width.
        /// </summary>
        private const float GraphIntervalSpacing = 2f;
        private const float GraphDurationSec = 3;

        private readonly Button increaseButton;
        private readonly Button decreaseButton;
        private readonly Label currentValueSign;
        private readonly Label currentValue;
        private readonly Label routeName;
        private readonly VisualElement graph;

        private SlopeControlWorkoutTraining training;
        private double lastSlopeValue;
        /// <summary>
        /// The scroll offset, measured in segments, starts at 0 and is kept within -1 to 0 by
        /// Update.
        /// </summary>
        private float firstGraphSegment;
        private readonly IRideScreenCustomizationManager customizationManager;
        private RideScreenVariant rideScreenVariant = RideScreenVariant.Workout;

        public SlopeControlWorkoutAdjustWidget(VisualElement root) : base(root)
        {
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();

            increaseButton = root.AssertQ<Button>("Increase");
            decreaseButton = root.AssertQ<Button>("Decrease");
            currentValueSign = root.AssertQ("CurrentValue").AssertQ<Label>("Sign");
            currentValue = root.AssertQ("CurrentValue").AssertQ<Label>("Value");
            routeName = root.AssertQ<Label>("RouteName");
            graph = root.AssertQ("Graph");

            // A single click uses the default 0.001 step, while the second callback uses 0.005 and
            // is passed with the repeat timing.
            increaseButton.Clicked(() => Increase(), () => Increase(0.005f), 
                TimeSpan.FromMilliseconds(RepeatedActionDelay), TimeSpan.FromMilliseconds(RepeatedActionInterval));
            
            decreaseButton.Clicked(() => Decrease(), () => Decrease(0.005f), 
                TimeSpan.FromMilliseconds(RepeatedActionDelay), TimeSpan.FromMilliseconds(RepeatedActionInterval));

            currentValueSign.text = string.Empty;
            currentValue.text = "0.0";
            lastSlopeValue = 0;
            
            // The training is always null here, so both buttons start soft-disabled.
            decreaseButton.SetSoftEnabled(training != null);
            increaseButton.SetSoftEnabled(training != null);

            graph.generateVisualContent += DrawProfilePreview;
            
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(100));
        }
        
        public void SetTraining([CanBeNull] SlopeControlWorkoutTraining trainingToSet)
        {
            training = trainingToSet;

            SetDisplay(training != null);

            // The label is empty when there is no training, route data or overview.
            routeName.text = training?.RouteData?.RouteOverview?.Name ?? string.Empty;
            decreaseButton.SetSoftEnabled(training != null);
            increaseButton.SetSoftEnabled(training != null);
            
            UpdateValues(training?.TargetValue ?? 0);
        }
        
        private void SparseUpdate()
        {
            if (training == null) return;

            var mtc = training?.TargetValue ?? 0;
            // Differences below 1e-5 count as no change, so the labels are not rewritten.
            if (Math.Abs(mtc - lastSlopeValue) > 1e-5)
            {
                UpdateValues(mtc);
            }
        }

        protected override void Update()
        {
            base.Update();

            // NaN, used when there is no training or rider, stops the scrolling just like a speed
            // below 1.
            var speed = training?.MainRider?.GetCurrentValue(SydenorAttribute.Speed) ?? double.NaN;

            if (double.IsNaN(speed) || speed < 1.0f)
            {
                return;
            }
            
            // Moves the line left by the elapsed time and wraps it by one whole segment. Every
            // segment is identical, so the wrap cannot be seen: for example, -0.98 - 0.05 = -1.03
            // becomes -0.03.
            firstGraphSegment -= UnityEngine.Time.deltaTime;
            if (firstGraphSegment < -1)
            {
                firstGraphSegment++;
            }
            
            graph.MarkDirtyRepaint();
        }

        private void UpdateValues(double currentSlope)
        {
            lastSlopeValue = currentSlope;
            // A dead band of ±1e-5 gives a flat slope no sign.
            currentValueSign.text = currentSlope < -1e-5
                ? "-"
                : currentSlope > 1e-5 ? "+" : string.Empty;

            // For example, -0.0123 shows as "-" and "1.2".
            currentValue.text = string.Format("{0:0.0}", Math.Abs(currentSlope * 100));

            // These limits match the -0.01–0.2 clamp used by Increase, Decrease and Change.
            decreaseButton.SetSoftEnabled(currentSlope > -0.01f);
            increaseButton.SetSoftEnabled(currentSlope < 0.2f);
        }

        private void DrawProfilePreview(MeshGenerationContext mgc)
        {
            if (training == null)
                return;
            
            Rect rect = mgc.visualElement.contentRect;

            // Drawing is skipped until layout has given the element a real size.
            if (float.IsNaN(rect.width) || float.IsNaN(rect.height) || rect.width <= 0 || rect.height <= 0)
            {
                return;
            }

            // Five points span offsets -1 to 4 segments, so the line always overruns both edges.
            // With an offset of -0.5 and a width of 300, the x values are -50, 50, 150, 250 and
            // 350.
            List<float> xPoints = new List<float>()
            {
                firstGraphSegment,
                firstGraphSegment + 1,
                firstGraphSegment + 2,
                firstGraphSegment + 3,
                firstGraphSegment + 4
            }.Select(x => x / GraphDurationSec * rect.width).ToList();

            // The rise per segment in pixels is negated because UI Toolkit's y axis points down,
            // so uphill slopes go up on screen. The clamp keeps it within the element's aspect
            // ratio. With slope 0.05, width 300 and height 60: 0.15 lies within ±0.2, giving -9 px
            // per segment.
            float slopeGrade = -Mathf.Clamp((float) lastSlopeValue * 3, -rect.height / rect.width, rect.height / rect.width) * rect.height;
            List<float> yPoints = new List<float>()
            {
                0,
                slopeGrade,
                slopeGrade * 2,
                slopeGrade * 3,
                slopeGrade * 4
            };

            // Point i sits at segment offset firstGraphSegment + i with height i * slopeGrade. The
            // line therefore crosses the horizontal middle, 1.5 segments in, at middleHeight.
            // Subtracting that pins the middle at y 10, so scrolling never makes the line drift up
            // or down.
            var middleOffset = 1.5f - firstGraphSegment;
            var middleHeight = middleOffset * slopeGrade;
            var adjustedYPoints = yPoints.Select(y => y - middleHeight + 10).ToList();

            // Every point takes the same colour, chosen from the current slope.
            var points = xPoints.Select((x, i) => new RouteGraphPainter.RouteDrawData
                {
                    X = x,
                    Y = adjustedYPoints[i],
                    Color = RouteGraphPainter.RouteSlopeColor(lastSlopeValue)
                })
                .ToList();
            
            // The filled mesh is drawn before the line.
            RouteGraphPainter.DrawSpacedRouteMesh(mgc, points, GraphIntervalSpacing, 0.42f);
            RouteGraphPainter.DrawSpacedRouteLine(mgc, points, GraphLineThickness, GraphIntervalSpacing);
        }

        private void Increase(float amount = 0.001f)
        {
            // For example, 0.199 + 0.005 is clamped to 0.2 and stored in the training.
            UpdateValues(training.TargetValue = Math.Clamp(training.TargetValue + amount, 
                -0.01f, 0.2f));
        }

        private void Decrease(float amount = 0.001f)
        {
            UpdateValues(training.TargetValue = Math.Clamp(training.TargetValue - amount, 
                -0.01f, 0.2f));
        }

        private void Change(double value)
        {
            // A value from the companion app such as 0.5 is clamped to 0.2.
            UpdateValues(training.TargetValue = Math.Clamp(value, 
                -0.01f, 0.2f));
        }

        void IHandle<CompAppActionMessage<CompAppSetTargetValueAction>>.Handle(CompAppActionMessage<CompAppSetTargetValueAction> message)
        {
            if (message?.Data == null) return;
            // Messages that arrive while no training is set are dropped.
            if(training == null) return;
            Change(message.Data.Value);
        }

        public void MockInit(RideScreenVariant variant)
        {
            decreaseButton.focusable = false;
            increaseButton.focusable = false;
        }

        void ICustomizableEditation.OnCustomizeEdit()
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<Customization.WorkoutAdjustmentCustomizationScreen>();
            
            screen.Init(rideScreenVariant, ActivityTrainingType.SlopeControlWorkout, () => MockInit(rideScreenVariant));

            Sydenor.UI.Common.ScreenSystem.Screens.Push(screen);
        }

        void ICustomizableEditation.OnCustomizeReset()
        {
            customizationManager.SetPauseButtonWidget(rideScreenVariant, _ =>
            {
                PauseButtonWidgetCustomization.CreateDefault(rideScreenVariant);
            });
        }

        void ICustomizableAffected.OnCustomizeUpdate() { }
    }
}
