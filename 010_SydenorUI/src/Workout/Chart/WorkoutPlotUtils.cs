/*
 * Splits one workout segment's plotted pixel columns into runs that share a power-zone colour, so
 * a chart can draw a ramp or step as coloured pieces. The user's zones are loaded and sorted by
 * threshold, then each column's value is interpolated along the segment and matched to a zone. A
 * new piece starts wherever the matched zone changes.
 */
namespace Sydenor.UI.Workout.Chart
{
    using System.Collections.Generic;
    using System.Linq;
    using Sydenor.Backend.Workout.Model;
    using UnityEngine;

    public static class WorkoutPlotUtils
    {
        /// <summary>
        /// One coloured run of chart columns, from StartX inclusive to EndX exclusive, with the
        /// segment values at its two ends.
        /// </summary>
        public class SubsegmentData
        {
            public int StartX
            {
                get;
            }
    
            public int EndX
            {
                get;
            }
    
            public Color Color
            {
                get;
            }
    
            public float StartValue
            {
                get;
            }
    
            public float EndValue
            {
                get;
            }
    
            public SubsegmentData(int startX, int endX, Color color, float startValue, float endValue)
            {
                StartX = startX;
                EndX = endX;
                Color = color;
                StartValue = startValue;
                EndValue = endValue;
            }
        }

        /// <summary>
        /// Returns an empty list when the segment is null, no zones are available, or endX is not
        /// greater than startX (the loop never runs). Example with start value 50, end 150, startX
        /// 0, endX 5 and zone thresholds 100 and 200: the values are 50, 75, 100, 125, 150, so the
        /// result is (0..3, first zone, 50→125) and (3..5, second zone, 125→150).
        /// </summary>
        public static List<SubsegmentData> GetSubsegments(this WorkoutSegment segment, float ftp, float weight, int startX,
                                                          int endX)
        {
            var zones = FtpZoneInfo.GetAllUserPowerZoneItems()?
                                    .Select(item => new FtpZoneInfo(item))
                                    .OrderBy(zone => zone.Threshold)
                                    .ToList();


            if (segment == null || zones == null || zones.Count == 0)
            {
                return new List<SubsegmentData>();
            }

            var subsegments = new List<SubsegmentData>();
            var subsegmentStartX = startX;
            var subsegmentStartValue = segment.PrimaryStartValue;
            var total = endX - startX;
            FtpZoneInfo subsegmentZone = null;
            var lastZone = zones.Last();
            for (var x = startX; x < endX; x++)
            {
                // The divisor is total - 1 so the last column lands exactly on PrimaryEndValue (t
                // = 1). A single column would divide by zero, so it uses 1 and gets t = 0.
                var t = (float)(x - startX) / (total == 1 ? 1 : total - 1);
                var value = Mathf.Lerp(segment.PrimaryStartValue, segment.PrimaryEndValue, t);

                if (subsegmentZone == null)
                {
                    // A value sits in the first zone whose threshold is at or above it, so a value
                    // equal to a threshold stays in the lower zone. Values above every threshold
                    // fall back to the highest zone.
                    subsegmentZone = zones.FirstOrDefault(zone => value <= zone.Threshold) ?? lastZone;
                }
                var newZone = zones.FirstOrDefault(zone => value <= zone.Threshold) ?? lastZone;

                if (newZone != subsegmentZone)
                {
                    // The closing piece ends at this column with this column's value, so its
                    // EndValue equals the next piece's StartValue and the drawn pieces join
                    // without gaps.
                    subsegments.Add(new SubsegmentData(subsegmentStartX, x, subsegmentZone.Color, subsegmentStartValue, value));

                    subsegmentZone = newZone;
                    subsegmentStartX = x;
                    subsegmentStartValue = value;
                }

                // The last column always closes the open piece, so the runs cover the whole range
                // with no column left out.
                if (x + 1 == endX)
                {
                    subsegments.Add(new SubsegmentData(subsegmentStartX, x + 1, subsegmentZone.Color, subsegmentStartValue, value));
                }
            }
    
            return subsegments;
        }
    }
}
