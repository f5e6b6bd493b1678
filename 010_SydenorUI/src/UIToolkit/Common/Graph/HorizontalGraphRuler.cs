/*
 * HorizontalGraphRuler draws a time or distance axis for a graph: one baseline along the top plus
 * tick lines and labels, all positioned absolutely across the element's content width.
 * Construction, every geometry change and any change to Duration or Type call Redraw. Redraw does
 * nothing for widths that are not normal floats or are under 420 px; otherwise it takes the time
 * path or the distance path. Each path clears the old ticks and labels, picks the smallest mark
 * span that is wider in pixels than a label needs, and steps marks from zero, pinning the last
 * mark to the exact total at the right edge. The unit system is read once at construction and
 * decides whether distances are shown in metres and kilometres or in feet and miles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.User;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Graph
{
    [UxmlElement]
    public partial class HorizontalGraphRuler : VisualElement
    {
        /// <summary>
        /// Selects the mark path in Redraw and the format in GetDurationStringAt; any value other
        /// than DurationInSeconds is treated as distance.
        /// </summary>
        public enum DurationType
        {
            DurationInSeconds = 0,
            DistanceInMeters = 1
        }
        
        /// <summary>
        /// Root class added in the constructor; the class names below are also used as query keys,
        /// so Redraw removes any child carrying the tick or label class, not only the ones it
        /// created.
        /// </summary>
        public const string UssClassName = "workout-graph-horizontal-ruler";
        public const string LineClassName = "line";
        public const string HorizontalLineClassName = "horizontal-line";
        public const string TickLineClassName = "time-tick-line";
        public const string TickLabelClassName = "time-label";

        /// <summary>
        /// Read as seconds or as metres depending on Type; setting an equal value skips the redraw.
        /// </summary>
        [UxmlAttribute]
        public float Duration // Duration in seconds or distance in meters
        {
            get => duration;
            set
            {
                if (duration == value)
                {
                    return;
                }
                duration = value;
                Redraw();
            }
        }

        [UxmlAttribute]
        public DurationType Type
        {
            get => durationType;
            set
            {
                if (durationType == value)
                {
                    return;
                }
                durationType = value;
                Redraw();
            }
        }

        // Spans of line&lable timeframe markings
        // Must be ordered by duration.
        static TimeSpan[] markTimeSpans =
        {
            TimeSpan.FromHours(1),
            TimeSpan.FromMinutes(30),
            TimeSpan.FromMinutes(10),
            TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(1),
            TimeSpan.FromSeconds(30),
            TimeSpan.FromSeconds(10),
            TimeSpan.FromSeconds(5),
            TimeSpan.FromSeconds(1)
        };
        
        // Spans of line&lable distance markings
        // Must be ordered by distance.
        static float[] markMetricDistanceSpans =
        {
            1,
            2,
            5,
            10,
            20,
            50,
            100,
            200,
            500,
            1000,
            2000,
            5000,
            10000,
            20000,
            50000,
            100000,
            200000
        };

        /// <summary>
        /// Values are feet, ascending like the metric table, so both distance tables are scanned
        /// from the smallest span up; 5280 is one mile, and 1320 and 2640 are a quarter and half
        /// mile.
        /// </summary>
        static float[] markImperialDistanceSpans =
        {
            1,
            3,
            5,
            10,
            20,
            50,
            100,
            200,
            330,
            660,
            1320,
            2640,
            5280,
            10560,
            26400,
            52800,
            105600,
            264000,
            528000
        };

        /// <summary>
        /// With these defaults a fresh ruler shows 5000 m in distance mode.
        /// </summary>
        private float duration = 5000;
        private DurationType durationType = DurationType.DistanceInMeters;

        /// <summary>
        /// Assigned only in play mode; in the editor it keeps the enum's default value.
        /// </summary>
        UnitSystem unitSystem;

        /// <summary>
        /// Used as the fixed label widths; FindMinSpan receives the same numbers as literals (110,
        /// 140), so changing one without the other lets labels overlap or spread out.
        /// </summary>
        const float LabelMinWidthTime = 110;
        const float LabelMinWidthDistance = 140;

        /// <summary>
        /// Maps x linearly onto 0..Duration and clamps, e.g. width 800, Duration 3600 s, x 200
        /// gives 900 s, shown as "15:00"; from one hour upward the format is hh:mm:ss. In distance
        /// mode with Duration 5000 m, x 400 gives 2500 m, shown as "2.5 km".
        /// </summary>
        public string GetDurationStringAt(float x)
        {
            var proportion = contentRect.width;
            var atTime = Mathf.Clamp(x / proportion * Duration, 0, Duration);

            if (Type == DurationType.DurationInSeconds)
            {
                var time = TimeSpan.FromSeconds(atTime);
                return time.TotalHours < 1 ? time.ToString("mm\\:ss") : time.ToString("hh\\:mm\\:ss");
            }
            else
            {
                var distance = atTime;
                if (unitSystem == UnitSystem.Imperial)
                {
                    distance *= 3.28084f; // meter to feet
                }
                return FormatDistance(distance, unitSystem);
            }
        }

        public HorizontalGraphRuler()
        {
            AddToClassList(UssClassName);
            
            // in unity editor it is not started..
            if(Application.isPlaying)
                unitSystem = IoC.Get<IUserProfileManager>()?.GetUser()?.UnitSystem ?? UnitSystem.Metric;

            // Before the first layout contentRect is zero, so the Redraw just below returns at
            // once and the first real drawing happens when this geometry callback fires.
            RegisterCallback<GeometryChangedEvent>(_ => Redraw());
            Redraw();
        }

        void Redraw()
        {
            var usableWidth = contentRect.width;
            
            // It's unlikely but the geometry changed event may return NaN valu.e
            // To handle it, we reject such value properly.
            if (!float.IsNormal(usableWidth) || usableWidth < 420)
                return;

            DrawHorizontalLine();

            if (Type == DurationType.DurationInSeconds)
            {
                GenerateTimeMarks();
            }
            else
            {
                GenerateDistanceMarks();
            }
        }

        void DrawHorizontalLine()
        {
            // The baseline is built once and reused by later redraws; only ticks and labels are
            // rebuilt.
            var existing = this.Q(className: HorizontalLineClassName);

            if (existing != null)
                return;

            var horizontalLine = new VisualElement
            {
                name = "HorizontalLine"
            };
            
            horizontalLine.AddToClassList(LineClassName);
            horizontalLine.AddToClassList(HorizontalLineClassName);

            horizontalLine.style.position = Position.Absolute;
            // Left and right at zero stretch the line over the full width along the top edge.
            horizontalLine.style.left = horizontalLine.style.right = horizontalLine.style.top = 0;

            Add(horizontalLine);
        }

        void GenerateTimeMarks()
        {
            var usableWidth = contentRect.width;
            var timeDuration = TimeSpan.FromSeconds(duration);

            // ToList takes a snapshot, so the elements are not removed while the query is still
            // walking the hierarchy.
            this.Query(className: TickLineClassName)
                .ToList()
                .ForEach(x => x.RemoveFromHierarchy());
            this.Query(className: TickLabelClassName)
                .ToList()
                .ForEach(x => x.RemoveFromHierarchy());

            var horizontalLine = this.Q(className: HorizontalLineClassName);

            // Time per pixel, e.g. 3600 s over 900 px gives 4 s; FindMinSpan then skips spans up
            // to 5 minutes (75 px) and picks 10 minutes (150 px > 110), giving marks at 0, 150,
            // ... 900 px.
            var pixelDuration = timeDuration / contentRect.width;
            var adequateMinSpan = FindMinSpan(pixelDuration, reservedSpace: 110);

            var markPositions = GenerateMarkPositions(timeDuration, adequateMinSpan, pixelDuration, usableWidth);

            foreach (var tick in markPositions)
            {
                var line = new VisualElement()
                {
                    name = "TickLine"
                };

                line.AddToClassList(LineClassName);
                line.AddToClassList(TickLineClassName);

                line.style.position = Position.Absolute;
                line.style.top = 0;

                // The last line is anchored to the right edge so it stays inside the element even
                // when its position equals or rounds past the width.
                if (tick == markPositions.Last())
                {
                    line.style.right = 0;
                }
                else
                {
                    line.style.left = tick.pos;
                }

                Add(line);

                var label = new Label()
                {
                    name = "TimeLabel"
                };

                label.AddToClassList(TickLabelClassName);
                label.style.position = Position.Absolute;
                label.style.bottom = 0;
                label.style.width = LabelMinWidthTime;

                // The first label is left-aligned at 0 and the last right-aligned at the edge so
                // neither is clipped; the others are centred by shifting them half their width
                // left of the tick.
                if (tick == markPositions.First())
                {
                    label.style.unityTextAlign = TextAnchor.LowerLeft;
                    label.style.left = 0;
                }
                else if (tick == markPositions.Last())
                {
                    label.style.unityTextAlign = TextAnchor.LowerRight;
                    label.style.right = 0;
                }
                else
                {
                    label.style.unityTextAlign = TextAnchor.LowerCenter;
                    label.style.left = tick.pos - LabelMinWidthTime / 2f;
                }

                // Tick labels always use hh:mm:ss, unlike GetDurationStringAt, which drops the
                // hours under one hour.
                label.text = tick.Item1.ToString("hh\\:mm\\:ss");

                Add(label);
            }
        }

        void GenerateDistanceMarks()
        {
            var usableWidth = contentRect.width;
            var totalDistance = duration; // this is in meter
            
            // Marks and labels are computed in feet from here on, so the imperial span table and
            // FormatDistance both receive feet.
            if (unitSystem == UnitSystem.Imperial)
            {
                totalDistance *= 3.28084f; // meter to feet
            }
            
            this.Query(className: TickLineClassName)
                .ToList()
                .ForEach(x => x.RemoveFromHierarchy());
            this.Query(className: TickLabelClassName)
                .ToList()
                .ForEach(x => x.RemoveFromHierarchy());

            var horizontalLine = this.Q(className: HorizontalLineClassName);

            var pixelDuration = totalDistance / contentRect.width;
            var adequateMinSpan = FindMinSpan(pixelDuration, reservedSpace: 140, unitSystem);

            var markPositions = GenerateMarkPositions(totalDistance, adequateMinSpan, pixelDuration, usableWidth);

            foreach (var tick in markPositions)
            {
                var line = new VisualElement()
                {
                    name = "TickLine"
                };

                line.AddToClassList(LineClassName);
                line.AddToClassList(TickLineClassName);

                line.style.position = Position.Absolute;
                line.style.top = 0;

                if (tick == markPositions.Last())
                {
                    line.style.right = 0;
                }
                else
                {
                    line.style.left = tick.pos;
                }

                Add(line);

                var label = new Label()
                {
                    name = "DistanceLabel"
                };

                label.AddToClassList(TickLabelClassName);
                label.style.position = Position.Absolute;
                label.style.bottom = 0;
                label.style.width = LabelMinWidthDistance;


                if (tick == markPositions.First())
                {
                    label.style.unityTextAlign = TextAnchor.LowerLeft;
                    label.style.left = 0;
                }
                else if (tick == markPositions.Last())
                {
                    label.style.unityTextAlign = TextAnchor.LowerRight;
                    label.style.right = 0;
                }
                else
                {
                    label.style.unityTextAlign = TextAnchor.LowerCenter;
                    label.style.left = tick.pos - LabelMinWidthDistance / 2f;
                }

                label.text = FormatDistance(tick.Item1, unitSystem);

                Add(label);
            }
        }

        /// <summary>
        /// markTimeSpans is stored from longest to shortest, so it is reversed to find the smallest
        /// span whose pixel width exceeds reservedSpace. If none qualifies it returns the longest
        /// span, one hour, even though that is narrower than the reserve.
        /// </summary>
        static TimeSpan FindMinSpan(TimeSpan pixelDistance, int reservedSpace)
        {
            foreach (var reference in Enumerable.Reverse(markTimeSpans))
            {
                if ((float)(reference.TotalSeconds / pixelDistance.TotalSeconds) > reservedSpace)
                    return reference;
            }

            return markTimeSpans[0];
        }

        float GetSpanWidth(TimeSpan span, TimeSpan pixelDuration)
        {
            return (float)(span.TotalSeconds / pixelDuration.TotalSeconds);
        }

        /// <summary>
        /// Same rule over the ascending distance table for the current unit system; if no span is
        /// wide enough, the largest one is used.
        /// </summary>
        static float FindMinSpan(float pixelDuration, int reservedSpace, UnitSystem unitSystem)
        {
            var measureDistanceSpans = unitSystem == UnitSystem.Metric ? markMetricDistanceSpans : markImperialDistanceSpans;
            
            foreach (var reference in measureDistanceSpans)
            {
                if ((float)(reference / pixelDuration) > reservedSpace)
                    return reference;
            }

            return measureDistanceSpans[^1];
        }

        float GetSpanWidth(float span, float pixelDistance)
        {
            return span / pixelDistance;
        }

        // first: time, second: pos
        List<(TimeSpan, float pos)> GenerateMarkPositions(TimeSpan timeDuration, TimeSpan span, TimeSpan pixelDuration,
            float usableWidth)
        {
            var results = new List<(TimeSpan, float pos)>();

            var spanWidth = GetSpanWidth(span, pixelDuration);

            var pos = 0f;
            // The bound is inclusive, so when the total is an exact multiple of the span, the last
            // stepped mark lands on the total and is kept.
            for (var time = TimeSpan.Zero; time <= timeDuration; time += span)
            {
                results.Add((time, pos));
                pos += spanWidth;
            }

            // When stepping stops short of the total, the last stepped mark is dropped and the
            // total is placed at usableWidth - 1 instead. For example, 3500 s over 875 px gives
            // 10-minute marks up to 3000 s; the 3000 s mark goes and 3500 s sits at 874 px, so no
            // label falls less than a span before the end label.
            if (results.Last().Item1 < timeDuration)
            {
                results.RemoveAt(results.Count - 1);

                results.Add((timeDuration, usableWidth - 1));
            }

            return results;
        }

        List<(float distance, float pos)> GenerateMarkPositions(float totalDistance, float span, float pixelDistance,
            float usableWidth)
        {
            var results = new List<(float distance, float pos)>();

            var spanWidth = GetSpanWidth(span, pixelDistance);

            var pos = 0f;
            for (float d = 0; d <= totalDistance; d += span)
            {
                results.Add((d, pos));
                pos += spanWidth;
            }

            // Same replacement as the time version: a final mark short of the total is swapped for
            // the total at the right edge.
            if (results.Last().Item1 < totalDistance)
            {
                results.RemoveAt(results.Count - 1);

                results.Add((totalDistance, usableWidth - 1));
            }

            return results;
        }

        /// <summary>
        /// Expects metres for Metric and feet otherwise. Metric values above 501 are shown in km
        /// with up to two decimals (2500 gives "2.5 km"), and 500 stays "500 m". Imperial values
        /// above 661 are shown in miles (1320 ft gives "0.25 mi"), and 660 stays "660 ft".
        /// </summary>
        static string FormatDistance(float distance, UnitSystem unitSystem)
        {
            if (unitSystem == UnitSystem.Metric)
            {
                if (distance > 501)
                {
                    return $"{(distance / 1000):0.##} km";
                }
                else
                {
                    return $"{distance:0} m";
                }
            }
            else
            {
                if (distance > 661)
                {
                    return $"{(distance / 5280):0.##} mi";
                }
                else
                {
                    return $"{distance:0} ft";
                }
            }
        }
    }
}
