/*
 * Draws the workout summary chart: the planned interval blocks, the recorded power line over them,
 * an optional FTP test result box and an altitude profile, with readouts that follow the pointer.
 * Set stores the workout, effort, weight and FTP, works out the shared vertical range, and marks
 * both drawing surfaces for repaint. The repaint callbacks then draw from that stored state.
 * DrawEffortGraph also builds the effortMapper closure that OnGraphHover uses to turn a pointer x
 * into the nearest sample, so hovering shows nothing until the effort line has been painted at
 * least once.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using PeldaRia.Utils;
using PeldaRia.Utils.Formatters;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.Workout.Common;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    /// <summary>
    /// Component that renders graph data info.
    /// </summary>
    public class WorkoutGraph : UitkTemplateScript
    {
        /// <summary>
        /// Lower bound for the vertical scale, so an easy workout still gets a top label of at
        /// least this many watts.
        /// </summary>
        private const float MinimumWattRange = 200f; // the min value of Y in watt title
        private WorkoutDetail workoutData;
        private WorkoutRunEffortData workoutEffort;
        /// <summary>
        /// Top of the vertical scale in watts, computed in Set. The workout profile painter, the
        /// effort line and the effort mapper all divide by it, so blocks, line and hover dot share
        /// one y scale.
        /// </summary>
        private float graphRange;
        /// <summary>
        /// Weight and FTP as given to Set; they turn interval targets into watts and pick zone
        /// colours for the hover label.
        /// </summary>
        private float weight;
        /// <summary>
        /// FTP as given to Set, passed with weight to every watt conversion and zone lookup.
        /// </summary>
        private float ftp;

        // widgets
        private readonly VisualElement mainGraph;
        private readonly HorizontalGraphRuler horizontalRuler;
        private readonly Label minVerticalLabel;
        private readonly Label maxVerticalLabel;
        private readonly VisualElement graphCanvas;
        private readonly VisualElement effortGraph;
        private readonly VisualElement hoverIndicator;
        private readonly VisualElement hoverInfo;
        private readonly VisualElement hoverInfoDurationIconTime;
        private readonly Label hoverInfoDurationLabel;
        private readonly VisualElement hoverInfoAltitudeIcon;
        private readonly Label hoverInfoAltitudeLabel;
        private readonly Image hoverInfoTargetIcon;
        private readonly Label hoverInfoTargetLabel;
        private readonly Label hoverInfoEffortLabel;
        
        private readonly VisualElement routeProfileBox;
        private readonly HorizontalGraphRuler routeHorizontalRuler;
        private readonly Label routeMinVerticalLabel;
        private readonly Label routeMaxVerticalLabel;
        private readonly VisualElement routeProfileCanvas;
        private readonly VisualElement routeHoverIndicator;
        
        private readonly VisualElement ftpTestBox;
        private readonly Label ftpOldLabel;
        private readonly Label ftpNewLabel;
        private readonly Toggle ftpUpdateToggle;

        // mappers
        private Func<float, (float effortInWatt, Vector2 screenPos)> effortMapper;
        /// <summary>
        /// Each mapper takes an x in canvas-local pixels and returns the value there plus the point
        /// where the indicator should sit.
        /// </summary>
        private Func<float, (float altitudeInM, Vector2 screenPos)> routeProfileMapper;
        
        /// <summary>
        /// Reads false when the toggle is null or unchecked.
        /// </summary>
        public bool SaveFtpToggleValue => ftpUpdateToggle?.value == true;

        /// <summary>
        /// Get the component based on the root element.
        /// Initialize references based on the root.
        /// </summary>
        public WorkoutGraph(VisualElement root, Action<bool> onToggleFtp) : base(root)
        {
            // FTP sub-view
            ftpTestBox = root.AssertQ("FtpTestBox");
            // The old and new FTP panels each have a child named "Value", so each query is scoped
            // under its own parent.
            ftpOldLabel = ftpTestBox.AssertQ("OldFtp").AssertQ<Label>("Value");
            ftpNewLabel = ftpTestBox.AssertQ("NewFtp").AssertQ<Label>("Value"); 
            ftpUpdateToggle = ftpTestBox.AssertQ<Toggle>("UpdateFtpToggle");
            // A UI Toolkit ChangeEvent fires when the value property changes, whether from a
            // click, from ToggleFtp or from the assignment in Set, so onToggleFtp hears all of
            // them.
            ftpUpdateToggle.RegisterValueChangedCallback(evt => onToggleFtp(evt.newValue));
            
            // workout sub-view
            mainGraph = root.AssertQ("WorkoutPlot");
            horizontalRuler = mainGraph.AssertQ<HorizontalGraphRuler>("HorizontalRuler");
            minVerticalLabel = mainGraph.AssertQ("VerticalRuler").AssertQ<Label>("BottomLabel");
            maxVerticalLabel = mainGraph.AssertQ("VerticalRuler").AssertQ<Label>("TopLabel");
            graphCanvas = mainGraph.AssertQ("GraphArea");
            effortGraph = graphCanvas.AssertQ("EffortGraph");
            // The indicator lives inside graphCanvas, so mapper points in canvas coordinates can
            // go straight into its left and top.
            hoverIndicator = graphCanvas.AssertQ("HoverIndicator");

            // The hover box belongs to mainGraph, which is why its horizontal clamp in
            // OnGraphHover uses mainGraph's width.
            hoverInfo = mainGraph.AssertQ("HoverInfo");
            hoverInfoDurationIconTime = hoverInfo.AssertQ("DurationIconTime");
            hoverInfoDurationLabel = hoverInfo.AssertQ<Label>("DurationLabel");
            hoverInfoAltitudeIcon = hoverInfo.AssertQ("AltitudeIcon");
            hoverInfoAltitudeLabel = hoverInfo.AssertQ<Label>("AltitudeLabel");
            hoverInfoTargetIcon = hoverInfo.AssertQ<Image>("TargetIcon");
            hoverInfoTargetLabel = hoverInfo.AssertQ<Label>("TargetLabel");
            hoverInfoEffortLabel = hoverInfo.AssertQ<Label>("EffortLabel");

            // route side graph
            routeProfileBox = root.AssertQ("RouteProfile");
            routeHorizontalRuler = routeProfileBox.AssertQ<HorizontalGraphRuler>("HorizontalRuler");
            routeMinVerticalLabel = routeProfileBox.AssertQ("VerticalRuler")
                .AssertQ<Label>("BottomLabel");
            routeMaxVerticalLabel = routeProfileBox.AssertQ("VerticalRuler")
                .AssertQ<Label>("TopLabel");
            routeProfileCanvas = routeProfileBox.AssertQ("Canvas");
            routeHoverIndicator= routeProfileBox.AssertQ("HoverIndicator");

            // The hover box is hidden with visible rather than display, so it keeps its layout and
            // layout.width stays usable for centring and clamping on the first hover.
            hoverInfo.visible = false;
            hoverIndicator.SetDisplay(false);
            routeHoverIndicator.SetDisplay(false);

            // register callbacks
            graphCanvas.AddManipulator(new HoverManipulator
            {
                OnHover = OnGraphHover,
                OnLeave = OnGraphLeave
            });

            // Both canvases use the same handlers, so a pointer x from either one goes to the
            // effort mapper, the ruler and the segment lookup as if it were on the main canvas.
            routeProfileCanvas.AddManipulator(new HoverManipulator()
            {
                OnHover = OnGraphHover,
                OnLeave = OnGraphLeave
            });

            // The planned blocks draw on the canvas content container and the effort line on its
            // child effortGraph. Set brings that child to the front so the line sits above the
            // blocks.
            graphCanvas.contentContainer.generateVisualContent += DrawWorkoutGraph;
            effortGraph.generateVisualContent += DrawEffortGraph;

            // by default, the route profile graph is hidden.
            routeProfileBox.SetDisplay(value: false);
        }

        private void OnGraphHover(Vector2 localPosition)
        {
            // NaN stands in when no mapper exists yet, when it found no samples, or when the
            // nearest sample has NaN power; each case hides the hover instead.
            var (effortInWatt, effortPoint) = effortMapper?.Invoke(localPosition.x) ?? (float.NaN, default);
            if (float.IsNaN(effortInWatt))
            {
                OnGraphLeave();
                return;
            }

            hoverIndicator.style.left = effortPoint.x;
            hoverIndicator.style.top = effortPoint.y;
            hoverIndicator.SetDisplay(true);
            // The box is shown first, then centred on the sample and clamped. For example, with a
            // 600 px container and a 120 px box, a point at x=30 gives -30, clamped to 0, and a
            // point at x=580 gives 520, clamped to 480.
            hoverInfo.visible = true;

            // update info labels
            // x label pos always follow pointer
            // clamp by container
            hoverInfo.style.left = Mathf.Clamp(
                effortPoint.x - hoverInfo.layout.width / 2,
                0,
                mainGraph.contentRect.width - hoverInfo.layout.width);
            // Time is read at the raw pointer x, while the dot snaps to the nearest sample, so the
            // two can differ slightly.
            hoverInfoDurationLabel.text = horizontalRuler.GetDurationStringAt(localPosition.x);
            hoverInfoDurationIconTime.SetDisplay(true);
            hoverInfoEffortLabel.text = $"{Units.FormatPower(effortInWatt)}";
            // The target is looked up from the pointer x, not the snapped sample, so it matches
            // the block under the pointer.
            var targetedSegment = GetHoverWorkoutSegment(localPosition.x);
            if (targetedSegment is null)
            {
                hoverInfoTargetIcon.SetDisplay(false);
                hoverInfoTargetLabel.SetDisplay(false);
            }
            else
            {
                hoverInfoTargetIcon.SetDisplay(true);
                hoverInfoTargetLabel.SetDisplay(true);
                // A ramp shows both end targets in watts, each wrapped in a rich-text colour tag
                // for its zone. The base colour is white so the " - " separator stays neutral, and
                // the icon takes the start colour.
                if (targetedSegment.IntervalType == IntervalType.Ramp)
                {
                    var startWatt = targetedSegment.PrimaryType.ConvertWorkoutUnitsToWatts(
                        targetedSegment.PrimaryStartValue,
                        weight,
                        ftp);
                    var endWatt = targetedSegment.PrimaryType.ConvertWorkoutUnitsToWatts(
                        targetedSegment.PrimaryEndValue,
                        weight,
                        ftp);
                    var startColor = FtpZoneInfo.GetSegmentZone(
                        targetedSegment.PrimaryStartValue,
                        ftp,
                        weight,
                        targetedSegment.PrimaryType).Color;
                    var endColor = FtpZoneInfo.GetSegmentZone(
                        targetedSegment.PrimaryEndValue,
                        ftp,
                        weight,
                        targetedSegment.PrimaryType).Color;
                    var startColorHex = ColorUtils.ToHexRGB(startColor);
                    var endColorHex = ColorUtils.ToHexRGB(endColor);
                    hoverInfoTargetLabel.text =
                        $"<color=#" + startColorHex + ">" + $"{startWatt:0}" + "</color>" +
                        " - " +
                        "<color=#" + endColorHex + ">" + $"{endWatt:0} W" + "</color>";
                    hoverInfoTargetLabel.style.color = Color.white;
                    hoverInfoTargetIcon.tintColor = startColor;
                }
                else if (targetedSegment.IntervalType == IntervalType.FreeRide)
                {
                    // Free ride has no target, so the zone is looked up with a value of 0 and the
                    // label shows the translated text in upper case.
                    var freeRideColor = FtpZoneInfo.GetSegmentZone(0, 
                        ftp, 
                        weight,
                        targetedSegment.PrimaryType).Color;
                    hoverInfoTargetLabel.text = I18n.Get("FreeRideSegmentLabel").ToUpper();
                    hoverInfoTargetLabel.style.color = freeRideColor;
                    hoverInfoTargetIcon.tintColor = freeRideColor;
                }
                else
                {
                    // Any other interval shows one target, converted to watts and coloured by its
                    // zone.
                    var targetWatt = targetedSegment.PrimaryType.ConvertWorkoutUnitsToWatts(
                        targetedSegment.PrimaryValue,
                        weight,
                        ftp);
                    var targetColor = FtpZoneInfo.GetSegmentZone(
                        targetedSegment.PrimaryValue,
                        ftp,
                        weight,
                        targetedSegment.PrimaryType).Color;
                    hoverInfoTargetLabel.text = $"{Units.FormatPower(targetWatt)}";
                    hoverInfoTargetLabel.style.color = targetColor;
                    hoverInfoTargetIcon.tintColor = targetColor;
                }
            }

            // update route info
            if (!routeProfileBox.GetDisplay()
                    || routeProfileMapper is null)
            {
                // Altitude readouts and the route dot are hidden while the route box is not
                // displayed or no route mapper is set.
                routeHoverIndicator.SetDisplay(false);
                hoverInfoAltitudeIcon.SetDisplay(false);
                hoverInfoAltitudeLabel.SetDisplay(false);
            }
            else
            {
                // The same pointer x is passed to the route mapper, so the altitude lines up with
                // the effort reading.
                var (altitudeInM, routeIndicatorPoint) = routeProfileMapper.Invoke(localPosition.x);
                routeHoverIndicator.style.left = routeIndicatorPoint.x;
                routeHoverIndicator.style.top = routeIndicatorPoint.y;
                hoverInfoAltitudeLabel.text = $"{altitudeInM:0} m";
                routeHoverIndicator.SetDisplay(true);
                hoverInfoAltitudeIcon.SetDisplay(true);
                hoverInfoAltitudeLabel.SetDisplay(true);
            }
        }

        /// <summary>
        /// Each interval's width in pixels is its share of the total workout duration times the
        /// canvas width, and the cumulative widths are walked left to right. Example: durations 60,
        /// 120 and 120 s of 300 s on a 600 px canvas give widths 120, 240 and 240. At x=130, 120 is
        /// too small but 360 is not, so the second interval is returned. x=120 still gives the
        /// first one, a negative x gives the first, and x past the last edge gives null.
        /// </summary>
        private WorkoutSegment GetHoverWorkoutSegment(float localPosX)
        {
            // With no intervals, null is returned and the caller hides the target icon and label.
            if (workoutData?.Intervals is null || workoutData.Intervals.Count == 0)
            {
                return null;
            }

            var intervals = workoutData.Intervals;
            var intervalWidthCollection = intervals
                .Select(x => (x.Duration / workoutData.Duration) * graphCanvas.contentRect.width)
                .ToArray();
            double currentX = 0;
            for (var i = 0; i < intervals.Count; i++)
            {
                var intervalWidth = intervalWidthCollection[i];
                currentX += intervalWidth;
                if (localPosX <= currentX)
                {
                    return intervals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Changing value raises the toggle's ChangeEvent, so onToggleFtp runs just as for a click.
        /// </summary>
        public void ToggleFtp()
        {
            ftpUpdateToggle.value = !ftpUpdateToggle.value;
        }

        /// <summary>
        /// Only hides the box and the two dots; labels keep their last text until the next hover
        /// overwrites them.
        /// </summary>
        private void OnGraphLeave()
        {
            hoverInfo.visible = false;
            hoverIndicator.SetDisplay(false);
            routeHoverIndicator.SetDisplay(false);
        }

        /// <summary>
        /// workout and effort are dereferenced here without checks, so both must be non-null. Set
        /// must run before the draw callbacks can paint anything.
        /// </summary>
        public void Set(WorkoutDetail workout, WorkoutRunEffortData effort, ActivitySummaryFtpTestViewModel ftpTestResult, float weight, float ftp)
        {
            workoutData = workout;
            workoutEffort = effort;
            this.weight = weight;
            this.ftp = ftp;

            // ftp sub-view
            var shouldShowSaveFtpResult = workout.ShouldShowSaveFtpResult(ftpTestResult);
            if (shouldShowSaveFtpResult)
            {
                ftpTestBox.SetDisplay(true);
                ftpNewLabel.text = $"{ftpTestResult.NewFtp:0}";
                ftpOldLabel.text = $"{ftpTestResult.UserFtp:0}";
                // The save option starts checked only when FTP went up; this assignment raises
                // onToggleFtp if it changes the value.
                ftpUpdateToggle.value = ftpTestResult.FtpIncreased;
            }
            else
            {
                ftpTestBox.SetDisplay(false);
            }

            // workout sub-view
            // calculate magnitude
            var workoutMax = 0f;
            if (workout.Intervals != null && workout.Intervals.Count > 0)
            {
                // Takes the highest watt value any interval needs to show, using the same FTP and
                // weight as the painter.
                workoutMax = workout.Intervals.Max(x => x.MaxVisualValueInWatts(ftp, weight));
            }

            // The vertical scale spans the highest recorded power and the highest planned target,
            // with a floor of MinimumWattRange. Example: a 150 W peak against 180 W targets still
            // gives a 200 W scale. An empty PowerSamples sequence counts as 0 W.
            graphRange = Mathf.Max(
                (float)effort.PowerSamples.DefaultIfEmpty().Max(),
                workoutMax,
                MinimumWattRange);
            
            // The ruler spans the planned duration, the same span that the effort x mapping and
            // the segment lookup divide by.
            horizontalRuler.Duration = workout.Duration;
            horizontalRuler.Type = HorizontalGraphRuler.DurationType.DurationInSeconds;
            minVerticalLabel.text = Units.FormatPower(0);
            maxVerticalLabel.text = Units.FormatPower(graphRange);
            // The effort line and hover dot are ordered above the workout blocks. Both the workout
            // profile and the effort graph are marked for repaint here.
            effortGraph.BringToFront();
            hoverIndicator.BringToFront();
            graphCanvas.contentContainer.MarkDirtyRepaint();
            effortGraph.MarkDirtyRepaint();
        }

        private void DrawWorkoutGraph(MeshGenerationContext context)
        {
            // Nothing is drawn before Set has supplied both workout and effort, or when there are
            // no intervals.
            if (workoutData == null || workoutEffort == null || workoutData.Intervals.IsNullOrEmpty())
            {
                return;
            }

            WorkoutGraphPainter.DrawWorkoutProfile(
                context,
                workoutData,
                weight,
                ftp,
                graphRange);
        }

        /// <summary>
        /// Draws the recorded power as one or more polylines and then replaces effortMapper with
        /// one built from this repaint's geometry.
        /// </summary>
        private void DrawEffortGraph(MeshGenerationContext mgc)
        {
            if (workoutData == null || workoutEffort == null)
            {
                return;
            }

            var parentRect = effortGraph.contentRect;
            // A rect of 10 px or less on either side is skipped, and effortMapper is not rebuilt,
            // so the previous one (or none) stays in use.
            if (parentRect.width <= 10f || parentRect.height <= 10f)
            {
                return;
            }

            var painter2D = mgc.painter2D;
            // Fixed purple stroke, 4 px wide, with round joins.
            painter2D.strokeColor = new Color(0.78f, 0.17f, 0.96f);
            painter2D.lineWidth = 4;
            painter2D.lineJoin = LineJoin.Round;
            var durationInSeconds = workoutData.Duration;
            // The effort data is prepared and then thinned. The threshold is the number of seconds
            // covered by 3 pixels; for example, 600 px across 3600 s gives 3 / 600 * 3600 = 18 s.
            var raw = WorkoutGraphPainter.PrepareEffortData(workoutEffort)
                .PowerSamples;
            var minThreshold = (3f / parentRect.width) * durationInSeconds;
            var samples = WorkoutGraphPainter.DownsampleEffortData(raw, minThreshold);
            var firstValue = true;
            foreach (var v in samples)
            {
                // A NaN power value ends the current path, which is stroked, and the next valid
                // sample starts a new one, leaving a visible gap.
                if (float.IsNaN(v.y))
                {
                    if (!firstValue)
                    {
                        painter2D.Stroke();
                        firstValue = true;
                    }
                    continue;
                }

                // x is time as a fraction of the planned duration; y is power over graphRange,
                // flipped because UI y grows downward. Example: 250 W with a 500 W range on a 200
                // px canvas gives y=100, drawn 100 px from the top.
                var x = (v.x / durationInSeconds) * parentRect.width;
                var y = (v.y / graphRange) * parentRect.height;
                if (firstValue)
                {
                    painter2D.BeginPath();
                    painter2D.MoveTo(new Vector2(x, parentRect.height - y));
                    firstValue = false;
                    continue;
                }

                painter2D.LineTo(new Vector2(x, parentRect.height - y));
            }

            // Strokes the last open path, if any.
            if (!firstValue)
            {
                painter2D.Stroke();
            }

            (float effortInWatts, Vector2 screenPos) EffortMapper(float x)
            {
                // Converts the pointer x back to seconds and does a linear search for the sample
                // closest in time. NaN-power samples are included, so landing nearest a gap
                // returns NaN.
                var posX = (x / parentRect.width) * durationInSeconds;
                var minDiff = float.MaxValue;
                var minDiffPoint = new Vector2();
                foreach (var v in samples)
                {
                    var diff = Mathf.Abs(v.x - posX);
                    if (diff < minDiff)
                    {
                        minDiff = diff;
                        minDiffPoint = v;
                    }
                }

                // minDiff can stay at float.MaxValue only when there are no samples.
                if (Mathf.Approximately(minDiff, float.MaxValue))
                {
                    return (float.NaN, default);                    
                }
                var indicatorX = (minDiffPoint.x / durationInSeconds) * parentRect.width;
                var indicatorY = (minDiffPoint.y / graphRange) * parentRect.height;
                return (minDiffPoint.y, new Vector2(indicatorX, parentRect.height - indicatorY));
            }

            // The closure captures this repaint's rect, duration and thinned samples, so hover
            // positions match the line that was last drawn.
            this.effortMapper = EffortMapper;
        }
    }
}
