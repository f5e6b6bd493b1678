/*
 * Drives one row of the workout list, built from a cloned template, for a single workout segment.
 * The constructor derives the row's start and end times from the cumulative end time it is given,
 * then formats the duration, target power and optional cadence labels. The owning list then drives
 * the row. CurrentState swaps its styling, UpdateProgress fills the progress bar and, for ramps,
 * re-picks the zone colour, and SetExecution stores the scored result that the notification
 * getters read. Zone colouring depends on currentSegment, ftp and weight, so it runs only after
 * those fields are set.
 */
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using PeldaRia.Utils.Formatters;
using System;
using UnityEngine;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.WorkoutList
{
    public class WorkoutListItem : UitkTemplateScript
    {
        /// <summary>
        /// Each value maps to exactly one of the three USS classes below, applied to the background
        /// element.
        /// </summary>
        public enum State
        {
            Following,
            Previous,
            Current
        }

        private const string FollowingClassName = "following";
        private const string PreviousClassName = "previous";
        private const string CurrentClassName = "current";

        private readonly VisualElement background;
        private readonly VisualElement zoneInfo;
        private readonly Label zoneName;
        private readonly Label durationLabel;
        private readonly Label cadenceLabel;
        private readonly Label powerLabel;
        private readonly VisualElement progressBackground;
        private readonly VisualElement progressCurrent;
        private readonly Label progressLabel;
        public readonly Image ExecutionIcon;

        /// <summary>
        /// Fixed at construction and used both to convert segment units to watts and to pick the
        /// zone. UpdateSegment does not change them.
        /// </summary>
        private readonly float ftp;
        private readonly float weight;

        /// <summary>
        /// Fraction of the segment already done, in the range 0 to 1. It stays 0 until
        /// UpdateProgress runs, so a ramp first shows the zone of its start value.
        /// </summary>
        private float currentProgress;
        private WorkoutSegment currentSegment;

        /// <summary>
        /// Workout time in seconds, matching the seconds that segment.Duration is read as below.
        /// </summary>
        public double StartsAt { get; private set; }
        public double EndsAt { get; private set; }
        public double Duration => EndsAt - StartsAt;

        private State currentState;

        private WorkoutSegmentExecution executionData;

        public State CurrentState
        {
            get => currentState;
            // The early return means the class list is touched only on a real transition, and each
            // transition leaves exactly one state class enabled.
            set
            {
                if (currentState == value)
                {
                    return;
                }

                currentState = value;

                background.EnableInClassList(FollowingClassName, currentState == State.Following);
                background.EnableInClassList(PreviousClassName, currentState == State.Previous);
                background.EnableInClassList(CurrentClassName, currentState == State.Current);
            }
        }

        public WorkoutListItem(VisualElement root, WorkoutSegment segment, float ftp, float weight, double endsAt,
            TrainingStatsMainIndicatorType mainIndicatorType) : base(root)
        {
            // endsAt is the cumulative end of this segment. For example, endsAt 300 with a 120 s
            // segment gives StartsAt 180.
            StartsAt = endsAt - segment.Duration;
            EndsAt = endsAt;

            // The cadence target is the midpoint of the secondary range, and only when the
            // secondary type is Cadence. For example, 80 and 90 give 85.
            float? cadenceValue = segment.SecondaryType != SegmentType.Cadence
                ? (float?)null
                : (segment.SecondaryMin + segment.SecondaryMax) / 2f;

            background = root.AssertQ("Background");
            zoneInfo = root.AssertQ("ZoneInfo");
            zoneName = zoneInfo.AssertQ<Label>("ZoneName");
            durationLabel = root.AssertQ<Label>("Duration");
            cadenceLabel = root.AssertQ<Label>("Cadence");
            powerLabel = root.AssertQ<Label>("Power");
            progressBackground = root.AssertQ("ProgressBackground");
            progressCurrent = progressBackground.AssertQ("ProgressCurrent");
            progressLabel = progressBackground.AssertQ<Label>("RemainingLabel");
            ExecutionIcon = root.AssertQ<Image>("ExecutionIcon");

            ExecutionIcon.SetVisible(false);
            // currentState starts as Following, the default enum value, so the setter would return
            // early for it. The class is therefore applied here directly.
            background.EnableInClassList(FollowingClassName, currentState == State.Following);

            // Stops the row from being compressed when the list runs out of room.
            Root.style.flexShrink = 0;

            this.ftp = ftp;
            this.weight = weight;
            currentSegment = segment;

            // Clearing the text makes the name comparison in UpdateZoneElements fail on the first
            // call, so the zone colours get applied.
            zoneName.text = String.Empty;
            UpdateZoneElements();

            // For example, 3900 s gives "1 h 5 m", 3600 s gives "1 h", 90 s gives "1 m 30 s", 120
            // s gives "2 min" and 45 s gives "45 s". Seconds are dropped once the duration reaches
            // an hour.
            TimeSpan duration = TimeSpan.FromSeconds(segment.Duration);
            if (duration.TotalHours >= 1)
            {
                durationLabel.text = duration.Minutes > 0
                    ? $"{(int)duration.TotalHours} h {duration.Minutes} m"
                    : $"{(int)duration.TotalHours} h";
            }
            else if (duration.TotalMinutes >= 1)
            {
                durationLabel.text = duration.Seconds > 0
                    ? $"{duration.Minutes} m {duration.Seconds} s"
                    : $"{duration.Minutes} min";
            }
            else
            {
                durationLabel.text = $"{duration.Seconds} s";
            }

            SetPowerLabel(mainIndicatorType, cadenceValue.HasValue);

            if (cadenceValue.HasValue)
            {
                cadenceLabel.text = Units.FormatCadence(cadenceValue.Value).ToUpper();
            }
            else
            {
                // Hiding through visible keeps the label's layout space. UpdateSegment later reads
                // this flag to know whether cadence is shown.
                cadenceLabel.visible = false;
            }
        }

        /// <summary>
        /// Swaps in an adjusted segment and refreshes the power text and zone. The duration,
        /// cadence text and StartsAt/EndsAt keep their constructor values.
        /// </summary>
        public void UpdateSegment(WorkoutSegment segment, TrainingStatsMainIndicatorType mainIndicatorType)
        {
            currentSegment = segment;

            SetPowerLabel(mainIndicatorType, cadenceLabel.visible);

            UpdateZoneElements();
        }

        public void UpdateProgress(double remainingDuration, float progress)
        {
            currentProgress = progress;
            // A progress of 0.25 gives a bar 25 % wide.
            progressCurrent.style.width = new Length(progress * 100, LengthUnit.Percent);

            progressLabel.text = TimeFormatter.Format(remainingDuration, TimeFormat.AdaptiveMinutesSeconds);

            // A ramp's target changes along the segment, so its zone is re-evaluated on every
            // progress update.
            if (currentSegment.IntervalType == IntervalType.Ramp)
            {
                UpdateZoneElements();
            }
        }

        public void SetExecution(WorkoutSegmentExecution execution, bool isFtpTest)
        {
            // During an FTP test the icon is removed from layout and executionData keeps whatever
            // it held before.
            if (isFtpTest)
            {
                ExecutionIcon.SetDisplay(false);

                return;
            }

            ExecutionIcon.SetDisplay(true);

            executionData = execution;

            // FullStar sets perfect-score and HalfStar sets great-score. Any other state clears
            // both classes.
            ExecutionIcon.EnableInClassList("perfect-score",
                execution.SegmentScoreState == SegmentScoreState.FullStar);
            ExecutionIcon.EnableInClassList("great-score",
                execution.SegmentScoreState == SegmentScoreState.HalfStar);
        }

        public SegmentScoreState GetExecutionStatus()
        {
            // Returns NoStar until SetExecution has stored a result.
            return executionData?.SegmentScoreState ?? SegmentScoreState.NoStar;
        }

        public bool ShouldTriggerNotification()
        {
            return GetExecutionStatus() != SegmentScoreState.NoStar; 
        }

        public int GetEarnedCoins()
        {
            return executionData?.GetEarnedCoins() ?? 0;
        }

        /// <summary>
        /// Picks the zone for the current target. A ramp interpolates linearly between its start
        /// and end values: start 100, end 200 and progress 0.25 give 125.
        /// </summary>
        private void UpdateZoneElements()
        {
            FtpZoneInfo zone;
            if (currentSegment.IntervalType == IntervalType.Ramp)
            {
                zone = FtpZoneInfo.GetSegmentZone(
                    Mathf.Lerp(currentSegment.PrimaryStartValue, currentSegment.PrimaryEndValue, currentProgress),
                    ftp, weight, currentSegment.PrimaryType);
            }
            else
            {
                zone = FtpZoneInfo.GetSegmentZone(currentSegment.PrimaryValue, ftp, weight, currentSegment.PrimaryType);
            }

            // The colours are rewritten only when the zone name changes, which keeps ramp updates
            // cheap.
            if (zoneName.text.Equals(zone.Name))
            {
                return;
            }

            zoneName.text = zone.Name;
            zoneInfo.style.backgroundColor = zone.Color;
            progressCurrent.style.backgroundColor = zone.Color;
            // The unfilled part of the bar uses the zone colour at 32 % alpha.
            progressBackground.style.backgroundColor = Sydenor.UI.Common.Consts.Colors.WithAlpha(zone.Color, 0.32f);

            SetLabelColors(zone);
        }

        /// <summary>
        /// Builds the target text in the unit chosen by the main indicator. Ramps show a
        /// start-to-end range and other segments show a single value.
        /// </summary>
        private void SetPowerLabel(TrainingStatsMainIndicatorType mainIndicatorType, bool cadenceShown)
        {
            if (currentSegment.IntervalType == IntervalType.FreeRide)
            {
                powerLabel.text = I18n.Get("FreeRideSegmentLabel");
                powerLabel.style.opacity = 1;

                return;
            }

            float watts = currentSegment.PrimaryType.ConvertWorkoutUnitsToWatts(
                    currentSegment.PrimaryValue, weight, ftp);
            float wattsMin = currentSegment.PrimaryType.ConvertWorkoutUnitsToWatts(
                    currentSegment.PrimaryStartValue, weight, ftp);
            float wattsMax = currentSegment.PrimaryType.ConvertWorkoutUnitsToWatts(
                    currentSegment.PrimaryEndValue, weight, ftp);

            // The label is made invisible, but keeps its space, when the target is not positive.
            powerLabel.style.opacity = watts > 0 ? 1 : 0;
            bool isRamp = currentSegment.IntervalType == IntervalType.Ramp;

            string value;
            switch (mainIndicatorType)
            {
                case TrainingStatsMainIndicatorType.Power:
                case TrainingStatsMainIndicatorType.Power3SecAvg:
                    value = isRamp
                        ? Units.FormatPowerRange(wattsMin, wattsMax)
                        : Units.FormatPower(watts);
                    break;
                case TrainingStatsMainIndicatorType.PowerPerWeight:
                case TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg:
                    // W/kg values divide watts by rider weight. The FTP modes express watts as a
                    // percentage, so 150 W with an FTP of 200 shows "75 %".
                    value = isRamp
                        ? Units.FormatWkgRange(wattsMin / weight, wattsMax / weight)
                        : Units.FormatWkg(watts / weight);
                    break;
                case TrainingStatsMainIndicatorType.Ftp:
                case TrainingStatsMainIndicatorType.Ftp3SecAvg:
                    value = isRamp
                        ? Units.FormatFtpValueRange(wattsMin / ftp * 100, wattsMax / ftp * 100) + " %"
                        : Units.FormatFtpValue(watts / ftp * 100) + " %";
                    break;
                default:
                    value = isRamp
                        ? Units.FormatPowerRange(wattsMin, wattsMax)
                        : Units.FormatPower(watts);
                    break;
            }

            if (cadenceShown)
            {
                // When cadence shares the row, a range breaks onto two lines after its hyphen.
                value = value.Replace("-", "-\n");
            }

            powerLabel.text = value;
        }

        private void SetLabelColors(FtpZoneInfo zone)
        {
            // Text over a bright zone colour gets the on-color class, and text over a dark one
            // gets the default class.
            bool onColor = zone.Color.IsBright();

            zoneName.EnableInClassList("on-color", onColor);
            zoneName.EnableInClassList("default", !onColor);

            progressLabel.EnableInClassList("on-color", onColor);
            progressLabel.EnableInClassList("default", !onColor);
        }
    }
}
