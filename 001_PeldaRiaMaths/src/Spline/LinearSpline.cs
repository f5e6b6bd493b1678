using System;
using System.Collections.Generic;

namespace PeldaRia.Maths.Spline
{

    /// <summary>
    /// 
    /// Piecewise linear spline.
    /// Outside of the domain the value of the first or last point is returned.
    /// 
    /// </summary>
    public class LinearSpline
    {
        /// <summary>
        /// Sorted ascending by x with no duplicate x values; AddPoint keeps this order and the
        /// binary searches depend on it.
        /// </summary>
        private readonly List<double> xs;
        private readonly List<double> ys;

        /// <summary>
        /// Construct a new, empty spline without any points
        /// </summary>
        public LinearSpline()
        {
            xs = new List<double>();
            ys = new List<double>();
        }

        /// <summary>
        /// The lists are used as given, not copied, so they must be the same length and sorted by
        /// x, and later changes by the caller show up here.
        /// </summary>
        public LinearSpline(List<double> xs, List<double> ys)
        {
            this.xs = xs;
            this.ys = ys;
        }

        /// <summary>
        /// Number of points
        /// </summary>
        public int Count
        {
            get { return xs.Count; }
        }

        public LinearSpline Clone()
        {
            // Copies both lists so that changes to the clone leave this spline untouched.
            return new LinearSpline(new List<double>(xs), new List<double>(ys));
        }

        public void Clear()
        {
            xs.Clear();
            ys.Clear();
        }

        public void RemoveRange(int index, int count)
        {
            xs.RemoveRange(index, count);
            ys.RemoveRange(index, count);
        }

        /// <summary>
        /// Add a new point
        /// If the point should be the new last point, it should have a higher X then the current last point this this operation runs in O(1).
        /// If it has the same X as any previous point, the previous point will be overwritten.
        /// </summary>
        public void AddPoint(double x, double y)
        {
            // Appending past the last x costs O(1); any other x goes through a binary search and a
            // list insert.
            if (Count == 0 || x > LastX)
            {
                xs.Add(x);
                ys.Add(y);
            }
            else
            {
                int i = Index(x);
                // An equal x replaces the existing y, so x values stay unique.
                if (i < Count && x == XAt(i))
                {
                    ys[i] = y;
                }
                else
                {
                    xs.Insert(i, x);
                    ys.Insert(i, y);
                }
            }
        }

        public void AddPoint((double x, double y) point)
        {
            AddPoint(point.x, point.y);
        }

        public void AddPoints(params (double x, double y)[] points)
        {
            foreach (var p in points)
                AddPoint(p.x, p.y);
        }

        public void AddPoints(LinearSpline spline)
        {
            for (int i = 0; i < spline.Count; ++i)
                AddPoint(spline.XAt(i), spline.YAt(i));
        }

        /// <summary>
        /// Index of upper bound in table for a given x
        /// </summary>
        public int Index(double x)
        {
            var i = xs.BinarySearch(x);
            // BinarySearch returns the complement of the insertion point on a miss, so the result
            // is the first index whose x is at least the given x, and Count when x lies past the
            // end.
            return i < 0 ? ~i : i;
        }

        /// <summary>
        /// Index of upper bound in table for a given x, search starts at a given index.
        /// Useful if you want to sample your spline over a given (increasing) range.
        /// </summary>
        public int Index(double x, int start)
        {
            // Walks linearly from start, which is cheap when successive queries are close
            // together; start must be a valid index.
            if (x >= xs[start])
            {
                // Search up
                for (int i = start; i < xs.Count; i++)
                {
                    if (xs[i] >= x)
                        return i;
                }
                return xs.Count;
            }
            else
            {
                // Search down
                for (int i = start; i > 0; i--)
                {
                    if (x > xs[i - 1])
                        return i;
                }
                return 0;
            }
        }

        public double XAt(int index)
        {
            return xs[index];
        }

        public double YAt(int index)
        {
            return ys[index];
        }

        public (double x, double y) PointAt(int index)
        {
            return (xs[index], ys[index]);
        }

        public double Y(double x)
        {
            var i = Index(x);
            // Index 0 means x is at or before FirstX, and Count means it lies beyond LastX, so the
            // end values are held constant outside the domain.
            if (i == 0)
                return FirstY;
            if (i == Count)
                return LastY;

            return VTMath.Lerp(xs[i - 1], ys[i - 1], xs[i], ys[i], x);
        }

