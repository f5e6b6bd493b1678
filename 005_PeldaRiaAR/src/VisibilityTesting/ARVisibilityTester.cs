/*
 * Lines up pairs of test riders ahead of the camera, 10 distance units apart, to cover the
 * distance between the camera and maxVisibleDistance. Each Update adds at most one row when more
 * are needed. It then places every rider, wrapping its distance into the lap when a lap length is
 * given. It also sets each rider's offset from the route edge and its lane, near side or far side.
 * Riders are created through the supplied factory and removed only by Destroy.
 */
using System;
using System.Collections.Generic;
using PeldaRia.AR.Objects;
using UnityEngine;

namespace PeldaRia.AR.VisibilityTesting {
    /// <summary>
    /// Spawns dummy riders in rows of two, one on the near and one on the far side,
    /// ahead of the camera to check rider visibility at longer distances.
    /// </summary>
    public class ARVisibilityTester  {
        public const float FirstRowDistance = 10f;
        public const float RowGap = 10f;
        public const int MaxRowCount = 30;

        private const int RidersInRow = 2;
        private const float RiderSpeed = 10f;
        private const float RiderCadence = 90f;

        private readonly ARLaneObjectsController controller;
        private readonly float laneWidth;
        private readonly Func<RiderRenderer> createRider;
        private readonly List<RiderRenderer> riders = new List<RiderRenderer>();

        public IReadOnlyList<RiderRenderer> Riders => riders;

        public ARVisibilityTester(ARLaneObjectsController controller, float laneWidth, Func<RiderRenderer> createRider) {
            this.controller = controller;
            this.laneWidth = laneWidth;
            this.createRider = createRider;
        }

        public void Update(float cameraDistance, float maxVisibleDistance, double? lapLength, bool paused) {
            // Number of rows that fit. For example, with camera distance 100 and
            // maxVisibleDistance 160: floor((160 - 100 - 10) / 10) + 1 = 6 rows, which needs 12
            // riders. The result is clamped to 1 to 30.
            int rowCount = Mathf.FloorToInt((maxVisibleDistance - cameraDistance - FirstRowDistance) / RowGap) + 1;
            rowCount = Mathf.Clamp(rowCount, 1, MaxRowCount);

            // Only one row is added per call, so the riders fill in over several updates. Rows are
            // never removed when the required count drops.
            if (riders.Count < rowCount * RidersInRow)
                CreateRow();

            for (int i = 0; i < riders.Count; i++) {
                var rider = riders[i];
                // Even indices are the near rider of a row and odd indices the far one. For
                // example, with camera distance 985, row 1 is at 985 + 10 + 10 = 1005; with a lap
                // length of 1000, the wrap below turns this into 5. Only one lap length is
                // subtracted.
                float distance = cameraDistance + FirstRowDistance + GetRow(i) * RowGap;
                if (lapLength.HasValue && distance >= lapLength.Value)
                    distance -= (float)lapLength.Value;

                rider.Distance = distance;
                rider.RouteDistance = distance;
                rider.Paused = paused;

                float frame = rider.Frame;
                // The base offset uses the left route offset for left-handed routes and the right
                // one otherwise.
                rider.BaseOffset = controller.Route.LeftHanded
                    ? controller.GetRouteLeftOffset(frame)
                    : controller.GetRouteRightOffset(frame);

                rider.Lane = IsOnNearSide(i) ? 0f : GetFarSideLane(frame);
            }
        }

        public void Destroy() {
            foreach (var rider in riders) {
                if (rider != null)
                    UnityEngine.Object.Destroy(rider.gameObject);
            }
            riders.Clear();
        }

        /// <summary>
        /// Names use 1-based row numbers plus near or far, both derived from the index the rider is
        /// about to get.
        /// </summary>
        private void CreateRow() {
            for (int i = 0; i < RidersInRow; i++) {
                int index = riders.Count;
                var rider = createRider();
                rider.name = $"VisibilityTestRider {GetRow(index) + 1} {(IsOnNearSide(index) ? "near" : "far")}";
                rider.LaneWidth = laneWidth;
                rider.Speed = RiderSpeed;
                rider.Cadence = RiderCadence;
                riders.Add(rider);
            }
        }

        private static int GetRow(int riderIndex) => riderIndex / RidersInRow;

        private static bool IsOnNearSide(int riderIndex) => riderIndex % RidersInRow == 0;

        /// <summary>
        /// The far-side lane is the sum of both route offsets and the side margin, expressed in
        /// lane widths.
        /// </summary>
        private float GetFarSideLane(float frame) => (controller.GetRouteLeftOffset(frame) + controller.GetRouteRightOffset(frame) + controller.RouteSideMargin) / laneWidth;
    }
}
