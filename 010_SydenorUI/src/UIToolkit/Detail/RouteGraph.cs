/*
 * Draws a route's elevation profile in a UI Toolkit panel, with a progress overlay, coloured
 * segment and climb lines, and flags that open tooltips. Set is the entry point: it stores the
 * geometry, segments, climbs and progress, rebuilds the flag elements, builds drawData through
 * PrepareDrawData and marks the four drawn elements for repaint. The four generateVisualContent
 * callbacks each map drawData onto their own content rect with the same altitude-to-pixel formula,
 * and DrawRouteProfile also places the rider pin and the flags on the next scheduler tick. A later
 * load of more detailed geometry replaces the samples and repaints again, while tooltip target
 * changes choose which segment or climb is highlighted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.RouteSegments;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class RouteGraph : DetailContainerScript
    {
        /// <summary>
        /// Passed to the canvas mapping and subtracted from a flag's y to set its top, so flags sit
        /// this many pixels above the profile point they mark.
        /// </summary>
        private const float BottomMargin = 48f;
        private const float GraphLineThickness = 8f;
        private const float RouteSegmentLineThickness = 8f;
        /// <summary>
        /// Gap between the profile line and the segment colour line beneath it; with an 8 px line
        /// the segment line is drawn 12 px below each profile point.
        /// </summary>
        private const float RouteSegmentLineSpacing = 4f;
        
        private readonly HorizontalGraphRuler horizontalRuler;
        private readonly VisualElement graph;
        private readonly VisualElement progressOverlay;
        private readonly VisualElement lastPositionPin;
        private readonly VisualTreeAsset segmentFlagAsset;
        private readonly VisualElement segmentHighlight;
        private readonly VisualTreeAsset climbFlagAsset;
        private readonly VisualElement climbHighlight;

        /// <summary>
        /// Index into drawData of the point inserted at the user's progress, or -1 when progress is
        /// not strictly between 0 and 1 and the overlay is hidden.
        /// </summary>
        private int progressDataIndex = -1;
        private IReadOnlyList<RouteGeometryPointData> geometry;
        private CancellationTokenSource enhancedGeometryCts;
        private float distance;
        private float maxAltitude;
        private float minAltitude;
        private float progress;
        private List<RouteSegment> segments;
        private List<RouteClimb> climbs;
        /// <summary>
        /// One entry per drawn point. The first field holds the sample's Alt value and becomes the
        /// y coordinate; the second is the x position from 0 to 1 along the route. The two colours
        /// come from the sample's ColorTo and ColorFrom, and segmentIndex ties the point to a
        /// segment for highlighting.
        /// </summary>
        private List<(float relativeRouteDistance, float relativeXPosition, Color color, Color segmentColor, int segmentIndex)> drawData;
        
        private readonly List<VisualElement> segmentFlags = new();
        /// <summary>
        /// -1 means no segment is highlighted; otherwise an index into segments and segmentFlags,
        /// set from tooltip target changes.
        /// </summary>
        private int highlightSegmentIndex = -1;
        
        private readonly List<VisualElement> climbFlags = new();
        /// <summary>
        /// -1 means no climb is highlighted; otherwise an index into climbs and climbFlags.
        /// </summary>
        private int highlightClimbIndex = -1;

        /// <summary>
        /// Builds the view through the root-only constructor first, so every element and callback
        /// exists before the container is attached.
        /// </summary>
        public RouteGraph(
            VisualElement root, DetailPageRouteProfileContainer<RouteProfileViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public RouteGraph(VisualElement root) : base(root)
        {
            // Set runs again whenever a container of this type finishes loading.
            RegisterContainerLoaded<DetailPageRouteProfileContainer<RouteProfileViewModel>>(Set);

            horizontalRuler = root.AssertQ<HorizontalGraphRuler>("HorizontalRuler");
            graph = root.AssertQ("GraphArea");
            progressOverlay = graph.AssertQ("ProgressArea");
            lastPositionPin = progressOverlay.AssertQ("LastPositionPin");
            
            // The flag elements in the tree act only as templates: their asset is kept for cloning
            // one flag per segment, and the placeholder itself is taken out so it is never drawn.
            var segmentFlagView = graph.AssertQ("RouteGraphSegmentFlag");
            segmentFlagAsset = segmentFlagView.GetTemplate();
            segmentFlagView.RemoveFromHierarchy();
            segmentHighlight = root.AssertQ("SegmentHighlight");
            
            var climbFlagView = graph.AssertQ("RouteGraphClimbFlag");
            climbFlagAsset = climbFlagView.GetTemplate();
            climbFlagView.RemoveFromHierarchy();
            climbHighlight = root.AssertQ("ClimbHighlight");
            
            // Each element draws its own layer from the same drawData; MarkDirtyRepaint on an
            // element makes UI Toolkit call its callback again.
            graph.generateVisualContent += DrawRouteProfile;
            progressOverlay.generateVisualContent += DrawRouteProfileProgressOverlay;
            segmentHighlight.generateVisualContent += DrawRouteSegment;
            climbHighlight.generateVisualContent += DrawRouteClimb;
        }

        protected override void OnAttach(AttachToPanelEvent evt)
        {
            base.OnAttach(evt);
            
            // Hovering or focusing a flag changes the tooltip target, which drives the segment and
            // climb highlight.
            ParentScreen.Tooltip.OnTargetChanged += TooltipTargetChanged;
        }

        /// <summary>
        /// Unpacks the loaded view model into the detailed overload.
        /// </summary>
        public void Set(DetailPageRouteProfileContainer<RouteProfileViewModel> container)
            => Set(
                container.Data.Geometry, container.Data.UserProgress,
                container.Data.RouteSegments, container.Data.RouteClimbs,
                container.Data.RouteId, container.Data.GeometryJsonUrl);

        /// <summary>
        /// userProgress is a fraction of the route; only values strictly between 0 and 1 produce a
        /// progress point. routeGeometry must hold at least one point, since Last, Max and Min
        /// throw on an empty sequence.
        /// </summary>
        public void Set(
            IReadOnlyList<RouteGeometryPointData> routeGeometry, float userProgress = 0f,
            List<RouteSegment> routeSegments = null, List<RouteClimb> routeClimbs = null,
            int routeId = -1, string fullGeometryUrl = null)
        {
            // Flags from the previous route are removed before new ones are cloned, so calling Set
            // again does not stack flags.
            segmentFlags.ForEach(x => x.RemoveFromHierarchy());
            segmentFlags.Clear();
            climbFlags.ForEach(x => x.RemoveFromHierarchy());
            climbFlags.Clear();
            highlightClimbIndex = -1;
            
            // Stops a detailed-geometry load started for the previous route; that load checks its
            // token before applying its result.
            enhancedGeometryCts?.Cancel();
            
            // Keys are rebuilt below for each flag, so stale tooltip builders from the previous
            // route must not remain.
            tooltipBuilders.Clear();
            geometry = routeGeometry;
            
            progress = userProgress;
            // The last point's cumulative distance is taken as the route length, and every
            // segment, climb and flag distance is divided by it.
            distance = (float) routeGeometry.Last().Distance;
            maxAltitude = (float) routeGeometry.Max(x => x.Altitude);
            minAltitude = (float) routeGeometry.Min(x => x.Altitude);
            
            // Missing lists become empty ones so the loops and PrepareDrawData need no null
            // checks.
            segments = routeSegments ?? new List<RouteSegment>();
            climbs = routeClimbs ?? new List<RouteClimb>();
            
            horizontalRuler.Type = HorizontalGraphRuler.DurationType.DistanceInMeters;
            horizontalRuler.Duration = distance;
            
            // Must run before the SetDisplay below, because it is what sets progressDataIndex.
            PrepareDrawData(geometry, segments, climbs, progress);
            
            progressOverlay.SetDisplay(progressDataIndex != -1);
            
            for (var i = 0; i < segments.Count; ++i)
            {
                // Each flag starts as a zero-width absolutely positioned element at the left;
                // DrawRouteProfile moves it and sizes its target once pixel positions are known.
                var clone = segmentFlagAsset.CloneTree();
                clone.name = $"RouteSegmentFlag{i}";
                
                clone.Q<Image>("Icon").vectorImage = Resources.Load<VectorImage>(RouteSegmentResources.GetIconPath(segments[i].Type));
                
                clone.pickingMode = PickingMode.Position;
                clone.style.position = Position.Absolute;
                clone.style.bottom = 0;
                clone.style.top = 0;
                clone.style.left = 0;
                clone.style.width = 0;

                var tooltipTarget = clone.AssertQ("NavigationTarget");
                // The key stored in the target's tooltip property is looked up in tooltipBuilders,
                // which ties the hovered flag to the builder for its segment.
                var key = $"graph-segment-tooltip-{i}";
                tooltipTarget.tooltip = key;

                segmentFlags.Add(clone);
                graph.Add(clone);

                // A copy of the loop variable, because a for loop shares one variable and every
                // lambda would otherwise see its final value.
                var segmentIndex = i;
                tooltipBuilders[key] = (_, _) => BuildTooltip(segmentIndex);
            }

            for (var i = 0; i < climbs.Count; ++i)
            {
                var clone = climbFlagAsset.CloneTree();
                clone.name = $"ClimbFlag{i}";
                
                clone.Q<Image>("Icon").vectorImage = RouteClimbsResources.GetIcon(climbs[i].ClimbCategory);
                
                clone.pickingMode = PickingMode.Position;
                clone.style.position = Position.Absolute;
                clone.style.bottom = 0;
                clone.style.top = 0;
                clone.style.left = 0;
                clone.style.width = 0;

                var tooltipTarget = clone.AssertQ("NavigationTarget");
                var key = $"graph-climb-tooltip-{i}";
                tooltipTarget.tooltip = key;

                climbFlags.Add(clone);
                graph.Add(clone);

                var climbIndex = i;
                tooltipBuilders[key] = (_, _) => BuildClimbTooltip(climbIndex);
            }

            graph.MarkDirtyRepaint();
            segmentHighlight.MarkDirtyRepaint();
            climbHighlight.MarkDirtyRepaint();
            progressOverlay.MarkDirtyRepaint();
            
            // Fire-and-forget: the graph is already drawn from the given geometry, and the
            // detailed geometry replaces it later if it arrives.
            TryLoadEnhancedGeometry(routeId, fullGeometryUrl).AsyncCall();
        }

        private async Task TryLoadEnhancedGeometry(int routeId, string geometryJsonUrl)
        {
            // Without a URL there is nothing to fetch and the coarse geometry stays.
            if (string.IsNullOrEmpty(geometryJsonUrl))
                return;

            // Stored in the field so the next Set can cancel it, and kept in a local so this call
            // checks its own token even after the field is replaced.
            var cts = enhancedGeometryCts = new CancellationTokenSource();

            // The fetch runs off the main thread; the switch back below comes before any UI
            // element or field used by drawing is touched.
            await Awaitable.BackgroundThreadAsync();

            var videoPointsData = await IoC.Get<IRouteManager>()
                ?.FetchRouteGeometryVideoPointsAsync(routeId, geometryJsonUrl, cts.Token);
            var detailedGeometry = videoPointsData.Geometry;

            await Awaitable.MainThreadAsync();

            // The result is dropped when it is empty, when the view left the panel, or when a
            // newer Set cancelled this load.
            if (detailedGeometry == null || detailedGeometry.Length == 0 ||
                IsDetached || cts.IsCancellationRequested)
                return;

            geometry = detailedGeometry;
            // Reuses the segments, climbs, progress, distance and altitude range from Set; only
            // the profile samples change.
            PrepareDrawData(geometry, segments, climbs, progress);

            graph.MarkDirtyRepaint();
            segmentHighlight.MarkDirtyRepaint();
            climbHighlight.MarkDirtyRepaint();
            progressOverlay.MarkDirtyRepaint();
        }

        private void TooltipTargetChanged(VisualElement target)
        {
            // FirstOrDefault on a tuple yields (null, 0) when no flag's target matches, and a
            // match always has a non-null element, so the pattern tests below tell found from not
            // found.
            var segmentFlagIndex = segmentFlags.Select((x, i) => (x.AssertQ("NavigationTarget"), i)).FirstOrDefault(x => target == x.Item1);
            var climbFlagIndex = climbFlags.Select((x, i) => (x.AssertQ("NavigationTarget"), i)).FirstOrDefault(x => target == x.Item1);

            // Choosing a segment clears the climb highlight and the reverse, and an unchanged
            // choice returns before any repaint.
            if (segmentFlagIndex is not (null, 0))
            {
                if (highlightSegmentIndex == segmentFlagIndex.i)
                    return;
                highlightSegmentIndex = segmentFlagIndex.i;
                highlightClimbIndex = -1;
            }
            else if (climbFlagIndex is not (null, 0))
            {
                if (highlightClimbIndex == climbFlagIndex.i)
                    return;
                highlightClimbIndex = climbFlagIndex.i;
                highlightSegmentIndex = -1;
            }
            else
            {
                // A target that is no flag clears both highlights, but only repaints if one was
                // set.
                if (highlightSegmentIndex == -1 && highlightClimbIndex == -1)
                    return;
                highlightSegmentIndex = -1;
                highlightClimbIndex = -1;
            }
            
            segmentHighlight.MarkDirtyRepaint();
            climbHighlight.MarkDirtyRepaint();
        }

        /// <summary>
        /// Builds the tooltip for a segment flag on demand from the shared tooltip asset.
        /// </summary>
        private VisualElement BuildTooltip(int segmentIndex)
        {
            var segment = segments[segmentIndex];
            
            var element = ParentScreen.GetTooltipAsset("RrsTooltip").CloneTree();
            
            element.AssertQ<Label>("SegmentName").text = segment.Name;
            element.AssertQ<Label>("ClimbCategory").SetTextOrHide(segment.ClimbCategory);
            
            element.AssertQ("Distance").AssertQ<Label>("Value").text = Units.FormatDistance(segment.DistanceMeters, UnitSystem);
            element.AssertQ("Climb").AssertQ<Label>("Value").text = Units.FormatClimb(segment.ElevationMeters, UnitSystem);
            element.AssertQ("Grade").AssertQ<Label>("Value").text = Units.FormatSlope(segment.AverageGrade);
            
            // The grade row is shown only for segments of the climb type.
            element.AssertQ("Grade").SetDisplay(segment.Type == RouteSegmentType.Climb);
            
            return element;
        }

        /// <summary>
        /// Reuses the segment tooltip layout for a climb, hiding the category label and always
        /// showing the grade.
        /// </summary>
        private VisualElement BuildClimbTooltip(int climbIndex)
        {
            var climb = climbs[climbIndex];
            
            var element = ParentScreen.GetTooltipAsset("RrsTooltip").CloneTree();
            
            element.AssertQ<Label>("SegmentName").text = climb.Name;
            element.AssertQ<Label>("ClimbCategory").SetDisplay(false);
            
            element.AssertQ("Distance").AssertQ<Label>("Value").text = Units.FormatDistance(climb.DistanceMeters, UnitSystem);
            element.AssertQ("Climb").AssertQ<Label>("Value").text = Units.FormatClimb(climb.ElevationMeters, UnitSystem);
            element.AssertQ("Grade").AssertQ<Label>("Value").text = Units.FormatSlope(climb.AverageGrade);
            
            return element;
        }
        
        /// <summary>
        /// Turns the samples into drawData with evenly spaced x positions, then inserts extra
        /// points at every segment and climb boundary and at the progress mark so colour changes
        /// and highlights start and end exactly there.
        /// </summary>
        private void PrepareDrawData(
            IReadOnlyList<RouteGeometryPointData> geometryPoints, IReadOnlyList<RouteSegment> segments,
            IReadOnlyList<RouteClimb> climbs, float userProgress)
        {
            var data = RouteGraphPainter.PrepareRouteProfileSamples(geometryPoints, segments);
            
            // x runs from 0 to 1 by index: with 5 samples the points get 0, 0.25, 0.5, 0.75 and 1.
            float count = data.Count - 1;
            drawData = data.Select((x, i) => (x.Alt, i / count, x.ColorTo, x.ColorFrom, x.SegmentIndex)).ToList();

            // Segment starts also carry the segment's colour and index onto the point; the indexes
            // returned here are discarded because later insertions shift them.
            for (var i = 0; i < segments.Count; ++i)
            {
                _ = RegisterRouteDistance(
                    (float) segments[i].StartPointDistanceMeters / distance,
                    RouteGraphPainter.GetRouteSegmentColor(segments[i].Type), i);
                _ = RegisterRouteDistance((float) segments[i].EndPointDistanceMeters / distance);
            }

            for (var i = 0; i < climbs.Count; ++i)
            {
                _ = RegisterRouteDistance((float) climbs[i].StartPointDistanceMeters / distance);
                _ = RegisterRouteDistance((float) climbs[i].EndPointDistanceMeters / distance);
            }
                
            // Progress is registered last, so no later insert moves the index it returns.
            if (userProgress is > 0f and < 1f)
                progressDataIndex = RegisterRouteDistance(userProgress);
            else
                progressDataIndex = -1;

            // Finds where a relative distance falls, reuses a point already there or inserts an
            // interpolated one, and returns its index. Targets at or before the first point return
            // 0 and those past the last point return the last index without inserting.
            int RegisterRouteDistance(float relativeRouteDistance, Color? segmentColor = null, int? segmentIndex = null)
            {
                var previousIndex = drawData.FindLastIndex(x => x.relativeXPosition < relativeRouteDistance);
                var nextIndex = previousIndex + 1;

                if (previousIndex < 0)
                    return 0;

                if (nextIndex >= drawData.Count)
                    return drawData.Count - 1;

                // A point already at this x is updated in place with the new segment colour and
                // index, if given, so boundaries that coincide do not create duplicate points.
                if (Mathf.Approximately(drawData[nextIndex].relativeXPosition, relativeRouteDistance))
                {
                    var existing = drawData[nextIndex];
                    drawData[nextIndex] = (existing.relativeRouteDistance, existing.relativeXPosition, existing.color,
                        segmentColor ?? existing.segmentColor, segmentIndex ?? existing.segmentIndex);
                    return nextIndex;
                }

                var previous = drawData[previousIndex];
                var next = drawData[nextIndex];
                // Example: neighbours at x 0 and 0.5 with values 100 and 200 and a target of 0.25
                // give t 0.5, so a point with value 150 is inserted at index 1 and 1 is returned.
                var t = (relativeRouteDistance - previous.relativeXPosition) / (next.relativeXPosition - previous.relativeXPosition);

                drawData.Insert(nextIndex, (
                    Mathf.Lerp(previous.relativeRouteDistance, next.relativeRouteDistance, t), relativeRouteDistance,
                    next.color, segmentColor ?? next.segmentColor, segmentIndex ?? next.segmentIndex));
                return nextIndex;
            }
        }

        private void DrawRouteProfile(MeshGenerationContext mgc)
        {
            // Nothing is drawn while the root is hidden or before Set has produced at least three
            // points.
            if (!Root.GetDisplay() || drawData == null || drawData.Count < 3)
                return; 
            
            var shape = mgc.visualElement.contentRect;
            
            var routeGraphRect = RouteGraphPainter.GetRouteCanvasMapping(
                geometry, maxAltitude, minAltitude, distance, shape, GraphLineThickness, BottomMargin);
            
            // A zero rect from the mapping means no usable drawing area, so the frame is skipped.
            if (routeGraphRect == Rect.zero)
                return;
            
            var relativeYPositions = drawData.Select(x => (x.relativeRouteDistance - routeGraphRect.yMin) / routeGraphRect.height);
            // Flips the axis so higher values sit higher: with a 200 px height, a relative value
            // of 0 maps to y 192 and 1 maps to y 0, leaving room for the line thickness at the
            // bottom.
            var yPositions = relativeYPositions.Select(x => shape.height - x * (shape.height - GraphLineThickness) - GraphLineThickness).ToArray();

            var xPositions = drawData.Select(x => x.relativeXPosition * shape.width).ToArray();
            var drawMeshData = drawData.Select((x, i) =>
                new RouteGraphPainter.RouteDrawData { X = xPositions[i], Y = yPositions[i], Color = x.color }).ToList();

            // The filled area is drawn under the line with the given alpha value.
            RouteGraphPainter.DrawRouteMesh(mgc, drawMeshData, 0.42f);
            RouteGraphPainter.DrawRouteLine(mgc, drawMeshData, GraphLineThickness);
            
            // With no progress point the pin falls back to the top-left corner; the overlay
            // containing it is hidden in that case.
            var riderPositionPlacement = progressDataIndex >= 0 && progressDataIndex < xPositions.Length
                ? new Vector2(xPositions[progressDataIndex], yPositions[progressDataIndex])
                : Vector2.zero;

            // Style changes for the pin and flags are deferred to the scheduler instead of being
            // made inside the mesh-generation callback, using the pixel positions computed in this
            // pass.
            graph.schedule.Execute(() =>
            {
                lastPositionPin.style.translate = new Translate(riderPositionPlacement.x, riderPositionPlacement.y);
                // The tail reaches from the pin down past the bottom edge by 20 px.
                lastPositionPin.Q("Tail").style.height = shape.height - riderPositionPlacement.y + 20;

                for (var i = 0; i < segmentFlags.Count; ++i)
                {
                    var segment = segments[i];
                    
                    // The flag sits at the segment's midpoint: start 1000 m and end 3000 m on a
                    // 10000 m route give 2000 m, 0.2 of the route, so x is 100 on a 500 px graph.
                    var flagDistance = (float) (segment.StartPointDistanceMeters + segment.EndPointDistanceMeters);
                    var relativeFlagDistance = flagDistance / 2f;
                    var relativeXPosition = relativeFlagDistance / distance;
                    var x = relativeXPosition * shape.width;
                    // The y is picked by the point's share of the drawData count rather than by
                    // searching for the matching x, clamped to a valid index.
                    var yIndex = Mathf.Clamp(Mathf.RoundToInt(relativeFlagDistance / distance * yPositions.Length), 0, yPositions.Length - 1);
                    var y = yPositions[yIndex];
                
                    segmentFlags[i].style.translate = new Translate(x, 0);
                    segmentFlags[i].style.top = y - BottomMargin;
                    
                    // The clickable target spans the segment's length in pixels, so hovering
                    // anywhere over the segment reaches its flag.
                    segmentFlags[i].AssertQ("NavigationTarget").style.width = (float) segment.DistanceMeters / distance * shape.width;
                }

                for (var i = 0; i < climbFlags.Count; ++i)
                {
                    var climb = climbs[i];
                    
                    // A climb flag is placed at the climb's end point rather than its midpoint.
                    var flagDistance = (float) climb.EndPointDistanceMeters;
                    var relativeXPosition = flagDistance / distance;
                    var x = relativeXPosition * shape.width;
                    
                    var yIndex = Mathf.Clamp(Mathf.RoundToInt(flagDistance / distance * yPositions.Length), 0, yPositions.Length - 1);
                    var y = yPositions[yIndex];

                    climbFlags[i].style.translate = new Translate(x, 0);
                    climbFlags[i].style.top = y - BottomMargin;

                    var climbFlagTarget = climbFlags[i].AssertQ("NavigationTarget");
                    // The target spans the climb's length plus 20 px, and the negative top margin
                    // lifts it to the top of the element.
                    climbFlagTarget.style.width = (float) climb.DistanceMeters / distance * shape.width + 20;
                    climbFlagTarget.style.marginTop = -yPositions[yIndex];
                }
            }).ExecuteLater(0);
        }

        /// <summary>
        /// Repeats the profile mapping but keeps only the points up to the progress index, so the
        /// filled area and line stop at the rider; with an index of -1 nothing is kept.
        /// </summary>
        private void DrawRouteProfileProgressOverlay(MeshGenerationContext mgc)
        {
            var progressColor = Colors.Design3.NonContextual.JonquilYellow.Default;
            if (!Root.GetDisplay() || drawData == null || drawData.Count < 3)
                return; 
            
            var shape = mgc.visualElement.contentRect;
            
            var routeGraphRect = RouteGraphPainter.GetRouteCanvasMapping(
                geometry, maxAltitude, minAltitude, distance, shape, GraphLineThickness, BottomMargin);
            
            if (routeGraphRect == Rect.zero)
                return;
            
            var relativeYPositions = drawData.Select(x => (x.relativeRouteDistance - routeGraphRect.yMin) / routeGraphRect.height);
            var yPositions = relativeYPositions.Select(x => shape.height - x * (shape.height - GraphLineThickness) - GraphLineThickness).ToArray();

            var xPositions = drawData.Select(x => x.relativeXPosition * shape.width).ToArray();

            var drawMeshData = drawData.Take(progressDataIndex + 1).Select((_, i) =>
                new RouteGraphPainter.RouteDrawData { X = xPositions[i], Y = yPositions[i], Color = progressColor }).ToList();

            // A higher fill alpha than the base profile makes the covered part stand out.
            RouteGraphPainter.DrawRouteMesh(mgc, drawMeshData, 0.6f);
            RouteGraphPainter.DrawRouteLine(mgc, drawMeshData, GraphLineThickness);
        }

        /// <summary>
        /// Draws the segment colour line under the profile and, when a segment is highlighted,
        /// fills the area under that segment.
        /// </summary>
        private void DrawRouteSegment(MeshGenerationContext mgc)
        {
            if (!Root.GetDisplay() || drawData == null || drawData.Count < 3)
                return; 
            
            var shape = mgc.visualElement.contentRect;
            
            var routeGraphRect = RouteGraphPainter.GetRouteCanvasMapping(
                geometry, maxAltitude, minAltitude, distance, shape, GraphLineThickness, BottomMargin);
            
            if (routeGraphRect == Rect.zero)
                return;
            
            var relativeYPositions = drawData.Select(x => (x.relativeRouteDistance - routeGraphRect.yMin) / routeGraphRect.height);
            var yPositions = relativeYPositions.Select(x => shape.height - x * (shape.height - GraphLineThickness) - GraphLineThickness).ToArray();

            var xPositions = drawData.Select(x => x.relativeXPosition * shape.width).ToArray();

            // Every point uses its segmentColor and is shifted down by the line thickness plus
            // spacing.
            var routeSegmentLineDrawData = drawData.Select((_, i) =>
                new RouteGraphPainter.RouteDrawData
                {
                    X = xPositions[i], Y = yPositions[i] + RouteSegmentLineThickness + RouteSegmentLineSpacing,
                    Color = drawData[i].segmentColor
                }).ToList();

            RouteGraphPainter.DrawRouteLine(mgc, routeSegmentLineDrawData, RouteSegmentLineThickness);

            if (highlightSegmentIndex < 0)
                return;

            // Keeps the points tagged with the highlighted segment plus the point right after each
            // of them, which closes the last span of the segment.
            routeSegmentLineDrawData = routeSegmentLineDrawData.Where((_, i) =>
                    drawData[i].segmentIndex == highlightSegmentIndex || (i > 0 && drawData[i-1].segmentIndex == highlightSegmentIndex)).ToList();
            
            RouteGraphPainter.DrawRouteMesh(mgc, routeSegmentLineDrawData, 1f);
        }

        /// <summary>
        /// Draws nothing unless a climb is highlighted; the highlight covers only points whose x
        /// lies between the climb's start and end.
        /// </summary>
        private void DrawRouteClimb(MeshGenerationContext mgc)
        {
            if (!Root.GetDisplay() || drawData == null || highlightClimbIndex < 0 || drawData.Count < 3)
                return; 
            
            var shape = mgc.visualElement.contentRect;
            
            var routeGraphRect = RouteGraphPainter.GetRouteCanvasMapping(
                geometry, maxAltitude, minAltitude, distance, shape, GraphLineThickness, BottomMargin);
            
            if (routeGraphRect == Rect.zero)
                return;
            
            var relativeYPositions = drawData.Select(x => (x.relativeRouteDistance - routeGraphRect.yMin) / routeGraphRect.height);
            var yPositions = relativeYPositions.Select(x => shape.height - x * (shape.height - GraphLineThickness) - GraphLineThickness).ToArray();

            var xPositions = drawData.Select(x => x.relativeXPosition * shape.width).ToArray();
            
            var drawMeshData = drawData.Select((_, i) =>
                new RouteGraphPainter.RouteDrawData { X = xPositions[i], Y = yPositions[i], Color = new Color32(67, 144, 216, 255) }).ToList();
            
            drawMeshData = drawMeshData
                .Where((_, i) => drawData[i].relativeXPosition >= climbs[highlightClimbIndex].StartPointDistanceMeters / distance &&
                                 drawData[i].relativeXPosition <= climbs[highlightClimbIndex].EndPointDistanceMeters / distance).ToList();

            // The highlight is offset by the negative bottom margin, the same distance used to
            // lift flags above the profile.
            RouteGraphPainter.DrawRouteTopHighlight(mgc, drawMeshData, -BottomMargin, 1f);
        }
        
        /// <summary>
        /// Wires keyboard or controller navigation: from the graph box, right goes to the flags
        /// before the given right target, and within the flags left and right move along the list.
        /// </summary>
        public override void NestedNavigation(
            INavigationSetup navigation, UitkNavigation.NavTarget up = default, UitkNavigation.NavTarget down = default,
            UitkNavigation.NavTarget left = default, UitkNavigation.NavTarget right = default)
        {
            var globalBox = Root.AssertQ("Graph");
            // Segment targets come before climb targets, which sets the order navigation visits
            // the flags in.
            var listToRight = segmentFlags.Select(s => s.AssertQ("NavigationTarget"))
                .Concat(climbFlags.Select(x => x.AssertQ("NavigationTarget"))).ToList();

            globalBox.Navigation(navigation)
                .Up(up)
                .Down(down)
                .Left(left)
                .Right(right.Prepend(listToRight));

            foreach (var box in listToRight)
            {
                box.Navigation(navigation)
                    .Up(up)
                    .Down(down)
                    .Left(listToRight, globalBox)
                    .Right(listToRight);
            }
        }
    }
}