        public double DeltaX(double x)
        {
            var i = Index(x);
            if (i == 0)
            {
                return x - FirstX;
            }
            else if (i == Count)
            {
                return LastX - x;
            }
            // On an exact sample x this returns zero; otherwise it returns the width of the
            // enclosing segment, and outside the domain it returns the distance to the nearest
            // end.
            if (xs[i] == x)
            {
                return 0;
            }
            return xs[i] - xs[i - 1];
        }

        #region First/Last X & Y, Interval

        /// <summary>
        /// X domain of first point
        /// </summary>
        public double FirstX
        {
            get { return xs[0]; }
        }

        /// <summary>
        /// Y of first point
        /// </summary>
        public double FirstY
        {
            get { return ys[0]; }
        }

        /// <summary>
        /// X domain of last point
        /// </summary>
        public double LastX
        {
            get { return xs[Count - 1]; }
        }

        /// <summary>
        /// Y of last point
        /// </summary>
        public double LastY
        {
            get { return ys[Count - 1]; }
        }

        /// <summary>
        /// X range of spline
        /// </summary>
        public double Interval
        {
            // An empty spline has an interval of zero, whereas FirstX and LastX would throw.
            get { return (Count <= 0 ? 0 : (LastX - FirstX)); }
        }

        #endregion

        /// <summary>
        /// Determine minimum and maximum of a range.
        /// For ranges outside of spline domain, the minimum and maximum of the closest point is returned.
        /// </summary>
        public bool Extrema(double x1, double x2, out double min, out double max)
        {
            if (Count == 0)
            {
                min = max = double.NaN;
                return false;
            }
            if (x1 > x2)
            {
                double tmp = x1;
                x1 = x2;
                x2 = tmp;
            }
            x1 = VTMath.Clamp(x1, FirstX, LastX);
            x2 = VTMath.Clamp(x2, FirstX, LastX);
            // Clamped to Count - 1 so that YAt never reads past the end when x2 equals LastX.
            int start = VTMath.Clamp(Index(x1), 0, Count - 1);
            int end = VTMath.Clamp(Index(x2), 0, Count - 1);
            // Interpolated end values are included so that a range lying inside one segment still
            // gets its true min and max.
            double y = Y(x1);
            min = y;
            max = y;
            // Samples from start up to end - 1 lie within the range; the sample at end is at or
            // beyond x2 and is covered by Y(x2).
            for (int i = start; i < end; i++)
            {
                y = YAt(i);
                min = Math.Min(min, y);
                max = Math.Max(max, y);
            }
            y = Y(x2);
            min = Math.Min(min, y);
            max = Math.Max(max, y);
            return true;
        }

        /// <summary>
        /// Calculate average in given period.
        /// Ranges outside of the spline domain will be clamped to FirstX and LastX.
        /// </summary>
        public double Average(double x1, double x2)
        {
            // At least two points are needed to span any width; with fewer, the average is
            // reported as zero rather than NaN.
            if (Count < 2)
                return 0;

            x1 = VTMath.Clamp(x1, FirstX, LastX);
            x2 = VTMath.Clamp(x2, FirstX, LastX);

            double interval = Math.Abs(x2 - x1);
            if (interval == 0)
                return 0;
            return Integrate(x1, x2) / interval;
        }

        /// <summary>
        /// Integrate over given interval of domain.
        /// Ranges outside of the spline domain will be clamped to FirstX and LastX.
        /// </summary>
        public double Integrate(double x1, double x2)
        {
            if (Count < 2)
                return 0;
            if (x1 > x2)
            {
                double tmp = x1;
                x1 = x2;
                x2 = tmp;
            }

            x1 = VTMath.Clamp(x1, FirstX, LastX);
            x2 = VTMath.Clamp(x2, FirstX, LastX);
            if (x1 == x2)
                return 0;

            int i1 = VTMath.Clamp(Index(x1), 0, Count - 1);
            int i2 = VTMath.Clamp(Index(x2), 0, Count - 1);

            // Trapezoid from x1 to the next sample; the loop adds whole segments, and the last
            // term subtracts the overshoot from x2 up to sample i2. Example: with points (0,0) and
            // (2,2) over [0,1], the loop adds (0+2)*2=4 and the tail subtracts (2+1)*1=3, so
            // 0.5*(4-3)=0.5.
            double sum = (Y(x1) + YAt(i1)) * (XAt(i1) - x1);
            for (int i = i1; i < i2; i++)
			{
                sum += (YAt(i) + YAt(i + 1)) * (XAt(i + 1) - XAt(i));
			}
            sum -= (YAt(i2) + Y(x2)) * (XAt(i2) - x2);

            // The trapezoid terms are summed as (y0+y1)*dx, so the halving is applied once at the
            // end.
            return 0.5 * sum;
        }

