/*
 * Shows a power-target bar in place of the zone line during sim-mode workouts that are not FTP
 * tests. It shows the current target in watts, W/kg or percent of FTP, tinted by the interval's
 * zone colour, and a pointer placing the rider's power within ±35 W of that target. SetTraining
 * caches rider FTP, weight and interval start times, and must run first, since drawing only
 * happens while a training is set. SparseUpdate is registered with a 250 ms period and is also
 * called after SetTraining, workout edits and customization changes. It picks the target by
 * interval type and hands it to UpdateValues, which positions the pointer through
 * SetPowerPointerPosition.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Workout.Training;
using PeldaRia.Maths;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Main
{
    public class MainWidgetTargetPowerLine : UitkTemplateScript
    {
        private readonly IRideScreenCustomizationManager customizationManager;

        /// <summary>
        /// Zone line passed in by the caller; it is shown whenever this widget is hidden and hidden
        /// whenever this widget is shown.
        /// </summary>
        private readonly VisualElement zones;

        private readonly VisualElement leftHighlight;
        private readonly VisualElement rightHighlight;
        private readonly VisualElement valueBox;
        private readonly Label value;
        private readonly VisualElement targetLine;
        private readonly VisualElement currentPowerPointer;

        private WorkoutTraining training;
        private WorkoutDetail workout;

        private TrainingStatsMainIndicatorType mainIndicatorType;

        public bool IsReady => training != null;
        /// <summary>
        /// Reads training without a null check, so use it only after IsReady; ShouldShow relies on
        /// &amp;&amp; short-circuiting for that.
        /// </summary>
        public bool IsSimMode => training.ClassicWorkoutControlMode == ResistanceControlMode.SimMode;
        public bool ShouldShow => IsReady && IsSimMode;

        /// <summary>
        /// Workout time at which each interval begins, built once in SetTraining from that
        /// training's workout.
        /// </summary>
        private float[] intervalStartTimes;
        private float ftp;
        private float weight;

        public MainWidgetTargetPowerLine(VisualElement root, VisualElement zoneLine) : base(root)
        {
            customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();
            zones = zoneLine;
            
            leftHighlight = root.AssertQ("LeftHighlight");
            rightHighlight = root.AssertQ("RightHighlight");
            valueBox = root.AssertQ("Value");
            value = valueBox.AssertQ<Label>();
            targetLine = root.AssertQ("TargetLine");
            currentPowerPointer = root.AssertQ("CurrentPowerPointer");

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(250));

            targetLine.visible = false;
            currentPowerPointer.SetDisplay(false);
            leftHighlight.AddToClassList("hidden");
            rightHighlight.AddToClassList("hidden");
            
            // Stays hidden until a qualifying training is set; SparseUpdate decides visibility
            // from then on.
            Root.SetDisplay(false);
        }

        public void Init(WorkoutEffortController workoutEffortController)
        {
            // Without a controller, workout edits are never received and the workout cached in
            // SetTraining stays in use.
            if(workoutEffortController == null)
                return;
            
            workoutEffortController.OnWorkoutModified += WorkoutModified;
        }

        public void SetTraining(WorkoutTraining newTraining, RideScreenVariant variant)
        {
            // FTP tests get no target line: clearing training makes IsReady false, so the next
            // SparseUpdate hides this widget and shows the zones.
            if (newTraining == null || newTraining.MainRider.Workout.IsFtpTest)
            {
                training = null;
                return;
            }

            mainIndicatorType = customizationManager.GetMainWidget(variant).MainIndicatorType;

            training = newTraining;
            workout = training.Workout;
            ftp = (float)training.MainRider.Ftp;
            weight = (float)training.MainRider.Weight;
            
            // Running sum of durations, e.g. intervals of 60, 120 and 300 s start at 0, 60 and
            // 180.
            intervalStartTimes = new float[training.Workout.Intervals.Count];
            intervalStartTimes[0] = 0;
            for (int i = 1; i < training.Workout.Intervals.Count; i++)
            {
                intervalStartTimes[i] = intervalStartTimes[i - 1] + training.Workout.Intervals[i - 1].Duration;
            }
            
            // Resets the pointer, line and highlights so nothing from a previous training shows
            // before the first refresh draws them.
            targetLine.visible = false;
            currentPowerPointer.SetDisplay(false);
            leftHighlight.AddToClassList("hidden");
            rightHighlight.AddToClassList("hidden");

            SparseUpdate();
        }

        public void WorkoutModified(WorkoutDetail modifiedWorkout)
        {
            // Edits are ignored while no training is active.
            if (training == null)
                return;
            
            workout = modifiedWorkout;

            SparseUpdate();
        }

        public void CustomizationChanged(RideScreenVariant variant)
        {
            mainIndicatorType = customizationManager.GetMainWidget(variant).MainIndicatorType;
            SparseUpdate();
        }

        private void SparseUpdate()
        {
            if (ShouldShow == false)
            {
                zones.SetDisplay(true);
                Root.SetDisplay(false);
                return;
            }
            
            zones.SetDisplay(false);
            Root.SetDisplay(true);

            // Before layout the width is zero and pointer positions cannot be computed, so drawing
            // waits until the panel has been laid out.
            if (Root.contentRect.width <= 0)
            {
                return;
            }
            
            // Reads from the possibly edited workout, indexed by the training's current interval.
            var interval = workout.Intervals[training.CurrentIntervalIndex];
            // Free ride has no target: the label shows the translated free-ride text upper-cased,
            // with no tint, line, pointer or highlights.
            if (interval.IntervalType == IntervalType.FreeRide)
            {
                value.text = I18n.Get("FreeRideSegmentLabel").ToUpper();
                valueBox.style.unityBackgroundImageTintColor = Colors.Clear;
                targetLine.visible = false;
                currentPowerPointer.SetDisplay(false);
                leftHighlight.AddToClassList("hidden");
                rightHighlight.AddToClassList("hidden");
                return;
            }
            
            if (interval.IntervalType == IntervalType.Ramp)
            {
                // Fraction of the ramp elapsed, e.g. workout time 90 s in an interval starting at
                // 60 s and lasting 120 s gives 0.25; Mathf.Lerp clamps it to 0..1, so a ramp from
                // 100 to 200 units targets 125 before conversion to watts.
                var timeInIntervalNormalized = (float)((training.WorkoutTime - intervalStartTimes[training.CurrentIntervalIndex]) / interval.Duration);
                var workoutUnitTarget = Mathf.Lerp(interval.PrimaryStartValue, interval.PrimaryEndValue, timeInIntervalNormalized);
                var currentPowerTarget = interval.PrimaryType.ConvertWorkoutUnitsToWatts(workoutUnitTarget, weight, ftp);
                UpdateValues(interval, currentPowerTarget);
                return;
            }

            // Interval types other than free ride, ramp and constant leave the display as it was.
            if (interval.IntervalType == IntervalType.Constant)
            {
                var currentPowerTarget = interval.PrimaryType.ConvertWorkoutUnitsToWatts(interval.PrimaryValue, weight, ftp);
                UpdateValues(interval, currentPowerTarget);
                return;
            }
        }

        private void UpdateValues(WorkoutSegment interval, float currentPowerTarget)
        {
            // Formats the target to match the main indicator; 3-second-average variants format
            // like their plain ones, and any other type falls back to watts. E.g. 250 W with FTP
            // 200 shows 125 %.
            value.text = mainIndicatorType switch
            {
                TrainingStatsMainIndicatorType.Power or TrainingStatsMainIndicatorType.Power3SecAvg => Units.FormatPower(currentPowerTarget),
                TrainingStatsMainIndicatorType.PowerPerWeight or TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg => Units.FormatWkg(currentPowerTarget / weight),
                TrainingStatsMainIndicatorType.Ftp or TrainingStatsMainIndicatorType.Ftp3SecAvg => (Units.FormatFtpValue(currentPowerTarget / ftp * 100) + " %"),
                _ => Units.FormatPower(currentPowerTarget),
            };

            // Colour comes from the interval's PrimaryValue rather than the interpolated ramp
            // target.
            FtpZoneInfo intervalZoneInfo = FtpZoneInfo.GetSegmentZone(interval.PrimaryValue, ftp, weight, interval.PrimaryType);
            
            valueBox.style.unityBackgroundImageTintColor = intervalZoneInfo.Color;

            targetLine.visible = true;
            targetLine.style.backgroundColor = intervalZoneInfo.Color;

            // Uses the rider's 3-second moving average when the indicator is a 3-second variant,
            // otherwise the current power value.
            var currentPower = mainIndicatorType.Is3SecAvg()? training.MainRider.PowerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan3Seconds) : training.MainRider.GetCurrentValue(Sydenor.Backend.SydenorAttribute.Power);
            
            // No usable reading (NaN, zero or negative) hides the pointer and both highlights.
            if (double.IsNaN(currentPower) || currentPower <= 0)
            {
                currentPowerPointer.SetDisplay(false);
                leftHighlight.AddToClassList("hidden");
                rightHighlight.AddToClassList("hidden");
                return;
            }
            
            
            // Highlights mark power more than 35 W off target, the left one below and the right
            // one above; inside the band both stay hidden.
            leftHighlight.EnableInClassList("hidden", currentPower >= currentPowerTarget - 35);
            rightHighlight.EnableInClassList("hidden", currentPower <= currentPowerTarget + 35);
            currentPowerPointer.SetDisplay(true);
            // Places power within the band from target−35 to target+35 W, where 0.5 means on
            // target.
            var pointerRelativePosition = VTMath.InverseLerp(currentPowerTarget - 35, currentPowerTarget + 35, (float)currentPower);
            SetPowerPointerPosition(pointerRelativePosition);
        }

        private void SetPowerPointerPosition(float relativePosition)
        {
            // Skips positioning until Root has been laid out.
            if (Root.contentRect.width <= 0)
            {
                return;
            }
            var width = targetLine.contentRect.width;
            var borderWidth = currentPowerPointer.contentRect.width;
            
            // Offset from the centre scaled by the target line's width, e.g. 0.75 on a 200 px line
            // is 50 px right of Root's centre.
            var offset = (relativePosition - 0.5f) * width;

            // Clamped so the pointer, taken as borderWidth wide, stays inside Root; positions far
            // outside the band stop at the edges.
            var x = Mathf.Clamp(Root.contentRect.width / 2f + offset, borderWidth / 2f, Root.contentRect.width - borderWidth / 2f);
            currentPowerPointer.style.translate = new Translate(x, 0);
        }
    }
}
