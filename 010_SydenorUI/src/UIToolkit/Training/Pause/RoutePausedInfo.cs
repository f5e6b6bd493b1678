using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Maths;
using UnityEngine;
using UnityEngine.UIElements;
using static Sydenor.Backend.Translation.I18n;
using static Sydenor.Backend.Utils.Units;

namespace Sydenor.UI.UIToolkit.Training.Pause
{
    public class RoutePausedInfo : UitkTemplateScript
    {
        private const float BottomMargin = 108f;
        private const float GraphLineThickness = 8f;
        /// <summary>
        /// This is the delay in milliseconds between SetData and the start of the count-up.
        /// CoinsToGainShowDelay is the further wait after the count-up ends before the remaining
        /// coins appear.
        /// </summary>
        private const long AnimationDelayMs = 350;
        private const float AnimationDurationSec = 1f;
        private const long CoinsToGainShowDelay = 900;

        private readonly Label title;
        private readonly VisualElement graph;
        private readonly Label riddenLabel;
        private readonly Label coinsGainedLabel;
        private readonly VisualElement valuesToGain;
        private readonly Label toRideLabel;
        private readonly Label coinsToGainLabel;
        private readonly LottieImage explosionAnimation;
        
        private readonly Label distanceDoneValue;
        private readonly Label distanceDoneUnit;
        private readonly Label climbDoneValue;
        private readonly Label climbDoneUnit;
        private readonly Label movingTime;

        private readonly PauseInfoCareerBox careerBox;

        private RouteTrainingPausedStatsViewModel viewModel;
        /// <summary>
        /// One entry per profile sample from RouteGraphPainter; drawing uses only Item1, read as
        /// the sample's height.
        /// </summary>
        private List<(float, Color, Color, int)> routeProfileDrawSamples;
        private readonly VisualElement playerPositionMarker;
        private readonly VisualElement playerPositionTail;
        private IVisualElementScheduledItem animationSchedule;
        private float targetAnimationTime;
        /// <summary>
        /// The rider distance currently drawn, rising from zero to RiderCurrentPosition during the
        /// animation; the draw callback reads it.
        /// </summary>
        private float riderPositionAnimatedValue;

        public RoutePausedInfo(VisualElement root) : base(root)
        {
            title = root.AssertQ<Label>("RouteNameLabel");
            graph = root.AssertQ("ProfileBox");
            playerPositionMarker = graph.AssertQ("PlayerPosition");
            playerPositionTail = playerPositionMarker.AssertQ("Tail");
            playerPositionMarker.style.left = 0f;
            var progressInfo = graph.AssertQ("ProgressInfo");
            riddenLabel = progressInfo.AssertQ<Label>("Ridden");
            coinsGainedLabel = progressInfo.AssertQ("Done").AssertQ("Coins").AssertQ<Label>("Value");

            valuesToGain = progressInfo.AssertQ("Todo");
            toRideLabel = progressInfo.AssertQ<Label>("ToRide");
            coinsToGainLabel = valuesToGain.AssertQ("Coins").AssertQ<Label>("Value");
            explosionAnimation = progressInfo.AssertQ("Done").AssertQ<LottieImage>("ExplosionAnimation");
            valuesToGain.style.opacity = 0f;
            
            var achievedBoxes = root.AssertQ("AchievedBoxes");
            var distanceBox = achievedBoxes.AssertQ("DistanceBox");
            distanceDoneValue = distanceBox.AssertQ<Label>("ValueLabel");
            distanceDoneUnit = distanceBox.AssertQ<Label>("UnitLabel");
            
            var climbBox = achievedBoxes.AssertQ("ClimbBox");
            climbDoneValue = climbBox.AssertQ<Label>("ValueLabel");
            climbDoneUnit = climbBox.AssertQ<Label>("UnitLabel");
            
            var timeBox = achievedBoxes.AssertQ("TimeBox");
            movingTime = timeBox.AssertQ<Label>("ValueLabel");
            
            var careerBox = root.AssertQ("CareerBox");
            this.careerBox = new PauseInfoCareerBox(careerBox);
            
            // DrawRouteProfile runs whenever the graph is repainted, and Animate requests a
            // repaint on every frame.
            graph.generateVisualContent += DrawRouteProfile;
        }

        public void SetData(RouteTrainingPausedStatsViewModel data)
        {
            if (data == null) return;

            viewModel = data;
            routeProfileDrawSamples = RouteGraphPainter.PrepareRouteProfileSamples(viewModel.Route.Geometry, null);

            title.text = data.TrainingTitle.ToUpper();

            // Labels start in their zero state so the first frame matches f = 0 of the animation.
            riddenLabel.text = Get("PauseScreenRelativeDistanceDone", $"{0:0}%");
            coinsGainedLabel.text = $"+{0}";
            toRideLabel.text = Get("PauseScreenRelativeDistanceTodo", data.RemainingDistance.FormatDistance(UnitSystem));
            coinsToGainLabel.text = $"+{data.CoinsToGain}";
            valuesToGain.style.opacity = 0;
            
            var distanceParts = FormatDistanceParts(data.RiderDistance, UnitSystem).ToArray();
            distanceDoneValue.text = distanceParts[0];
            distanceDoneUnit.text = distanceParts[1];

            var climbParts = FormatClimbParts(data.RiderClimb, UnitSystem).ToArray();
            climbDoneValue.text = climbParts[0];
            climbDoneUnit.text = climbParts[1];

            movingTime.text = global::PeldaRia.Utils.Formatters.TimeFormatter.Format(data.MovingTimeInSeconds);
            
            careerBox.Set(data.EarnedExperience, data.CareerSnapshot);

            // Putting the end time one second ahead makes the immediate Animate call below compute
            // t = 0, so the first frame shows zero progress.
            targetAnimationTime = UnityEngine.Time.time + AnimationDurationSec;

            riderPositionAnimatedValue = 0;

            Root.schedule
                .Execute(() =>
                {
                    // The end time is reset here after the delay, so the full second counts from
                    // this moment.
                    targetAnimationTime = UnityEngine.Time.time + AnimationDurationSec;
                    animationSchedule = Root.schedule.Execute(Animate).Every(0);
                    explosionAnimation.Play();
                })
                .ExecuteLater(AnimationDelayMs);
            
            Animate();
        }

