using PeldaRia.AR;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.AR
{
    [Collection("EngineLoop")]
    public class ARObjectPlacementTests
    {
        // Route along +x, one frame per metre: its right-hand side is -z.
        private static ARRoute RouteAlongX(bool leftHanded = false, bool mainRider = false)
        {
            var data = ARRouteTests.RouteData(ARRouteTests.Line(100, Vector3.right), mainRider);
            data.LeftHanded = leftHanded;
            return new ARRoute(data);
        }

        private static T Place<T>(ARTestRig rig, float distance) where T : ARObject
        {
            var go = new GameObject("placed");
            go.transform.parent = rig.Root.transform;
            var placed = go.AddComponent<T>();
            placed.Route = RouteAlongX();
            placed.VideoSync = new MetreSync(100);
            placed.Distance = distance;
            return placed;
        }

        // Offsets are in the route's frame at the object's distance: x to the right, y up, z ahead.
        [Theory]
        [InlineData(0f, 0f, 0f, 30f, 0f, 0f)]
        [InlineData(1f, 0f, 0f, 30f, 0f, -1f)]
        [InlineData(0f, 2f, 0f, 30f, 2f, 0f)]
        [InlineData(0f, 0f, 3f, 33f, 0f, 0f)]
        public void ObjectStandsAtItsDistanceWithItsOffsetTurnedToTheRoute(float ox, float oy, float oz, float x, float y, float z)
        {
            using (var rig = new ARTestRig())
            {
                var placed = Place<ARObject>(rig, 30f);
                placed.PositionOffset = new Vector3(ox, oy, oz);
                placed.RotationOffset = new Vector3(0, 90, 0);

                placed.UpdateTransform();

                ARTestRig.AssertNear(new Vector3(x, y, z), placed.transform.position);
                // Turned 90 degrees right of the heading (+x): facing -z.
                ARTestRig.AssertNear(new Vector3(0f, 0f, -1f), placed.transform.rotation * Vector3.forward);
            }
        }

        [Fact]
        public void CameraOffsetMovesObjectsIntoCameraSpace()
        {
            using (var rig = new ARTestRig())
            {
                var placed = Place<ARObject>(rig, 30f);
                placed.CameraPositionOffset = new Vector3(20f, 0f, 0f);

                placed.UpdateTransform();

                ARTestRig.AssertNear(new Vector3(10f, 0f, 0f), placed.transform.position);
            }
        }

        // Lanes count away from the route's kerb side: to the left of travel (+z here) on a
        // right-hand route, to the right on a left-hand one; riders follow the main rider's line
        // where the route has one.
        [Theory]
        [InlineData(false, false, 0f, 0f, 0f, 0f)]
        [InlineData(false, false, 0f, 2f, 0f, 1.4f)]
        [InlineData(false, false, 1f, 2f, 0f, 0.4f)]
        [InlineData(true, false, 0f, 2f, 0f, -1.4f)]
        [InlineData(false, true, 0f, 1f, -1.5f, 0.7f)]
        public void LaneRidersSitSidewaysByLane(bool leftHanded, bool mainRider, float baseOffset, float lane, float y, float z)
        {
            using (var rig = new ARTestRig())
            {
                var rider = Place<ARLaneObject>(rig, 40f);
                rider.Route = RouteAlongX(leftHanded, mainRider);
                rider.BaseOffset = baseOffset;
                rider.LaneWidth = 0.7f;
                rider.Lane = lane;

                rider.UpdateTransform();

                ARTestRig.AssertNear(new Vector3(40f, y, z), rider.transform.position);
            }
        }
    }
}
