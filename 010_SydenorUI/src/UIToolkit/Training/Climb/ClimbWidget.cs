/*
 * Draws a scrolling elevation profile of the current route around the rider and places a position
 * marker and slope readout on it. Init stores the route and registers SparseUpdate on a 33 ms
 * interval. Each SparseUpdate runs GetRouteCanvasMapping, which picks a distance window, copies
 * and trims the geometry inside it and computes the rider's pixel position, then requests a
 * repaint. DrawRouteProfile later turns the saved routeMapping and relevantGeometry into coloured
 * mesh and line geometry. The customization hooks re-read the options, and MockInit draws a
 * preview from mock data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.UIToolkit.Training.Climb.Customization;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.Logging;
using PeldaRia.Maths;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Climb
{
    public class ClimbWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableEditation, ICustomizableAffected,
        ICustomizableMock
    {
        private readonly IRideScreenCustomizationManager customizationManager;
        private RideScreenVariant rideScreenVariant;

        private readonly VisualElement graph;
        private readonly VisualElement playerPositionMarker;
        private readonly VisualElement playerPositionTail;
        private readonly VisualElement infoBox;
        private readonly Label elevationValueLabel;
        private readonly VisualElement routeNameBox;
        private readonly Label routeNameLabel;
        /// <summary>
        /// Lower bound of the visible distance window, 60 m, used by the speed-based clamp.
        /// </summary>
        private const float GraphDistanceRangeMetresMin = 6 * 10.0f;
        /// <summary>
        /// Upper bound of the visible distance window, 240 m; the window is also never wider than
        /// the route itself.
        /// </summary>
        private const float GraphDistanceRangeMetresMax = 24 * 10.0f;
        /// <summary>
        /// Seconds of travel the speed-based window tries to show: 12 times the current speed,
        /// before clamping.
        /// </summary>
        private const float GraphDistancePrefSeconds = 3 * 4f;

        /// <summary>
        /// Divides the pixel aspect ratio when computing the smallest altitude span, so flat
        /// sections are not stretched into steep-looking curves.
        /// </summary>
        private const float MaxRouteNormalizationFactor = 3;
        private const float GraphLineThickness = 8.0f;

        // Spacing between adjacent interval rectangles in canvas-space pixels
        private const float GraphIntervalSpacing = 2.0f;
        /// <summary>
        /// Pixels kept free at the bottom of the graph; GetRouteCanvasMapping lowers the altitude
        /// floor by the matching share of the range.
        /// </summary>
        private const float BottomMargin = 40f;

        public Action OnCustomizeReload { get; set; }
        private const bool UseFixedGraphDistance = true;

        /// <summary>
        /// Maps the visible window: x is the start distance, width the distance span, y the
        /// altitude floor and height the altitude span. Rect.zero means no usable mapping, and
        /// DrawRouteProfile then draws nothing.
        /// </summary>
        private Rect routeMapping = Rect.zero;

        private RouteDetail route;
        private IRouteRider rider;
        private Vector2 riderPosition;
        /// <summary>
        /// Last lap distance used, so the marker keeps its place while no route rider is set.
        /// </summary>
        private double lastKnownRiderDistance;

        /// <summary>
        /// These lists are cleared and refilled on each update or repaint instead of being
        /// reallocated.
        /// </summary>
        private readonly List<RouteGeometryPointData> relevantGeometry = [];
        private readonly List<(float alt, float x, Color color)> profileSamples = [];
        private readonly List<RouteGraphPainter.RouteDrawData> drawSamples = [];
        /// <summary>
        /// Start and end distance of the window from the last successful mapping; NaN until one has
        /// been computed.
        /// </summary>
        public (float min, float max) LastDistanceRange { get; private set; } = (float.NaN, float.NaN);

        public ClimbWidget(VisualElement root) : base(root)
        {
            this.customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();

            graph = root.AssertQ("RouteProfile");
            playerPositionMarker = graph.AssertQ("PlayerPosition");
            playerPositionTail = playerPositionMarker.AssertQ("Tail");
            infoBox = root.AssertQ("ProgressInfo");

            elevationValueLabel = infoBox.Q<Label>("ElevationValue");
            routeNameBox = infoBox.Q("RouteNameBox");
            routeNameLabel = routeNameBox.Q<Label>("RouteName");
            elevationValueLabel.text = "+0.0";

            playerPositionMarker.style.left = 0;
            playerPositionTail.style.top = 0;

            // The profile mesh is built only in this callback, which runs when the graph is
            // repainted after MarkDirtyRepaint.
            graph.generateVisualContent += DrawRouteProfile;
        }

        public void SetRider(SydenorRider riderToSet)
        {
            // Warm-up and cool-down free-ride riders are ignored, so the previously set rider
            // stays in place.
            if (riderToSet is FreeRideRider { IsWarmupOrCooldownRider: true })
                return;

            // A rider that is not an IRouteRider becomes null here, and SparseUpdate then falls
            // back to lastKnownRiderDistance.
            rider = riderToSet as IRouteRider;
        }

        public void Init(RideScreenVariant variant, RouteDetail routeToSet)
        {
            rideScreenVariant = variant;
            route = routeToSet;
            routeNameLabel.text = route?.RouteOverview?.Name ?? string.Empty;
            UpdateOptions();
            // Runs once right away so the widget is drawn before the first timed update. At that
            // point lastKnownRiderDistance still holds its earlier value, because the reset to
            // zero comes after this call.
            SparseUpdate();

            lastKnownRiderDistance = 0.0;
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(33d));
        }

        private void UpdateOptions()
        {
            ClimbWidgetCustomization options = customizationManager.GetClimbWidget(rideScreenVariant);
            bool isRouteNameVisible = options.RouteNameVisibility;
            // With the route name hidden, the elevation value is centred in the info box instead
            // of being pushed to one side.
            infoBox.style.justifyContent = isRouteNameVisible ? Justify.SpaceBetween : Justify.Center;
            routeNameBox.SetDisplay(isRouteNameVisible);
        }

        private void SparseUpdate()
        {
            if (route == null)
                return;

            var distance = (float)(rider?.LapDistance ?? lastKnownRiderDistance);
            lastKnownRiderDistance = distance;

            // Current speed, 0 when unknown; NaN guard
            double rawSpeed = rider?.GetCurrentValue(SydenorAttribute.Speed) ?? 0;
            var speed = double.IsNaN(rawSpeed) ? 0f : (float)rawSpeed;
            // Fills riderPosition, routeMapping and relevantGeometry, which the marker styling
            // below and the later repaint both read.
            GetRouteCanvasMapping(distance, speed);
            playerPositionMarker.style.left = riderPosition.x;
            // The 4 px offset lifts the marker slightly above the profile line.
            playerPositionMarker.style.top = riderPosition.y - 4;
            // The tail runs from the marker down to the bottom edge of the graph.
            playerPositionTail.style.height = graph.contentRect.height - riderPosition.y;

            // Slope is multiplied by 100 to give a percentage; only the first part of the
            // formatted result is shown.
            var slope = (float)(rider?.Route.GetSlope(distance) ?? 0) * 100f;

            elevationValueLabel.text = Units.FormatSlopeParts(slope, true).Item1;

            graph.MarkDirtyRepaint();
        }

        private void DrawRouteProfile(MeshGenerationContext mgc)
        {
            if (route == null || !Root.GetDisplay() || routeMapping == Rect.zero)
                return;

            var contentRect = mgc.visualElement.contentRect;

            PrepareRouteProfileSamples(routeMapping, relevantGeometry, profileSamples);

            drawSamples.Clear();
            for (int i = 0; i < profileSamples.Count; i++)
            {
                var (alt, fx, color) = profileSamples[i];
                // fy is the sample's altitude as a fraction of the altitude range, from 0 at the
                // floor to 1 at the top.
                float fy = (alt - routeMapping.yMin) / routeMapping.height;
                // Y is inset by the line thickness, so fy 0 lands at height minus thickness and fy
                // 1 lands at 0, keeping the thick line inside the element.
                drawSamples.Add(new RouteGraphPainter.RouteDrawData
                {
                    X = fx * contentRect.width,
                    Y = contentRect.height - fy * (contentRect.height - GraphLineThickness) - GraphLineThickness,
                    Color = color,
                });
            }

            RouteGraphPainter.DrawSpacedRouteMesh(mgc, drawSamples, GraphIntervalSpacing, 0.42f);
            RouteGraphPainter.DrawSpacedRouteLine(mgc, drawSamples, GraphLineThickness, GraphIntervalSpacing);
        }

        private static void PrepareRouteProfileSamples(
            Rect routeMapping,
            IReadOnlyList<RouteGeometryPointData> geometry,
            List<(float alt, float x, Color color)> resampled)
        {
            resampled.Clear();
            for (int i = 0; i < geometry.Count; i++)
            {
                // Each point takes the slope colour of the segment that leads to the next point.
                // The last point has no next segment, so it reuses the colour of the point before
                // it.
                var color = i < geometry.Count - 1
                    ? RouteGraphPainter.RouteSlopeColor(geometry[i].Altitude, geometry[i + 1].Altitude, geometry[i + 1].Distance - geometry[i].Distance)
                    : resampled[^1].color;
                // x is normalized to 0..1 across the window; DrawRouteProfile scales it by the
                // element width.
                float fx = (float)VTMath.InverseLerp(routeMapping.xMin, routeMapping.xMax, geometry[i].Distance);
                resampled.Add(((float)geometry[i].Altitude, fx, color));
            }
        }

        private void GetRouteCanvasMapping(float riderDistance, float speed)
        {
            var geometry = route?.Geometry;
            var totalDistance = (float)(route?.RouteOverview?.DistanceMeters ?? double.NaN);

            var rect = graph.contentRect;
            // Missing geometry, an unknown route length, or a layout that is not ready or under 10
            // px clears the mapping, which stops drawing.
            if (geometry == null
                || geometry.Count < 2
                || float.IsNaN(totalDistance) || float.IsNaN(rect.width) || float.IsNaN(rect.height)
                || rect.width < 10f || rect.height < 10f)
            {
                routeMapping = Rect.zero;
                riderPosition = Vector2.zero;
                relevantGeometry.Clear();
                return;
            }

            float graphDistanceRange = Mathf.Clamp(
                GraphDistancePrefSeconds * speed,
                GraphDistanceRangeMetresMin,
                Mathf.Min(totalDistance, GraphDistanceRangeMetresMax));

            // With this flag set, the speed-based value is replaced by the route length capped at
            // 240 m.
            if (UseFixedGraphDistance)
                graphDistanceRange = Mathf.Min(totalDistance, GraphDistanceRangeMetresMax);

            // The rider normally sits a quarter of the way across the window. Example with a 5000
            // m route and a 240 m window: a rider at 100 m gives a window of 40 to 280 m.
            float riderIndicatorPos = 0.25f;
            float graphStartDistance = riderDistance - riderIndicatorPos * graphDistanceRange;
            float graphEndDistance = graphStartDistance + graphDistanceRange;
            // Pull window back if it overshoots the route end, keeping total width constant
            if (graphEndDistance > totalDistance)
            {
                graphEndDistance = totalDistance;
                graphStartDistance = totalDistance - graphDistanceRange;
                riderIndicatorPos = 1f - (graphEndDistance - riderDistance) / graphDistanceRange;
            }
            else if (graphStartDistance < 0f)
            {
                graphStartDistance = 0f;
                graphEndDistance = graphDistanceRange;
                riderIndicatorPos = riderDistance / graphDistanceRange;
            }

            LastDistanceRange = (graphStartDistance, graphEndDistance);

            relevantGeometry.Clear();
            // Find the outer geometry points that bracket [graphStartDistance, graphEndDistance],
            // grabbing one point outside each edge so the clamped segment has full context.
            var segmentIndexFrom = 0;
            for (int i = geometry.Count - 1; i >= 0; i--)
            {
                if (geometry[i].Distance <= graphStartDistance)
                {
                    segmentIndexFrom = i;
                    break;
                }
            }

            var segmentIndexTo = geometry.Count - 1;
            for (int i = 0; i < geometry.Count; i++)
            {
                if (geometry[i].Distance >= graphEndDistance)
                {
                    segmentIndexTo = i;
                    break;
                }
            }

            for (int i = segmentIndexFrom; i <= segmentIndexTo; i++)
                relevantGeometry.Add(geometry[i]);

            // The first and last copied points are replaced with points interpolated at exactly
            // the window edges, so the profile starts and ends at the window borders.
            relevantGeometry[0] = new RouteGeometryPointData
            {
                Altitude = VTMath.Lerp(geometry[segmentIndexFrom].Distance, geometry[segmentIndexFrom].Altitude,
                    geometry[segmentIndexFrom + 1].Distance, geometry[segmentIndexFrom + 1].Altitude, graphStartDistance),
                Distance = graphStartDistance,
            };

            relevantGeometry[^1] = new RouteGeometryPointData
            {
                Altitude = VTMath.Lerp(geometry[segmentIndexTo - 1].Distance, geometry[segmentIndexTo - 1].Altitude,
                    geometry[segmentIndexTo].Distance, geometry[segmentIndexTo].Altitude, graphEndDistance),
                Distance = graphEndDistance,
            };

            double min = relevantGeometry[0].Altitude;
            double max = min;
            for (int i = 1; i < relevantGeometry.Count; i++)
            {
                double alt = relevantGeometry[i].Altitude;
                if (alt > min)
                    min = alt;
                else if (alt < max)
                    max = alt;
            }

            var geometryMax = (float)min;
            var geometryMin = (float)max;
            var geometryRange = geometryMax - geometryMin;

            // Smallest altitude span shown, in metres. Example: a 400x200 px graph with a 240 m
            // window gives 160/398*240/3, about 32 m. Any span smaller than that is widened
            // symmetrically around its centre.
            float ratio = (rect.height - BottomMargin) / (rect.width - 2f) * graphDistanceRange / MaxRouteNormalizationFactor;
            if (geometryRange < ratio)
            {
                float amount = ratio / 2;
                float ratioCenter = (geometryMax + geometryMin) / 2;
                geometryMax = ratioCenter + amount;
                geometryMin = ratioCenter - amount;
            }

            geometryMin -= BottomMargin / rect.height * geometryRange;
            geometryRange = geometryMax - geometryMin;

            RouteGeometryPointData from = null;
            RouteGeometryPointData to = null;

            // from becomes the last point at or before the rider, and to becomes the first point
            // at or after the rider. The rider's altitude is interpolated between these two
            // points.
            foreach (var step in relevantGeometry)
            {
                if (step.Distance <= riderDistance)
                    from = step;
                if (step.Distance >= riderDistance)
                {
                    to = step;
                    break;
                }
            }

            if (from != null && to != null)
            {
                var y = ((float)VTMath.Lerp(from.Distance, from.Altitude, to.Distance, to.Altitude, riderDistance) - geometryMin) / geometryRange;

                // The y value is inverted because canvas y grows downward. If no bracketing pair
                // is found, the previous riderPosition is kept.
                riderPosition = new Vector2(riderIndicatorPos * rect.width, rect.height - y * rect.height);
            }

            routeMapping = new Rect(graphStartDistance, geometryMin, graphEndDistance - graphStartDistance, geometryRange);
        }

        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            route = CustomizationMockDataStore.Route;
            // The preview places the rider at 20% of the mock route length with zero speed, and
            // shows a fixed elevation text.
            float distance = (float)route.RouteOverview.DistanceMeters;
            routeNameLabel.text = I18n.Get("ClimbWidgetRouteNamePlaceholder");
            UpdateOptions();

            // The layout may not be ready yet when MockInit is called, so defer if needed.
            UpdateGraphDeferred();
            return;

            async void UpdateGraphDeferred()
            {
                // Wait for layout to settle
                while (Root.panel == null || float.IsNaN(this.graph.contentRect.height))
                    await Task.Delay(10);

                GetRouteCanvasMapping(distance * 0.2f, 0f);
                playerPositionMarker.style.left = riderPosition.x;
                playerPositionMarker.style.top = riderPosition.y - 4;
                playerPositionTail.style.height = graph.contentRect.height - riderPosition.y;
                elevationValueLabel.text = "+1.2"; // mock value
                graph.MarkDirtyRepaint();
            }
        }

        void ICustomizableEditation.OnCustomizeEdit()
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<ClimbWidgetCustomizationScreen>();
            // When the customization screen saves and goes back, the preview is rebuilt with
            // MockInit, and then the OnCustomizeReload subscribers are notified.
            screen.Init(rideScreenVariant, () => //save & back
            {
                // for mock
                ((ICustomizableMock)this).MockInit(rideScreenVariant);

                OnCustomizeReload?.Invoke();
            });

            Screens.Push(screen);
        }

        void ICustomizableEditation.OnCustomizeReset()
        {
            // Replaces the stored climb widget settings for this variant with the defaults,
            // whatever the current value is.
            customizationManager.SetClimbWidget(rideScreenVariant, _ => ClimbWidgetCustomization.CreateDefault(rideScreenVariant));
        }

        void ICustomizableAffected.OnCustomizeUpdate()
        {
            // Re-applies the route-name visibility and layout from the current stored settings.
            UpdateOptions();
        }
    }
}