        private void Animate()
        {
            var time = UnityEngine.Time.time;
            // t is the elapsed fraction of the one-second window. At 0.5 s before the end, t = 0.5
            // and the ease-out gives f = 1 - 0.5² = 0.75, so values reach three quarters of their
            // targets halfway through.
            var t = Mathf.Clamp01((AnimationDurationSec - (targetAnimationTime - time)) / AnimationDurationSec);
            var f = 1f - Mathf.Pow(1f - t, 2f); // NOTE: ease out quad

            riddenLabel.text = Get("PauseScreenRelativeDistanceDone", $"{f * viewModel.PercentDistanceDone:0}%");
            coinsGainedLabel.text = $"+{f * viewModel.CoinsGained:0}";

            riderPositionAnimatedValue = (float)viewModel.RiderCurrentPosition * f;
            graph.MarkDirtyRepaint();

            // Past the end time, the repeating schedule is paused and the remaining coins fade in
            // after CoinsToGainShowDelay; because t is clamped, the last frame is drawn with f =
            // 1.
            if (time > targetAnimationTime)
            {
                animationSchedule?.Pause();

                Root.schedule.Execute(() => { valuesToGain.style.opacity = 1f; })
                    .ExecuteLater(CoinsToGainShowDelay);
            }
        }

        private void DrawRouteProfile(MeshGenerationContext mgc)
        {
            // Nothing is drawn before a view model with a route is set, while the root is hidden,
            // or when the geometry has fewer than three points.
            if (viewModel?.Route == null || !Root.GetDisplay() || viewModel.Route.Geometry == null ||
                viewModel.Route.Geometry.Count < 3) return;

            var rect = mgc.visualElement.contentRect;

            var distanceTotal = (float)viewModel.Route.RouteOverview.DistanceMeters;

            var graphRect = RouteGraphPainter.GetRouteCanvasMapping(
                viewModel.Route.Geometry, distanceTotal,
                rect, GraphLineThickness, BottomMargin);

            if (graphRect == Rect.zero) return;

            var sampleCount = routeProfileDrawSamples.Count;
            var normalizedHeights = (from x in routeProfileDrawSamples select (x.Item1 - graphRect.yMin) / graphRect.height)
                .ToArray();
            // A normalized height of 0 lands 8 px above the bottom and 1 at the top. Samples are
            // spread evenly across the width, so index i sits at i / (n - 1) of it.
            var yPositions = (from x in normalizedHeights select rect.height - x * (rect.height - 8f) - 8f).ToArray();
            var xPositions = (from i in Enumerable.Range(0, sampleCount) select i / (sampleCount - 1f) * rect.width)
                .ToArray();
            
            var relativeRiderPosition = riderPositionAnimatedValue / distanceTotal;
            
            var colorLeft = new Color(0.99f, 0.80f, 0.00f);
            var colorRight = new Color(0.44f, 0.06f, 0.91f);
            
            // Samples whose fraction of the width is below the rider's fraction of the total
            // distance get the left colour; the rest get the right one.
            var drawData = routeProfileDrawSamples
                .Select((x, i) => new RouteGraphPainter.RouteDrawData()
                {
                    X = xPositions[i],
                    Y = yPositions[i],
                    Color = (i / (sampleCount - 1f)) < relativeRiderPosition ? colorLeft : colorRight
                }).ToList();

            // Clamping to n - 2 keeps riderSegment + 1 a valid index. With 11 samples and the
            // rider at 0.37, floor(3.7) = 3 picks the segment between samples 3 and 4. VTMath.Lerp
            // takes those two points and the rider's x.
            var riderSegment = Mathf.Clamp(Mathf.FloorToInt(relativeRiderPosition * (sampleCount - 1)), 0, sampleCount - 2);
            var riderPosition = new Vector2(relativeRiderPosition * rect.width, VTMath.Lerp(xPositions[riderSegment], yPositions[riderSegment], xPositions[riderSegment + 1], yPositions[riderSegment + 1], relativeRiderPosition * rect.width));
            
            // An extra point at the rider's exact position splits the line there; it carries the
            // right colour.
            drawData.Insert(riderSegment + 1, new RouteGraphPainter.RouteDrawData()
            {
                X = riderPosition.x,
                Y = riderPosition.y,
                Color = colorRight
            });
            
            RouteGraphPainter.DrawRouteMesh(mgc, drawData);

            RouteGraphPainter.DrawRouteLine(mgc, drawData, GraphLineThickness);

            // The marker's style is set through the scheduler rather than during mesh generation;
            // its tail runs from the rider's point down to the bottom of the graph.
            graph.schedule.Execute(() =>
            {
                playerPositionMarker.style.top = riderPosition.y;
                playerPositionMarker.style.left = riderPosition.x;
                playerPositionTail.style.height = graph.contentRect.height - riderPosition.y;
            });
        }
    }
}
