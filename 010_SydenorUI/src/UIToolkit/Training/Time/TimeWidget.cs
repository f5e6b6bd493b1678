/*
 * Shows the elapsed training time, the remaining workout time and, for multi-lap events, the
 * current lap, refreshed by SparseUpdate every 1000 ms. Init stores the settings and an optional
 * alternative time source, sets up the lap box and prints zero. SetTraining then picks the
 * training whose clock is read, or clears it for warmup and cooldown. When no training is set, the
 * time comes from the alternative source if one was given. Init has to run before SetTraining,
 * because SetTraining reads the stored settings.
 */
namespace Sydenor.UI.UIToolkit.Training.Time
{
    using System;
    using Sydenor.Backend.Event.Model;
    using Sydenor.Backend.Training;
    using Sydenor.Backend.Training.Riders;
    using Sydenor.Backend.Training.Route;
    using Sydenor.Backend.Training.Settings;
    using Sydenor.Backend.Training.Workout;
    using Sydenor.Backend.Translation;
    using Sydenor.UI.UIToolkit.Common.Elements.Utils;
    using Sydenor.UI.UIToolkit.Training.Customization;
    using Sydenor.UI.Training.EventFinish;
    using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    using UnityEngine.UIElements;

    public class TimeWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private const int UpdateIntervalMs = 1000;

        private readonly Label timeLabel;
        private readonly VisualElement remainingDurationBox;
        private readonly Label remainingDurationLabel;

        private readonly VisualElement lapBox;
        private readonly Label lapLabel;
        private readonly Label lapValueLabel;

        private ITraining training;
        /// <summary>
        /// Fallback clock in seconds, read only while no training is set; a NaN value is shown as
        /// zero.
        /// </summary>
        private Func<double> altTimeSource;
        private TrainingScreenSettings settings;

        public TimeWidget(VisualElement root)
            : base(root)
        {
            this.timeLabel = root.AssertQ<Label>("TimeValue");
            this.remainingDurationBox = root.AssertQ("RemainingDurationBox");
            this.remainingDurationLabel = this.remainingDurationBox.AssertQ<Label>("Value");

            this.lapBox = root.AssertQ("LapBox");
            this.lapLabel = this.lapBox.AssertQ<Label>("LapLabel");
            this.lapValueLabel = this.lapBox.AssertQ<Label>("Value");
        }

        public void Init(TrainingScreenSettings settingsToSet, EventFinishController eventFinishController = null, Func<double> alternativeTimeSource = null)
        {
            this.settings = settingsToSet;
            this.altTimeSource = alternativeTimeSource;

            this.RegisterUpdateFunc(this.SparseUpdate, TimeSpan.FromMilliseconds(UpdateIntervalMs));
            // The lap counter shows only when the event is multi-lap and a finish controller is
            // given; otherwise the lap box is hidden.
            if (this.settings.IsMultiLap() && eventFinishController != null)
            {
                this.lapBox.SetDisplay(true);
                this.lapLabel.text = I18n.Training.Get("lapLabel").ToUpper();
                // The counter starts at lap one before any lap finish is reported.
                this.lapValueLabel.text = $"1/{this.settings.EventData.Laps}";

                // The handler receives the finished lap's number, counted from 1, so finishing the
                // first lap shows "2/3" for a three-lap event. It is never unsubscribed, so it lives
                // as long as the controller.
                eventFinishController.OnLapFinishAction += (_, _, lapIndex, _) =>
                {
                    if (this.lapBox.GetDisplay())
                    {
                        this.lapValueLabel.text = $"{lapIndex + 1}/{this.settings.EventData.Laps}";
                    }
                };
            }
            else
            {
                this.lapBox.SetDisplay(false);
            }

            this.PrintTime(TimeSpan.Zero);
        }

        public void SetTraining(ITraining trainingToSet)
        {
            // Warmup and cooldown clear the training, so SparseUpdate falls back to the
            // alternative source or zero instead of their clocks.
            if (trainingToSet is WarmupTraining or CooldownTraining)
            {
                this.training = null;
                return;
            }

            this.training = trainingToSet;

            if (this.settings.IsMultiLap())
            {
                if (this.training is RouteTraining rt)
                {
                    // Lap length is the route distance split evenly over the laps, and the
                    // truncated quotient is the zero-based lap. Example: a 30000 m route with 3
                    // laps gives 10000 m laps, so 12500 m ridden shows 2/3.
                    var currentLap = (int)(rt.MainRider.RouteDistance / (this.settings.Route.RouteOverview.DistanceMeters / this.settings.EventData.Laps));
                    this.lapValueLabel.text = $"{currentLap + 1}/{this.settings.EventData.Laps}";
                }
            }
        }

        private void PrintTime(TimeSpan time, TimeSpan? remainingTime = null)
        {
            this.timeLabel.text = TimeFormatter.Format(time.TotalSeconds, TimeFormat.HoursMinutesSeconds);

            // The remaining-time box is shown only when a remaining time is passed, so every
            // non-workout update hides it.
            this.remainingDurationBox.SetDisplay(remainingTime != null);
            if (remainingTime != null)
            {
                this.remainingDurationLabel.text = TimeFormatter.Format(remainingTime.Value.TotalSeconds, TimeFormat.HoursMinutesSeconds);
            }
        }

        private void SparseUpdate()
        {
            switch (this.training)
            {
                // Workouts are matched before the general non-null case so that they also get a
                // remaining time: the planned duration minus the workout time. For workouts, the
                // main clock shows moving time.
                case WorkoutTraining workout:
                    this.PrintTime(
                        time: TimeSpan.FromSeconds(workout.MovingTime),
                        remainingTime: TimeSpan.FromSeconds(workout.Workout.Duration - workout.WorkoutTime));
                    break;
                case not null:
                    this.PrintTime(TimeSpan.FromSeconds(this.training.GetTrainingElapsedTime()));
                    break;
                default:
                    if (this.altTimeSource != null)
                    {
                        var seconds = this.altTimeSource();
                        if (double.IsNaN(seconds))
                        {
                            // TimeSpan.FromSeconds rejects NaN, so NaN is replaced by zero before
                            // the conversion.
                            seconds = 0;
                        }

                        this.PrintTime(TimeSpan.FromSeconds(seconds));
                    }
                    else
                    {
                        this.PrintTime(TimeSpan.Zero);
                    }

                    break;
            }
        }
    }
}
