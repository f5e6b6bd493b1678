/*
 * Draws a small elevation profile of the route around the rider and rescales it as the rider
 * moves. Init stores the route and registers SparseUpdate every 33 ms. Each update reads the
 * rider's route distance and speed, lets GetRouteCanvasMapping choose a distance window, a
 * vertical range and the marker position, moves the marker element and requests a repaint. The
 * repaint runs DrawRouteProfile through generateVisualContent, which turns the window's geometry
 * into pixel samples and paints a filled mesh and a slope-coloured line. relevantGeometry,
 * routeMapping and riderPosition carry state from the update to the repaint, and SetRider can
 * switch all drawing off.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.Backend;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Workout.ControlWorkout;
using PeldaRia.Maths;

namespace Sydenor.UI.UIToolkit.Training.Main
{
    public class AdvancedGradeIndicatorProfile : UitkTemplateScript
    {
        /// <summary>
        /// The window length in metres is GraphDistancePrefSeconds times speed, clamped to this
        /// range and to the route length.
        /// </summary>
        const float GraphDistanceRangeMetresMin = 60;
        const float GraphDistanceRangeMetresMax = 240;
        const float GraphDistancePrefSeconds = 12;
        /// <summary>
        /// Divides the minimum vertical span in GetRouteCanvasMapping, so a larger value lets
        /// flatter stretches fill more of the graph height.
        /// </summary>
        const float MaxRouteNormalizationFactor = 5;

        const float GraphLineThickness = 3;
        const float GraphIntervalSpacing = 2;
        const float BottomMargin = 0;

        readonly VisualElement graph;
        readonly VisualElement playerPositionMarker;
        /// <summary>
        /// Geometry points inside the current window, with the first and last replaced by points
        /// exactly at the window edges. GetRouteCanvasMapping rebuilds it and DrawRouteProfile
        /// reads it.
        /// </summary>
        readonly List<RouteGeometryPointData> relevantGeometry = new();
        /// <summary>
        /// Per point: altitude, x as a 0..1 fraction across the window, and slope colour. Refilled
        /// on every repaint.
        /// </summary>
        readonly List<(float, float, Color)> profileSamples = new();
        readonly List<RouteGraphPainter.RouteDrawData> drawSamples = new();

        RouteDetail route;
        IRouteRider rider;
        Vector2 riderPosition;
        double lastKnownRiderDistance;
        /// <summary>
        /// Window in route space: x is the start distance, width the window length, y the lowest
        /// shown altitude and height the altitude span. Rect.zero means there is nothing to draw.
        /// </summary>
        Rect routeMapping = Rect.zero;
        bool renderGeometry = true;

        public AdvancedGradeIndicatorProfile(VisualElement root) : base(root)
        {
            graph = root.AssertQ("SimplifiedClimb");
            playerPositionMarker = graph.AssertQ("CurrentPosition");
            playerPositionMarker.style.left = 0;
            graph.generateVisualContent += DrawRouteProfile;
        }

        /// <summary>
        /// Warmup and cooldown free-ride riders are ignored, so the previous rider and drawing
        /// state stay. A free-ride rider in a Slope control workout turns profile and marker off. A
        /// rider that is not an IRouteRider leaves rider null, and updates then use the last known
        /// distance and zero speed.
        /// </summary>
        public void SetRider(SydenorRider riderToSet)
        {
            if (riderToSet is FreeRideRider freeRideRider && freeRideRider.IsWarmupOrCooldownRider)
                return;

            renderGeometry = riderToSet is not FreeRideRider { ControlWorkoutType: ControlWorkoutType.Slope };
            rider = riderToSet as IRouteRider;
        }

        public void Init(RouteDetail routeToSet)
        {
            route = routeToSet;

            // One update runs at once so the first repaint has a mapping, before the periodic 33
            // ms updates begin.
            SparseUpdate();
            lastKnownRiderDistance = 0;

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(33));
        }

        void SparseUpdate()
        {
            if (route == null)
                return;

            // Without a rider the last known distance is reused, so the window stays where it was.
            float riderDistance = (float)(rider?.RouteDistance ?? lastKnownRiderDistance);
            lastKnownRiderDistance = riderDistance;
            double speed = rider?.GetCurrentValue(SydenorAttribute.Speed) ?? 0;
            // A NaN speed counts as zero, which gives the shortest 60 m window.
            speed = double.IsNaN(speed) ? 0 : speed;

            GetRouteCanvasMapping(riderDistance, (float)speed);

            playerPositionMarker.SetDisplay(renderGeometry);
            playerPositionMarker.style.left = riderPosition.x;
            // The marker starts 1.5 px above the rider point, half of GraphLineThickness, and its
            // height reaches down to the bottom of the graph.
            playerPositionMarker.style.top = riderPosition.y - 1.5f;
            playerPositionMarker.style.height = graph.contentRect.height - riderPosition.y;

            graph.MarkDirtyRepaint();
        }

        void DrawRouteProfile(MeshGenerationContext mgc)
        {
            // Drawing waits for a mapping; GetRouteCanvasMapping resets it to Rect.zero whenever
            // route data, drawing state or layout size is unusable.
            if (route == null || !Root.GetDisplay() || routeMapping == Rect.zero || !renderGeometry)
                return;
            
            var contentRect = mgc.visualElement.contentRect;
            PrepareRouteProfileSamples(routeMapping, relevantGeometry, profileSamples);

            drawSamples.Clear();
            for (int i = 0; i < profileSamples.Count; i++)
            {
                var sample = profileSamples[i];
                // Altitude is normalised within the mapped range, then flipped so higher ground is
                // drawn higher, with the line thickness kept inside the box. Example with height
                // 40: normY 1 gives Y 0, normY 0 gives Y 37, normY 0.5 gives 40 - 18.5 - 3 = 18.5.
                float normY = (sample.Item1 - routeMapping.yMin) / routeMapping.height;
                drawSamples.Add(new RouteGraphPainter.RouteDrawData()
                {
                    X = sample.Item2 * contentRect.width,
                    Y = contentRect.height - normY *(contentRect.height - GraphLineThickness) - GraphLineThickness,
                    Color = sample.Item3
                });
            }

            // The mesh is drawn first so the line is painted over it.
            RouteGraphPainter.DrawSpacedRouteMesh(mgc, drawSamples, GraphIntervalSpacing, 0.42f);
            RouteGraphPainter.DrawSpacedRouteLine(mgc, drawSamples, GraphLineThickness, GraphIntervalSpacing);
        }

        /// <summary>
        /// Each point is coloured by the slope to the next point; the last point has no next one
        /// and repeats the previous sample's colour. X is the point's distance as a fraction of the
        /// window, 0 at its start and 1 at its end.
        /// </summary>
        static void PrepareRouteProfileSamples(Rect routeMapping, IReadOnlyList<RouteGeometryPointData> geometry, List<(float, float, Color)> resampled)
        {
            resampled.Clear();
            for (int i = 0; i < geometry.Count; i++)
            {
                var color = i < geometry.Count - 1
                    ? RouteGraphPainter.RouteSlopeColor(geometry[i].Altitude, geometry[i + 1].Altitude, geometry[i + 1].Distance - geometry[i].Distance)
                    : resampled[^1].Item3;
                float pointX = (float)VTMath.InverseLerp(routeMapping.xMin, routeMapping.xMax, geometry[i].Distance);
                resampled.Add(((float)geometry[i].Altitude,
                    pointX,
                    color));
            }
        }

        void GetRouteCanvasMapping(float riderDistance, float speed)
        {
            var geometry = route?.Geometry;
            var routeLength = (float?)route?.RouteOverview?.DistanceMeters ?? float.NaN;
            var contentRect = graph.contentRect;
            // Missing route data, fewer than two points, disabled drawing or a content area under
            // 10 px clears the mapping, which stops DrawRouteProfile from drawing.
            if (geometry == null || geometry.Count < 2 || !renderGeometry || float.IsNaN(routeLength) || float.IsNaN(contentRect.width) || float.IsNaN(contentRect.height) || contentRect.width < 10 || contentRect.height < 10)
            {
                routeMapping = Rect.zero;
                riderPosition = Vector2.zero;
                relevantGeometry.Clear();
                return;
            }
            
            //determine graph distance range and rider position on it
            float distance = Mathf.Clamp(GraphDistancePrefSeconds * speed, GraphDistanceRangeMetresMin, Mathf.Min(routeLength, GraphDistanceRangeMetresMax));
            // Example: at 10 m/s the window is 120 m, and with the rider a quarter in at distance
            // 1000 it spans 970 to 1090. Below 5 m/s it stays 60 m; above 20 m/s it is capped at
            // 240 m or the route length.
            float riderInRange = 0.25f;
            float graphBeg = riderDistance - riderInRange * distance;
            float graphEnd = graphBeg + distance;

            // Near the route end the window is pinned to it and the rider moves right: with route
            // length 1050 the window is 930 to 1050 and riderInRange 1 - 50/120 ≈ 0.58. Near the
            // start it is pinned at 0 and the rider moves left.
            if (graphEnd > routeLength)
            {
                graphEnd = routeLength;
                graphBeg = routeLength - distance;
                riderInRange = 1 - (graphEnd - riderDistance) / distance;
            }
            else if (graphBeg < 0)
            {
                graphBeg = 0;
                graphEnd = distance;
                riderInRange = riderDistance / distance;
            }

            //find geometry points that are in displayed range
            int includedBeg = 0;
            // includedBeg becomes the last point at or before the window start and includedEnd the
            // first point at or after its end, so the copied points bracket the window. If none
            // qualify, they stay the first and last point.
            for (int i = geometry.Count - 1; i >= 0; i--)
            {
                if (geometry[i].Distance <= graphBeg)
                {
                    includedBeg = i;
                    break;
                }
            }
            int includedEnd = geometry.Count - 1;
            for (int i = 0; i < geometry.Count; i++)
            {
                if (geometry[i].Distance >= graphEnd)
                {
                    includedEnd = i;
                    break;
                }
            }

            relevantGeometry.Clear();
            for (int i = includedBeg; i <= includedEnd; i++)
            {
                relevantGeometry.Add(geometry[i]);
            }

            // The bracketing points are replaced by points at exactly graphBeg and graphEnd, with
            // altitudes from VTMath.Lerp over the two geometry points around each edge.
            relevantGeometry[0] = new RouteGeometryPointData()
            {
                Altitude = VTMath.Lerp(geometry[includedBeg].Distance, geometry[includedBeg].Altitude, geometry[includedBeg + 1].Distance, geometry[includedBeg + 1].Altitude, graphBeg),
                Distance = graphBeg
            };
            relevantGeometry[^1] = new RouteGeometryPointData()
            {
                Altitude = VTMath.Lerp(geometry[includedEnd - 1].Distance, geometry[includedEnd - 1].Altitude, geometry[includedEnd].Distance, geometry[includedEnd].Altitude, graphEnd),
                Distance = graphEnd
            };

            //determine y range and rider position
            double maxY = relevantGeometry[0].Altitude, minY = maxY;

            for (int i = 1; i < relevantGeometry.Count; i++)
            {
                double altitude = relevantGeometry[i].Altitude;
                if (altitude > maxY) maxY = altitude;
                else if (altitude < minY) minY = altitude;
            }

            float maxYFloat = (float)maxY;
            float minYFloat = (float)minY;
            float yRange = maxYFloat - minYFloat;
            // Smallest allowed altitude span, scaled by window length and graph aspect ratio.
            // Example: height 40, width 202, window 120 m gives 40 / 200 * 120 / 5 = 4.8 m, so a
            // flatter stretch is widened to 4.8 m around its midpoint.
            float minYRange = (contentRect.height - BottomMargin) / (contentRect.width - 2) * distance / MaxRouteNormalizationFactor;
            //normalize y scale for small elevation changes in short range
            if (yRange < minYRange)
            {
                float diff = minYRange / 2;
                float avg = (maxYFloat + minYFloat) / 2;
                maxYFloat = avg + diff;
                minYFloat = avg - diff;
            }

            // With BottomMargin at 0 this leaves minYFloat unchanged; yRange is recomputed because
            // either bound may have moved above.
            minYFloat -= (BottomMargin / contentRect.height) * yRange;
            yRange = maxYFloat - minYFloat;

            RouteGeometryPointData prevPoint = null;
            RouteGeometryPointData nextPoint = null;

            // prevPoint ends as the last point at or before the rider and nextPoint as the first
            // at or after; an exact match makes both the same point.
            foreach (var point in relevantGeometry)
            {
                if (point.Distance <= riderDistance)
                {
                    prevPoint = point;
                }

                if (point.Distance >= riderDistance)
                {
                    nextPoint = point;
                    break;
                }
            }

            // If either point is missing, the marker keeps its previous position.
            if (prevPoint != null && nextPoint != null)
            {
                float altitude = (float)VTMath.Lerp(prevPoint.Distance, prevPoint.Altitude, nextPoint.Distance, nextPoint.Altitude, riderDistance);
                float normY = ((altitude - minYFloat) / yRange);
                riderPosition = new Vector2(riderInRange * contentRect.width, contentRect.height - normY * contentRect.height);
            }


            routeMapping = new Rect(graphBeg, minYFloat, graphEnd - graphBeg, yRange);
        }

        /// <summary>
        /// Shows a static preview from mock route data, does nothing once a route is set, and
        /// registers no periodic update.
        /// </summary>
        public void MockInit()
        {
            if (route != null)
                return;

            route = CustomizationMockDataStore.Route;
            var distance = (float)route.RouteOverview.DistanceMeters;

            async void DelayedInit()
            {
                //wait until the graph layout has a usable size
                while (true)
                {
                    await Task.Delay(10);

                    // Waits while the element is on a panel but has no usable height. Once that
                    // passes, or if it has no panel, the mapping is computed once for a point at
                    // 20% of the route at zero speed, giving a 60 m window.
                    if (Root.panel != null && (float.IsNaN(graph.contentRect.height) || graph.contentRect.height < 2))
                        continue;

                    GetRouteCanvasMapping(distance * 0.2f, 0);
                    playerPositionMarker.style.left = 25;
                    graph.MarkDirtyRepaint();
                    break;
                }
            }
            
            DelayedInit();
        }
    }
}
