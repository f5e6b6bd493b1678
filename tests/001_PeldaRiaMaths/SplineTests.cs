/*
 * Checks arc-length tables on a Catmull-Rom segment between its middle two points, and a linear
 * spline's interpolation, end holding, integration and handling of a repeated x.
 */
using PeldaRia.Maths.Spline;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.Maths
{
    public class SplineTests
    {
        [Fact]
        public void ArcLengthOfEvenlySpacedCollinearPointsIsLinearInT()
        {
            var arc = SplineArcLength.CreateCatmullRom(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0));

            // Evenly spaced points on a line give a straight segment from x = 1 to x = 2. Its
            // length is 1, so length and t map one to one.
            Assert.Equal(1f, arc.Length, 4);
            Assert.Equal(0.5f, arc.GetLength(0.5f), 4);
            Assert.Equal(0.25f, arc.GetT(0.25f), 4);
        }

        [Fact]
        public void ArcLengthOfACurveGrowsTowardsTheTrueLengthWithMoreSamples()
        {
            var p0 = new Vector3(-1, -1, 0);
            var p1 = new Vector3(0, 0, 0);
            var p2 = new Vector3(1, 1, 0);
            var p3 = new Vector3(3, 1, 0);

            // The same curve is sampled at 10 and at 100 points. The tests expect both to be
            // longer than the straight chord p1–p2, and the finer length to be no shorter than the
            // coarse one.
            var coarse = SplineArcLength.CreateCatmullRom(p0, p1, p2, p3, 10);
            var fine = SplineArcLength.CreateCatmullRom(p0, p1, p2, p3, 100);

            Assert.True(coarse.Length > Vector3.Distance(p1, p2));
            Assert.True(fine.Length >= coarse.Length);
            Assert.Equal(fine.Length, fine.GetLength(1f), 4);
            Assert.Equal(1f, fine.GetT(fine.Length), 4);
        }

        [Theory]
        [InlineData(-5, 1)]   // before the domain: first y
        [InlineData(0, 1)]
        [InlineData(1, 2)]    // halfway between (0,1) and (2,3)
        [InlineData(3, 2)]    // halfway between (2,3) and (4,1)
        [InlineData(9, 1)]    // after the domain: last y
        public void LinearSplineInterpolatesAndHoldsItsEnds(double x, double expected)
        {
            var spline = new LinearSpline();
            // The points are given out of x order. The expected values only hold once they are
            // sorted as (0,1), (2,3), (4,1).
            spline.AddPoints((4, 1), (0, 1), (2, 3));

            Assert.Equal(expected, spline.Y(x), 9);
        }

        [Fact]
        public void LinearSplineIntegratesPartialSegmentsAndReplacesEqualX()
        {
            var spline = new LinearSpline();
            spline.AddPoints((0, 0), (2, 5));
            // A second point at x = 2 replaces (2,5) rather than being added, so the count stays 2
            // and the line becomes y = x.
            spline.AddPoint(2, 2);

            Assert.Equal(2, spline.Count);
            // The integral of y = x from 0 to 1 is 0.5.
            Assert.Equal(0.5, spline.Integrate(0, 1), 9);
            Assert.Equal(0.5, spline.Average(-3, 1) , 9);
        }
    }
}
