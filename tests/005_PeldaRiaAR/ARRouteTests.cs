using System;
using System.Linq;
using PeldaRia.AR;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.AR
{
    public class ARRouteTests
    {
        // Camera samples along the given points, looking along the route.
        internal static ARRouteData RouteData(Vector3[] points, bool mainRider = false)
        {
            return new ARRouteData
            {
                CameraPositions = points.Select(p => new VectorData(p)).ToArray(),
                CameraRotations = points.Select(_ => new VectorData(Vector3.zero)).ToArray(),
                MainRiderTrajectory = mainRider ? points.Select(p => new VectorData(p + Vector3.up * -1.5f)).ToArray() : null,
                SlamSegments = new[] { 0 },
                CameraProjectionParameters = new[] { new CameraProjectionParameters() },
            };
        }

        internal static Vector3[] Line(int count, Vector3 step) => Enumerable.Range(0, count).Select(i => step * i).ToArray();

        [Theory]
        [InlineData(2f, 1f)]
        [InlineData(4f, 1.5f)]
        [InlineData(8f, 2.5f)]
        public void DistanceAndFrameMapOntoEachOtherAlongUnevenSamples(float distance, float frame)
        {
            var route = new ARRoute(RouteData(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 2), new Vector3(0, 0, 6), new Vector3(0, 0, 10) }));

            Assert.Equal(frame, route.GetFrameAtDistance(distance), 4);
            Assert.Equal(distance, route.GetDistanceForFrame(frame), 4);
        }

        [Theory]
        [InlineData(-5f, 0f)]
        [InlineData(50f, 3f)]
        public void DistancesOffTheRouteGiveItsEndFrames(float distance, float frame)
        {
            var route = new ARRoute(RouteData(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 2), new Vector3(0, 0, 6), new Vector3(0, 0, 10) }));

            Assert.Equal(frame, route.GetFrameAtDistance(distance), 4);
        }

        // Version 1 heads along the camera path, version 2 (user routes) along the main rider's.
        [Theory]
        [InlineData(1, 1f, 0f)]
        [InlineData(1, 0f, -1f)]
        [InlineData(2, 1f, 0f)]
        [InlineData(2, -1f, 0f)]
        public void HeadingFollowsTheDirectionOfTravel(int version, float dx, float dz)
        {
            var direction = new Vector3(dx, 0, dz);
            var route = new ARRoute(RouteData(Line(20, direction), mainRider: version > 1), version);

            var forward = route.GetTrajectoryOrientation(7.5f) * Vector3.forward;

            Assert.True(Vector3.Distance(direction, forward) < 1e-3f, $"forward {forward}");
        }

        // A user route of version 2 may come without the main rider's path; it still loads and
        // heads along the camera path.
        [Fact]
        public void UserRouteWithoutMainRiderPathLoads()
        {
            var route = new ARRoute(RouteData(Line(20, Vector3.forward)), 2);

            var forward = route.GetTrajectoryOrientation(7.5f) * Vector3.forward;

            Assert.True(Vector3.Distance(Vector3.forward, forward) < 1e-3f, $"forward {forward}");
        }

        // A 50 m radius bend sampled every metre: positive curvature to the left, negative to the
        // right, about 1/50 in size (the smoothed neighbours pull the fitted circle in a little).
        [Theory]
        [InlineData(1)]
        [InlineData(-1)]
        public void CurvatureIsSignedByTheSideOfTheBend(int side)
        {
            const float radius = 50f;
            var centre = new Vector3(-side * radius, 0, 0);
            var points = Enumerable.Range(0, 120)
                .Select(i => centre + new Vector3(side * radius * Mathf.Cos(i / radius), 0, radius * Mathf.Sin(i / radius)))
                .ToArray();
            var route = new ARRoute(RouteData(points));

            Assert.InRange(route.GetTrajectoryCurvature(60f) * side * radius, 0.95f, 1.05f);
        }
    }
}