        /// <summary>
        /// Integrate over given interval of domain with maximum deltaX.
        /// Ranges outside of the spline domain will be clamped to FirstX and LastX.
        /// </summary>
        public double Integrate(double x1, double x2, double maxDeltaX, out double interval)
        {
            // interval receives the total x width that was actually integrated, which leaves out
            // segments wider than maxDeltaX.
            interval = 0;
            if (Count < 2)
                return 0;
            if (x1 > x2)
            {
                double tmp = x1;
                x1 = x2;
                x2 = tmp;
            }

            x1 = VTMath.Clamp(x1, FirstX, LastX);
            x2 = VTMath.Clamp(x2, FirstX, LastX);
            if (x1 == x2)
                return 0;

            int i1 = VTMath.Clamp(Index(x1), 0, Count - 1);
            int i2 = VTMath.Clamp(Index(x2), 0, Count - 1);

            double delta;
            double sum = 0;
            // Segments wider than maxDeltaX are treated as gaps in the data and skipped; the
            // partial segments at either end are tested by the width of the whole segment that
            // contains them.
            if (i1 > 0 && ((delta = XAt(i1) - XAt(i1 - 1)) <= maxDeltaX))
            {
                delta = XAt(i1) - x1;
                sum += (Y(x1) + YAt(i1)) * delta;
                interval += delta;
            }
            for (int i = i1; i < i2; i++)
            {
                delta = XAt(i + 1) - XAt(i);
                if (delta <= maxDeltaX)
                {
                    sum += (YAt(i) + YAt(i + 1)) * delta;
                    interval += delta;
                }
            }
            if (i2 > 0 && ((delta = XAt(i2) - XAt(i2 - 1)) <= maxDeltaX))
            {
                delta = XAt(i2) - x2;
                sum -= (YAt(i2) + Y(x2)) * delta;
                interval -= delta;
            }

            return 0.5 * sum;
        }


        /// <summary>
        /// Total x width within [x1, x2] over which the spline is exactly zero; a segment counts
        /// only when both of its ends are zero.
        /// </summary>
        public double ZeroInterval(double x1, double x2)
        {
            if (Count < 2)
                return 0;
            if (x1 > x2)
            {
                double tmp = x1;
                x1 = x2;
                x2 = tmp;
            }

            x1 = VTMath.Clamp(x1, FirstX, LastX);
            x2 = VTMath.Clamp(x2, FirstX, LastX);
            if (x1 == x2)
                return 0;

            int i1 = VTMath.Clamp(Index(x1), 0, Count - 1);
            int i2 = VTMath.Clamp(Index(x2), 0, Count - 1);

            double duration = 0;

            // Head partial segment, added the same way as in Integrate; the tail overshoot past x2
            // is removed further down.
            if (Y(x1) == 0 && YAt(i1) == 0)
                duration += XAt(i1) - x1;

            for (int i = i1; i < i2; i++)
            {
                if (YAt(i) == 0 && YAt(i + 1) == 0)
                    duration += XAt(i + 1) - XAt(i);
            }

            if (Y(x2) == 0 && YAt(i2) == 0)
                duration -= XAt(i2) - x2;

            return duration;
        }

        /// <summary>
        /// Same as ZeroInterval but skips segments wider than maxDeltaX, matching the gap handling
        /// in Integrate.
        /// </summary>
        public double ZeroInterval(double x1, double x2, double maxDeltaX)
        {
            if (Count < 2)
                return 0;
            if (x1 > x2)
            {
                double tmp = x1;
                x1 = x2;
                x2 = tmp;
            }

            x1 = VTMath.Clamp(x1, FirstX, LastX);
            x2 = VTMath.Clamp(x2, FirstX, LastX);
            if (x1 == x2)
                return 0;

            int i1 = VTMath.Clamp(Index(x1), 0, Count - 1);
            int i2 = VTMath.Clamp(Index(x2), 0, Count - 1);

            double delta;
            double interval = 0;
            if (i1 > 0 && ((delta = XAt(i1) - XAt(i1 - 1)) <= maxDeltaX))
            {
                if (Y(x1) == 0 && YAt(i1) == 0)
                    interval += XAt(i1) - x1;
            }
            for (int i = i1; i < i2; i++)
            {
                delta = XAt(i + 1) - XAt(i);
                if (delta <= maxDeltaX)
                {
                    if (YAt(i) == 0 && YAt(i + 1) == 0)
                        interval += delta;
                }
            }
            if (i2 > 0 && ((delta = XAt(i2) - XAt(i2 - 1)) <= maxDeltaX))
            {
                if (Y(x2) == 0 && YAt(i2) == 0)
                    interval -= XAt(i2) - x2;
            }

            return interval;
        }
    }
}
