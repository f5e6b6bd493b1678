using System;
using System.Collections.Generic;

namespace PeldaRia.Maths.Spline
{
    /// <summary>
    /// 
    /// Linear spline curve for n-dimensional points with some useful methods:
    /// 
    /// 
    /// </summary>
    public class LinearSplineCurve
    {
        /// <summary>
        /// One list per dimension, indexed in parallel with ts.
        /// </summary>
        private readonly List<double>[] c;
        private readonly List<double> ts;
        private readonly int dimension;

        public LinearSplineCurve(int dimension)
        {
            this.dimension = dimension;

            c = new List<double>[dimension];
            for (int i = 0; i < dimension; i++)
                c[i] = new List<double>();

            ts = new List<double>();
        }

        /// <summary>
        /// The lists are used as given, not copied; every coordinate list must match times in
        /// length and times must be sorted ascending.
        /// </summary>
        public LinearSplineCurve(List<double> times, List<double>[] coords)
        {
            dimension = coords.Length;
            ts = times;
            c = coords;
        }

        /// <summary>
        /// Number of points
        /// </summary>
        public int Count
        {
            get { return ts.Count; }
        }

        public int Dimension { get { return dimension; } }

        /// <summary>
        /// T value of first point
        /// </summary>
        public double FirstT { get { return ts[0]; } }

        public double[] FirstPoint { get { return PointAt(0); } }

        /// <summary>
        /// T value of last point
        /// </summary>
        public double LastT { get { return ts[Count - 1]; } }

        public double[] LastPoint { get { return PointAt(Count - 1); } }

        /// <summary>
        /// Clear spline, removing all control points
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < Dimension; ++i)
                c[i].Clear();
            ts.Clear();
        }

        /// <summary>
        /// Add a new point
        /// If the point should be the new last point, it should have a higher T then the current last point this this operation runs in O(1).
        /// If it has the same T as any previous point, the previous point will be overwritten.
        /// </summary>
        public void AddPoint(double t, double[] point)
        {
            // Appending past LastT costs O(1); any other t needs a binary search and one insert
            // per dimension. The point must have at least Dimension entries.
            if (Count == 0 || t > LastT)
            {
                ts.Add(t);
                for (int i = 0; i < Dimension; ++i)
                    c[i].Add(point[i]);
            }
            else
            {
                var i = Index(t);
                // An equal t overwrites the point, so t values stay unique.
                if (i < Count && t == TAt(i))
                {
                    SetPointAt(i, point);
                }
                else
                {
                    ts.Insert(i, t);
                    for (int d = 0; d < Dimension; ++d)
                        c[d].Insert(i, point[d]);
                }
            }
        }

        /// <summary>
        /// Does not reorder, so the caller must keep ts sorted or Index will give wrong answers.
        /// </summary>
        public void SetTAt(int index, double t)
        {
            ts[index] = t;
        }

        public void SetPointAt(int index, double[] point)
        {
            for (int i = 0; i < Dimension; ++i)
                c[i][index] = point[i];
        }

        public void SetCoordAt(int index, int dim, double value)
        {
            c[dim][index] = value;
        }
        /// <summary>
        /// Index of upper bound in table for a given t
        /// </summary>
        public int Index(double t)
        {
            var i = ts.BinarySearch(t);
            // On a miss, the complement gives the insertion point: the first index with t at least
            // the given t, or Count past the end.
            return i < 0 ? ~i : i;
        }

        /// <summary>
        /// Index of upper bound in table for a given t, search starts at a given index.
        /// Useful if you want to sample your spline over a given (increasing) range.
        /// </summary>
        public int Index(double t, int start)
        {
            // Linear walk from start, suited to increasing sample sequences; start must be a valid
            // index.
            if (t >= ts[start])
            {
                // Search up
                for (int i = start; i < ts.Count; i++)
                {
                    if (ts[i] >= t)
                        return i;
                }
                return ts.Count;
            }
            else
            {
                // Search down
                for (int i = start; i > 0; i--)
                {
                    if (t > ts[i - 1])
                        return i;
                }
                return 0;
            }
        }

        public double TAt(int index)
        {
            return ts[index];
        }

        public double[] PointAt(int index)
        {
            double[] point = new double[Dimension];
            for (int d = 0; d < Dimension; ++d)
                point[d] = c[d][index];
            return point;
        }

        public double CoordAt(int index, int dim)
        {
            return c[dim][index];
        }

        public double[] Point(double t)
        {
            var i = Index(t);
            // Before the first t or after the last, the end point is returned, so the curve is
            // held constant outside its domain.
            if (i == 0)
                return FirstPoint;
            if (i == Count)
                return LastPoint;
            return Point(i - 1, t);
        }

        public double Coord(double t, int dim)
        {
            var i = Index(t);
            if (i == 0)
                return CoordAt(0, dim);
            if (i == Count)
                return CoordAt(Count - 1, dim);
            return Coord(i - 1, t, dim);
        }

        #region First/Last T & first/last coordinate methods

        public double FirstCoord(int dim)
        {
            return CoordAt(0, dim);
        }

        public double LastCoord(int dim)
        {
            return CoordAt(Count - 1, dim);
        }

        #endregion

        #region Private implementations

        private double[] Point(int i, double t)
        {
            double[] point = new double[Dimension];
            for (int d = 0; d < Dimension; ++d)
                point[d] = Coord(i, t, d);
            return point;
        }

        /// <summary>
        /// Interpolates between points i and i+1; the caller must ensure i+1 is less than Count.
        /// </summary>
        private double Coord(int i, double t, int dim)
        {
            return VTMath.Lerp(ts[i], c[dim][i], ts[i + 1], c[dim][i + 1], t);
        }

        #endregion
    }
}
