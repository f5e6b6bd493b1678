using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.AR;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.AR
{
    // The training scene's controller in its plainest form: route objects and riders handed in.
    internal sealed class RouteController : ARLaneObjectsController
    {
        protected override Task<string> GetChunkSegmentFileAsync(string url, CancellationToken ct = default) => Task.FromResult<string>(null);

        public void AddRouteObject(ARObjectData data) => staticObjects.Add(new StaticObject(data, null, data.Frame));

        public ARLaneObject AddRider(int id, float distance)
        {
            var go = new GameObject("rider " + id);
            go.transform.parent = transform;
            var rider = go.AddComponent<ARLaneObject>();
            rider.Route = Route;
            rider.VideoSync = videoSync;
            rider.StartPosition = id;
            rider.RouteDistance = distance;
            rider.Distance = distance;
            riderObjects.Add(id, rider);
            return rider;
        }

        public ARObject[] Placed => arObjects.ToArray();
    }

    [Collection("EngineLoop")]
    public class ARObjectsControllerTests
    {
        private const int Frames = 400;

        private static RouteController Controller(ARTestRig rig)
        {
            var data = ARRouteTests.RouteData(ARRouteTests.Line(Frames, Vector3.right));
            // The route is seen 50 frames ahead everywhere.
            data.Visibility = Enumerable.Repeat(50, Frames).ToArray();
            var controller = rig.Root.AddComponent<RouteController>();
            controller.SetArRoute(new ARRoute(data), new MetreSync(Frames));
            return controller;
        }

        private static ARObjectData Sphere(float distance) => new ARObjectData
        {
            ObjectTypeId = (int)ARObjectType.Sphere,
            Distance = distance,
            Frame = distance,
            PositionOffset = new VectorData(Vector3.zero),
            RotationOffset = new VectorData(Vector3.zero),
            Scale = new VectorData(Vector3.one),
        };

        // An object comes into the scene once the camera is within its visibility ahead, stands at
        // its distance ahead of the camera (which sits 100 m below the origin), and leaves once
        // the camera is more than the rear window (200 frames) past it.
        [Fact]
        public void RouteObjectAppearsAheadOfTheCameraAndLeavesBehindIt()
        {
            using (var rig = new ARTestRig())
            {
                var controller = Controller(rig);
                controller.AddRouteObject(Sphere(100f));

                rig.Player.CurrentFrame = 20f;
                ARTestRig.Frame();
                Assert.Empty(controller.Placed);

                rig.Player.CurrentFrame = 60f;
                ARTestRig.Frame();
                ARTestRig.Frame();
                var placed = Assert.Single(controller.Placed);
                Assert.True(placed.gameObject.activeSelf);
                ARTestRig.AssertNear(new Vector3(40f, -100f, 0f), placed.transform.position);

                rig.Player.CurrentFrame = 301f;
                ARTestRig.Frame();
                Assert.Empty(controller.Placed);
                Assert.True(placed == null);
            }
        }

        // Riders level with each other take lanes side by side; one well behind stays in the first
        // lane.
        [Fact]
        public void RidersLevelWithEachOtherTakeSeparateLanes()
        {
            using (var rig = new ARTestRig())
            {
                var controller = Controller(rig);
                var first = controller.AddRider(1, 30f);
                var second = controller.AddRider(2, 30f);
                var behind = controller.AddRider(3, 20f);

                rig.Player.CurrentFrame = 5f;
                ARTestRig.Frame();

                Assert.Equal(new[] { 0f, 1f }, new[] { first.Lane, second.Lane }.OrderBy(l => l));
                Assert.Equal(0f, behind.Lane);
            }
        }
    }
}
