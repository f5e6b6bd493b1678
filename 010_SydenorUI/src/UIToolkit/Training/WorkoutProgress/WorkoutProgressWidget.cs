/*
 * Draws a workout progress panel: the planned power profile on one element, the rider's recorded
 * power and optional heart rate on another, and a position marker with a tail. Init stores the
 * workout and effort controller, subscribes to workout changes and schedules SparseUpdate.
 * SetTraining must come after Init because it reads the workout's intervals to set FTP, weight and
 * the power scale. Each tick moves the marker and, only when the power sample count has changed,
 * rebuilds the effort series and asks for a repaint. Drawing the profile yields a time-to-position
 * function, and the marker stays put until that function exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.Workout.Common;
using Sydenor.UI.Workout.Training;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutProgress
{
    public class WorkoutProgressWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableHeartRate, ICustomizableMock
    {
        /// <summary>
        /// Converted with TimeSpan.FromMilliseconds for RegisterUpdateFunc, giving four updates per
        /// second.
        /// </summary>
        private const float UpdateIntervalMs = 250;
        /// <summary>
        /// Floor for the power scale: a workout whose intervals peak at 150 W is still scaled to
        /// 200 W.
        /// </summary>
        private const float MinGraphRangeWatt = 200;
        /// <summary>
        /// Used when the user profile has no max heart rate; heart-rate points are plotted as a
        /// fraction of this value.
        /// </summary>
        private const float DefaultMaxHeartRate = 200;

        private WorkoutDetail workout;
        /// <summary>
        /// Set by every profile draw; maps workout time to a pixel position on the profile and
        /// stays null until the profile has been drawn at a usable size.
        /// </summary>
        private Func<float, Vector2> riderPosFunc;
        /// <summary>
        /// Power that GetVerticalPosition maps to the top of the graph; also handed to the profile
        /// painter so both layers share one scale.
        /// </summary>
        private float originalWorkoutMaxPower;
        private float ftp;
        private float weight;

        private readonly VisualElement background;
        private readonly VisualElement graph;
        private readonly VisualElement effort;
        private readonly float maxHeartRate;
        private readonly IRideScreenCustomizationManager customizationManager;
        private readonly VisualElement playerPositionMarker;
        private readonly VisualElement playerPositionTail;


        private WorkoutTraining training;
        private WorkoutEffortController workoutEffortController;
        /// <summary>
        /// Points with time in x and the value in y; a NaN y survives the pixel mapping and splits
        /// the drawn line.
        /// </summary>
        private List<Vector2> powerEffortValues = [];
        private List<Vector2> heartRateEffortValues = [];
        /// <summary>
        /// Compared with the power sample count so unchanged effort data isn't rebuilt every tick.
        /// </summary>
        private int lastSampleCount;

        bool ICustomizableHeartRate.GetVisibility() =>
            customizationManager.GetWorkoutProgressWidget(RideScreenVariant.Workout).HeartRateVisibility;

        void ICustomizableHeartRate.SetVisibility(bool value)
        {
            // The heart-rate line is drawn by the effort element, so only that element needs
            // repainting.
            customizationManager.SetWorkoutProgressWidget(RideScreenVariant.Workout, x => { x.HeartRateVisibility = value; });
            effort.MarkDirtyRepaint();
        }

        public WorkoutProgressWidget(VisualElement root) : base(root)
        {
            background = root.AssertQ("Background");

            graph = background.AssertQ("WorkoutGraph");
            effort = background.AssertQ("Effort");
            playerPositionMarker = background.AssertQ("PlayerPosition");
            playerPositionTail = playerPositionMarker.AssertQ("Tail");

            graph.generateVisualContent += DrawWorkoutProfile;
            effort.generateVisualContent += DrawEffort;

            customizationManager = IoC.Get<IRideScreenCustomizationManager>();

            var userProfileManager = IoC.Get<IUserProfileManager>();
            // The nullable cast lets a missing max heart rate fall back to the default.
            maxHeartRate = (float?)userProfileManager.GetUser().MaxHeartRate ?? DefaultMaxHeartRate;
        }

        public void Init(WorkoutDetail workoutToSet, WorkoutEffortController effortController, RouteDetail route)
        {
            workoutEffortController = effortController;
            workout = workoutToSet;
            // The handler swaps the workout and redraws the profile, but the power scale is not
            // recomputed, so it keeps the value set by SetTraining.
            effortController.OnWorkoutModified += OnWorkoutModified;

            // Parks the marker at the top-left until the first tick places it.
            playerPositionMarker.style.left = 0;
            playerPositionMarker.style.top = 0;

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(UpdateIntervalMs));
            return;

            void OnWorkoutModified(WorkoutDetail adjustedWorkout)
            {
                workout = adjustedWorkout;
                graph.MarkDirtyRepaint();
            }
        }

        public void SetTraining(WorkoutTraining newTraining)
        {
            training = newTraining;
            // A null training stops SparseUpdate from doing work; FTP, weight and the scale keep
            // their earlier values.
            if (newTraining == null) return;

            ftp = (float)newTraining.MainRider.Ftp;
            weight = (float)newTraining.MainRider.Weight;
            // Requires Init to have set the workout, and the workout to have at least one
            // interval, or Max throws.
            originalWorkoutMaxPower = Mathf.Max(workout.Intervals.Max(x => x.MaxVisualValueInWatts(ftp, weight)), MinGraphRangeWatt);

            // Updates at once instead of waiting for the first tick.
            UpdateEffort(workoutEffortController.EffortData, newTraining.WorkoutTime);
            graph.MarkDirtyRepaint();
        }

        protected void SparseUpdate()
        {
            if (training == null) return;
            UpdateEffort(workoutEffortController.EffortData, training.WorkoutTime);
        }

        private void UpdateEffort(WorkoutRunEffortData effortData, double workoutDuration)
        {
            // The marker moves on every tick even with no new samples; with no samples yet,
            // LastOrDefault gives a zero power.
            DrawRiderPin(graph.contentRect, (float)workoutDuration, powerEffortValues.LastOrDefault().y);

            // Only the power count is checked, so heart-rate samples alone don't trigger a
            // rebuild.
            if (lastSampleCount == effortData.PowerSamples.Count) return;
            lastSampleCount = effortData.PowerSamples.Count;

            var effortSampleData = WorkoutGraphPainter.PrepareEffortData(effortData);
            powerEffortValues = effortSampleData.PowerSamples;
            heartRateEffortValues = effortSampleData.HeartRateSamples;

            effort.MarkDirtyRepaint();
        }

        private void DrawEffort(MeshGenerationContext mgc)
        {
            if (workout == null || !Root.GetDisplay() || powerEffortValues == null || powerEffortValues.Count < 1) return;
            var rect = mgc.visualElement.contentRect;
            // IsNormal rejects zero, NaN and infinite sizes, which appear before layout has
            // resolved.
            if (!float.IsNormal(rect.width) || rect.width < 10 || !float.IsNormal(rect.height) || rect.height < 10) return;

            var workoutDuration = workout.Duration;
            // Bucket width of about three pixels in workout time: a 3600 s workout on a 600 px
            // graph gives 18 s per bucket.
            var downsampleFilter = 3f / rect.width * workoutDuration;
            // ToList passes a new list, so the stored series itself isn't handed to the
            // downsampler.
            var downsampledPowerEffortValues = WorkoutGraphPainter.DownsampleEffortData(powerEffortValues.ToList(), downsampleFilter);
            downsampledPowerEffortValues = downsampledPowerEffortValues
                .Select(x => new Vector2(
                    x.x / workoutDuration * rect.width,
                    float.IsNaN(x.y) ? float.NaN : GetVerticalPosition(rect.height, x.y)
                ))
                .ToList();
            DrawGraphLine(mgc, downsampledPowerEffortValues, Color.white);

            if (((ICustomizableHeartRate)this).GetVisibility() && heartRateEffortValues.Count > 0)
            {
                var downsampledHeartRateEffortValues =
                    WorkoutGraphPainter.DownsampleEffortData(heartRateEffortValues.ToList(), downsampleFilter);
                downsampledHeartRateEffortValues = downsampledHeartRateEffortValues
                    .Select(x => new Vector2(
                        x.x / workoutDuration * rect.width,
                        float.IsNaN(x.y) ? float.NaN : rect.height - (rect.height * x.y / maxHeartRate)
                    ))
                    .ToList();
                DrawGraphLine(mgc, downsampledHeartRateEffortValues, new Color32(216, 58, 86, 255));
            }
        }

        private static void DrawGraphLine(MeshGenerationContext mgc, List<Vector2> drawData, Color32 color)
        {
            var painter = mgc.painter2D;
            painter.lineWidth = 3;
            painter.lineJoin = LineJoin.Round;
            painter.strokeColor = color;

            // A path starts at the first point and again after each NaN point; the NaN point
            // itself is never drawn.
            bool break_connection = true;
            foreach (var drawPoint in drawData)
            {
                if (break_connection)
                {
                    painter.BeginPath();
                    painter.MoveTo(drawPoint);
                    break_connection = false;
                }
                else if (float.IsNaN(drawPoint.y))
                {
                    break_connection = true;
                    painter.Stroke();
                }
                else
                {
                    painter.LineTo(drawPoint);
                }
            }

            // Strokes the last open path, which the loop leaves unfinished.
            painter.Stroke();
        }

        private float GetVerticalPosition(float rectHeight, float actualPower)
        {
            const float scalingCoefficient = 10f;
            const float halfMaxPowerDifference = 50f;

            // Power is linear up to twice the scale and logarithmic beyond it: with a scale of
            // 200, 450 W becomes 400 + 10·ln(2) ≈ 406.9.
            var maxPower = originalWorkoutMaxPower * 2;
            var actualPowerScaled = actualPower <= maxPower ? actualPower : maxPower + scalingCoefficient * Mathf.Log(1 + (actualPower - maxPower) / halfMaxPowerDifference);

            // Smaller y is higher. With a scale of 200 on a 100 px graph, 200 W maps to 0 and
            // 406.9 maps to about −103, so anything above the scale plots above the top edge.
            return rectHeight - (actualPowerScaled / originalWorkoutMaxPower) * rectHeight;
        }

        private void DrawWorkoutProfile(MeshGenerationContext mgc)
        {
            // FTP and weight stay zero until SetTraining or MockInit, and the profile can't be
            // converted to watts without them.
            if (ftp == 0 || weight == 0) return;

            if (workout == null || !Root.GetDisplay() || workout.Intervals == null || workout.Intervals.Count < 1) return;
            var rect = mgc.visualElement.contentRect;
            if (!float.IsNormal(rect.width) || rect.width < 10 || !float.IsNormal(rect.height) || rect.height < 10) return;

            riderPosFunc = WorkoutGraphPainter.DrawWorkoutProfile(mgc, workout, weight, ftp, originalWorkoutMaxPower);
        }

        /// <summary>
        /// Lifts the marker to the rider's current power when that is higher than the profile: a
        /// profile y of 60 and a power y of 30 give 30.
        /// </summary>
        private void DrawRiderPin(Rect rect, float time, float y)
        {
            if (riderPosFunc == null) return;
            var pos = riderPosFunc.Invoke(time);
            pos.y = Mathf.Min(pos.y, GetVerticalPosition(rect.height, y));
            playerPositionMarker.style.left = (int)pos.x;
            playerPositionMarker.style.top = (int)pos.y;
            // The tail runs from the marker down to the bottom of the background.
            playerPositionTail.style.height = background.contentRect.height - pos.y;
        }

        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            workout = CustomizationMockDataStore.Workout;
            ftp = 120f;
            weight = 80f;
            // Unlike SetTraining, this uses each interval's primary value and applies no 200 W
            // floor.
            originalWorkoutMaxPower = workout.Intervals.Max(x => x.PrimaryType.ConvertWorkoutUnitsToWatts(x.PrimaryValue, weight, ftp));
            // Number of one-per-step mock samples, and also the workout time passed for the mock.
            const int totalMockDuration = 300;

            // effort mock
            {
                var powerSamples = new List<double>();
                var heartRateSamples = new List<double>();
                var distanceSamples = new List<double>();
                double accumulatedDistance = 0;
                const double metersPerSecond = 5; // simulate rider going ~18 km/h
                double mockHr = 130;
                // Stops at the sample cap even when intervals remain.
                for (var i = 0; i < workout.Intervals.Count && powerSamples.Count < totalMockDuration; i++)
                {
                    var segment = workout.Intervals[i];
                    double intervalWatt = segment.PrimaryType.ConvertWorkoutUnitsToWatts(segment.PrimaryValue, weight, ftp);
                    
                    // Heart rate rises 10 per interval and then drifts by the same noise as the
                    // power.
                    mockHr += 10;
                    for (var t = 0; t < segment.Duration && powerSamples.Count < totalMockDuration; t++)
                    {
                        // Noise spans ±5% of the interval's watts, and the result is clamped at
                        // zero.
                        var noise = (UnityEngine.Random.value - 0.5) * 0.1 * intervalWatt;
                        var noisyWatt = Mathf.Max(0, (float)(intervalWatt + noise));
                        mockHr += noise;
                        
                        powerSamples.Add(noisyWatt);
                        heartRateSamples.Add(mockHr);
                        distanceSamples.Add(accumulatedDistance);
                        accumulatedDistance += metersPerSecond;
                    }
                }

                var mockData = new WorkoutRunEffortData(powerSamples, heartRateSamples, distanceSamples);
                // The counter starts at zero, so any non-empty mock triggers a full rebuild.
                UpdateEffort(mockData, totalMockDuration);
            }
            background.MarkDirtyRepaint();
            
            // this is necessary because this widget doesn't have size yet during MockInit call
            Root.RegisterCallback<GeometryChangedEvent>(evt => RegisterMockRepaint());
            RegisterMockRepaint();
            
            async void RegisterMockRepaint()
            {
                // Polls every 10 ms while attached to a panel; every GeometryChangedEvent calls
                // this again and starts another such loop.
                while (Root.panel != null)
                {
                    // we have async here because panel doesn't exist yet during mock init
                    await Task.Delay(10);
                    if (riderPosFunc == null) continue;
                    // Power zero maps to the bottom, so the Min keeps the profile's y and the
                    // marker sits on the profile at the end of the mock time.
                    DrawRiderPin(graph.contentRect, totalMockDuration, 0);
                }
            }
        }
    }
}
