/*
 * Renders workout power profiles into UI Toolkit meshes and prepares recorded effort series for
 * plotting. PrepareRenderData turns intervals into segments that hold a fraction of the duration,
 * start and end watts, and a colour. DrawWorkoutProfile fills each segment as a quad that fades to
 * transparent at the bottom, strokes its top edge, and returns a function that maps a time to the
 * point on that edge. PrepareEffortData builds (time, value) series and inserts NaN gap points for
 * skips. DownsampleEffortData thins a series to one extreme point per time window and carries NaN
 * gaps through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Workout.Chart;
using Sydenor.UI.Workout.Common;
using UnityEngine;
using UnityEngine.UIElements;
using WorkoutProgress = Sydenor.UI.UIToolkit.Training.WorkoutProgress;
using WorkoutSegment = Sydenor.Backend.Workout.Model.WorkoutSegment;

namespace Sydenor.UI.Workout.Common {
    public static class WorkoutGraphPainter {
        public static Func<float, Vector2> DrawWorkoutProfile(MeshGenerationContext mgc, WorkoutOverview workout,
            float weight, float ftp) {
            // The scale maximum is the largest visual value across all intervals, so the tallest
            // segment fills the content height.
            var workoutMaxPower = workout.Intervals.Max(x => x.MaxVisualValueInWatts(ftp, weight));

            return DrawWorkoutProfile(mgc, workout, weight, ftp, workoutMaxPower);
        }

        public static Func<float, Vector2> DrawWorkoutProfile(MeshGenerationContext mgc, WorkoutOverview workout, float weight,
            float ftp, float workoutMaxPower) {
            return DrawWorkoutProfile(mgc, workout.Intervals, workout.Duration, weight, ftp, workoutMaxPower);
        }
        
        public static void DrawWorkoutSegment(MeshGenerationContext mgc, WorkoutSegment segment, float weight, float ftp,
            float workoutMaxPower, float? topColorAlpha = null) {
            // A lone segment is measured against its own duration, so it spans the full width; the
            // returned position function is discarded.
            DrawWorkoutProfile(mgc, new List<WorkoutSegment> { segment }, segment.Duration, weight, ftp, workoutMaxPower, topColorAlpha);
        }

        public static Func<float, Vector2> DrawWorkoutProfile(MeshGenerationContext mgc,
            IReadOnlyList<WorkoutSegment> intervals, float duration, float weight,
            float ftp, float workoutMaxPower, float? topColorAlpha = null) {
            
            // relStart and relEnd give the top edge's height at each side as a fraction of the
            // rect height measured up from its bottom: 1 reaches the rect top, 0 sits on the
            // bottom.
            Vector3 TopLeft(Rect ds, float relStart) {
                return new Vector3(ds.xMin, ds.yMin + ds.height * (1f - relStart), Vertex.nearZ);
            }

            Vector3 TopRight(Rect dt, float relEnd) {
                return new Vector3(dt.xMax, dt.yMin + dt.height * (1f - relEnd), Vertex.nearZ);
            }
            
            Vector3 BottomLeft(Rect el) {
                return new Vector3(el.xMin, el.yMax, Vertex.nearZ);
            }
            
            Vector3 BottomRight(Rect ex) {
                return new Vector3(ex.xMax, ex.yMax, Vertex.nearZ);
            }
            
            var topAlpha = topColorAlpha ?? 0.4f;
            
            var rect = mgc.visualElement.contentRect;
            var data = PrepareRenderData(intervals, duration, weight, ftp);
            // time-relative-start, power-start, power-end
            var cumTime = 0f;
            var segmentDrawData = new List<(Rect rect, Color color, float relStart, float relEnd)>();
            // Each rect is as tall as the higher end power relative to workoutMaxPower and is
            // bottom-aligned, and the lower end becomes a fraction of that height. Example: 100 W
            // to 200 W with a 400 W max in 200 px gives a rect at y 100 with height 100, relStart
            // 0.5 and relEnd 1, so the edge rises from y 150 to y 100. A zero height gets
            // fractions of 0 instead of dividing by zero.
            foreach (var (relTime, startPower, endPower, color) in data) {
                var height = Mathf.Max(endPower, startPower);
                var p = height / workoutMaxPower;
                var pixelHeight = p * rect.height;
                
                segmentDrawData.Add((new Rect(
                    x: cumTime * (rect.width),
                    y: rect.height - pixelHeight,
                    width: relTime * rect.width,
                    height: pixelHeight
                ), color, height == 0f ? 0f : startPower / height, height == 0f ? 0f : endPower / height));
                cumTime += relTime;
            }

            var count = segmentDrawData.Count;
            
            (Color top, Color bottom) Gradient(Color c) {
                return (
                    top: new Color(c.r, c.g, c.b, topAlpha),
                    bottom: new Color(c.r, c.g, c.b, 0)
                );
            }
            
            // Vertices are stored in four blocks of count: top-left, bottom-left, top-right, then
            // bottom-right corners, so segment i uses i, i+count, i+2·count and i+3·count.
            var verts = new Vertex[count * 4]; // 4 vertices per data point
            for (var i = 0; i < count; i++) {
                var (segmentRect, color, relStart, relEnd) = segmentDrawData[i];
                var (topColor, bottomColor) = Gradient(color);

                verts[i] = new Vertex {
                    position = TopLeft(segmentRect, relStart),
                    tint = topColor
                };
                verts[i + count] = new Vertex {
                    position = BottomLeft(segmentRect),
                    tint = bottomColor
                };
                verts[i + count * 2] = new Vertex {
                    position = TopRight(segmentRect, relEnd),
                    tint = topColor
                };
                verts[i + count * 3] = new Vertex {
                    position = BottomRight(segmentRect),
                    tint = bottomColor
                };
            }

            // Each segment becomes two triangles, (top-left, bottom-right, bottom-left) and
            // (top-left, top-right, bottom-right), indexed into those blocks.
            var indices = new ushort[count * 6]; // 6 indices per data point
            for (var i = 0; i < count; i++) {
                indices[i * 6] = (ushort) i;
                indices[i * 6 + 1] = (ushort) (i + count * 3);
                indices[i * 6 + 2] = (ushort) (i + count);
                indices[i * 6 + 3] = (ushort) i;
                indices[i * 6 + 4] = (ushort) (i + count * 2);
                indices[i * 6 + 5] = (ushort) (i + count * 3);
            }

            var meshWriteData = mgc.Allocate(verts.Length, indices.Length);
            meshWriteData.SetAllVertices(verts);
            meshWriteData.SetAllIndices(indices);

            // Only the top edge of each segment gets a 4 px outline in its zone colour; its sides
            // and bottom stay unstroked.
            var painter = mgc.painter2D;

            painter.lineWidth = 4f;
            painter.lineJoin = LineJoin.Miter;

            for (var i = 0; i < count; i++) {
                var (segmentRect, color, relStart, relEnd) = segmentDrawData[i];

                painter.strokeColor = color;
                painter.BeginPath();
                painter.MoveTo(TopLeft(segmentRect, relStart));
                painter.LineTo(TopRight(segmentRect, relEnd));
                painter.Stroke();
            }

            // The returned function sums relTime values to find the segment that contains time /
            // duration, stopping at the last segment, and interpolates the top edge inside it.
            // Mathf.Lerp clamps, so later times give the last segment's end height. Example:
            // relTimes 0.25, 0.5 and 0.25 with p = 0.5 select segment 1 with r = 0.5.
            return time => {
                var p = time / duration;

                int index = 0;
                float prevP = 0;
                float currentP = data[index].relTime;
                while (p > currentP && index < data.Length - 1) {
                    index++;
                    (prevP, currentP) = (currentP, currentP + data[index].relTime);
                }

                var r = (p - prevP) / (currentP - prevP);

                var (segmentRect, _, relStart, relEnd) = segmentDrawData[index];

                var interpolatedY = Mathf.Lerp(relStart, relEnd, r);

                return new Vector2(p * rect.width,
                    Mathf.Min(TopLeft(segmentRect, interpolatedY).y));
            };
        }

        private static (float relTime, float startPower, float endPower, Color color)[] PrepareRenderData(
            IReadOnlyList<WorkoutSegment> intervals, float duration, float weight, float ftp) {
            var data = new List<(float relTime, float startPower, float endPower, Color color)>();

            foreach (var interval in intervals) {
                if (interval.IntervalType == IntervalType.Ramp) {
                    // Ramps become 50 sloped pieces, each with its own colour; a piece's relTime
                    // is its X extent times the interval duration over 50, divided by the total
                    // duration.
                    const int subdivisionsPerRamp = 50;
                    
                    var subsegments =
                        interval.GetSubsegments(ftp, weight, 0, subdivisionsPerRamp);
                    foreach (var subsegment in subsegments) {
                        data.Add((relTime: (interval.Duration * (subsegment.EndX - subsegment.StartX)) / subdivisionsPerRamp / duration, 
                            startPower: interval.PrimaryType.ConvertWorkoutUnitsToWatts(subsegment.StartValue, weight, ftp),
                            endPower: interval.PrimaryType.ConvertWorkoutUnitsToWatts(subsegment.EndValue, weight, ftp),
                            color: subsegment.Color));
                    }
                } else if (interval.IntervalType == IntervalType.FreeRide) {
                    // Free-ride intervals are flat at FreeSlopeAsWatts and coloured by the zone
                    // for a value of 0.
                    data.Add((relTime: interval.Duration / duration,
                        startPower: interval.FreeSlopeAsWatts(ftp),
                        endPower: interval.FreeSlopeAsWatts(ftp),
                        color: FtpZoneInfo.GetSegmentZone(0, ftp, weight, interval.PrimaryType).Color
                    ));
                } else {
                    // Every other interval is flat at PrimaryValue converted to watts and coloured
                    // by that value's zone.
                    data.Add((relTime: interval.Duration / duration,
                        startPower: interval.PrimaryType.ConvertWorkoutUnitsToWatts(interval.PrimaryValue, weight, ftp),
                        endPower: interval.PrimaryType.ConvertWorkoutUnitsToWatts(interval.PrimaryValue, weight, ftp),
                        color: FtpZoneInfo.GetSegmentZone(interval.PrimaryValue, ftp, weight, interval.PrimaryType).Color
                    ));
                }
            }

            return data.ToArray();
        }
        
        public static List<Vector2> DownsampleEffortData(List<Vector2> source, float minTimeSpan) {
            // Short series (under 20 points), series shorter than four windows, and dense series
            // are returned as the same list; in every other case a new list is built.
            if (source.Count < 20 || source.Last().x < minTimeSpan * 4) return source;
            
            var resolution = source.Count / (source.Last().x - source.First().x);
            if (resolution > minTimeSpan * 0.9f) return source;
            
            var result = new List<Vector2>();
            
            var buffer = new List<Vector2>();
            buffer.Add(source[0]);
            
            var windowStart = 0f;
            for (var i = 1; i < source.Count; i++) {
                var point = source[i];

                // Non-NaN points within minTimeSpan of windowStart collect in result; the first
                // point outside the window, or any NaN, closes it.
                if (!float.IsNaN(point.y) && point.x - windowStart <= minTimeSpan) {
                    result.Add(point);
                    continue;
                }
                
                // A window with several points adds one point at its last x: whichever of its min
                // or max lies farther from the midpoint between the last kept y and the closing y.
                // Example: both at 100 with window values 90..300 keeps 300.
                switch (result.Count) {
                    case 0:
                        break;
                    case 1:
                        buffer.Add(result[0]);
                        break;
                    default: {
                        var from = buffer.Last().y;
                        var to = float.IsNaN(point.y) ? from : point.y;
                        var average = (from + to) / 2;
                        var minValue = result.Min(p => p.y);
                        var maxValue = result.Max(p => p.y);

                        if (Mathf.Abs(average - minValue) > Mathf.Abs(average - maxValue)) {
                            buffer.Add(new Vector2(result.Last().x, minValue));
                        } else {
                            buffer.Add(new Vector2(result.Last().x, maxValue));
                        }

                        break;
                    }
                }
                
                result.Clear();

                // The next window starts at the last kept x; a NaN closer becomes a gap marker at
                // that x, while any other closer opens the new window.
                windowStart = buffer.Last().x;
                if (float.IsNaN(point.y)) {
                    buffer.Add(new Vector2(windowStart, float.NaN));
                } else {
                    result.Add(point);
                }
            }

            // The unfinished window's last point is kept so the output still ends at the final
            // sample.
            if (result.Count > 0) {
                buffer.Add(result.Last());
            }

            return buffer;
        }

        public static WorkoutProgress.WorkoutEffortSampleData PrepareEffortData(WorkoutRunEffortData effort) {
            if (effort == null || effort.PowerSamples == null || effort.PowerSamples.Count == 0)
                return new WorkoutProgress.WorkoutEffortSampleData();

            // Each sample's index is its x coordinate.
            var power = effort.PowerSamples.Select((sample, i) => new Vector2(i, (float)sample)).ToList();

            var hasHr = effort.HeartRateSamples is { Count: > 0 };
            
            var hr = new List<Vector2>();

            if (hasHr) {
                hr = effort.HeartRateSamples.Select((sample, i) => new Vector2(i, (float)sample)).ToList();
            }

            // Skips are taken one at a time in enumeration order. When x reaches a skip's
            // WorkoutTime, NaN is added to both series and x jumps by its Duration. Example: three
            // samples and a skip at 1 lasting 10 give x 0, NaN at 1, then 11 and 12.
            if (effort.Skips != null && effort.Skips.Any()) {
                // we need to add the skipped data points
                var skippedPowerSeries = new List<Vector2>();
                var skippedHrSeries = new List<Vector2>();
                var en = effort.Skips.GetEnumerator();
                var currentSkip = en.MoveNext() ? en.Current : null;
                var nextDataIndex = 0f;
                for (var i = 0; i < power.Count; i++) {
                    if (currentSkip != null && nextDataIndex >= currentSkip.WorkoutTime) {
                        skippedPowerSeries.Add(new Vector2(nextDataIndex, float.NaN));
                        skippedHrSeries.Add(new Vector2(nextDataIndex, float.NaN));
                            nextDataIndex += (float)currentSkip.Duration;
                        currentSkip = en.MoveNext() ? en.Current : null;
                    }

                    skippedPowerSeries.Add(new Vector2(nextDataIndex, power[i].y));

                    if (hasHr) {
                        skippedHrSeries.Add(new Vector2(nextDataIndex, hr[i].y));
                    }
                    
                    nextDataIndex++;
                }
                
                power = skippedPowerSeries;
                hr = skippedHrSeries;
            }

            // Without heart rate an empty list is returned, which also drops the NaN-only series
            // built during skip handling.
            return new WorkoutProgress.WorkoutEffortSampleData {
                PowerSamples = power,
                HeartRateSamples = hasHr ? hr : new List<Vector2>(),
            };
        }
    }
}
