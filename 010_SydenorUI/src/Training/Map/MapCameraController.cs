/*
 * Drives a map camera placed on a geospatial globe. Init attaches a Camera, a tile-loading camera
 * manager, a globe anchor and an origin shift to this object, so it must run before any
 * positioning call. Each frame, UpdateCameraPosition eases the camera toward a point
 * cameraElevation above the rider. The camera turns to the route heading unless north-up is kept,
 * using the route points handed over by SetRoutePoints. The elevation is read from remote user
 * settings in Awake and changed by ZoomCamera. A coroutine writes it back only after two seconds
 * pass without another zoom.
 */
using System.Collections;
using System.Collections.Generic;
using BelsadexForUnity;
using Unity.Mathematics;
using UnityEngine;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.UI.Controller;
using Caliburn.Micro;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;

namespace Sydenor.UI.Training.Map
{
    public class MapCameraController : MonoBehaviourWithLog
    {
        [SerializeField] private float cameraNearClipPlane = 1.0f;
        [SerializeField] private float cameraFarClipPlane = 10000.0f;
        /// <summary>
        /// Height of the camera above its target. Awake replaces it with the stored setting, and it
        /// is always kept within minCameraElevation..maxCameraElevation.
        /// </summary>
        [SerializeField] private float cameraElevation = 250f;
        [SerializeField] private float minCameraElevation = 100f;
        [SerializeField] private float maxCameraElevation = 500f;
        [SerializeField] private float cameraZoomStep = 20f;
        [SerializeField] private float cameraDistanceFromStart = -80f;

        /// <summary>
        /// Euler tilt applied after the heading; the default 90 on X pitches the camera to look
        /// straight down.
        /// </summary>
        [SerializeField] private Vector3 cameraRotation = new Vector3(90, 0, 0);
        [SerializeField] private float cameraMoveSmoothTime = 0.5f;
        [SerializeField] private float cameraRotationSmoothSpeed = 0.3f;

        public float DefaultCameraElevation { get; } = 250f;
        private readonly WaitForSeconds saveElevationWait = new WaitForSeconds(2);

        private IReadOnlyList<RouteGeometryPointData> routeGeometry;
        private List<Vector3> routePointsInUnitySpace;

        private BelsadexGeoreference mapBelsadexGeoreference;
        private Transform cameraTransform;
        public Transform CameraTransform => cameraTransform;
        private BelsadexGlobeAnchor cameraGlobeAnchor;

        private Vector3 currentCameraVelocity;
        private IUserSettingsManager userSettingsManager;
        private Coroutine waitSecondsToSaveCoroutine;

        private void Awake()
        {
            // Camera Elevation
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            UserSettingsDataRemote dataRemote = userSettingsManager.GetRemoteSettings();
            // A stored value of 800, for example, is clamped to 500, so the camera starts inside
            // the zoom range.
            cameraElevation = Mathf.Clamp((float) dataRemote.MapCameraElevation, minCameraElevation, maxCameraElevation);
        }

        public void Init(BelsadexGeoreference belsadexGeoreference)
        {
            mapBelsadexGeoreference = belsadexGeoreference;

            cameraTransform = gameObject.transform;
            cameraTransform.parent = belsadexGeoreference.transform;

            var mapCamera = gameObject.AddComponent<Camera>();
            mapCamera.depth = -1;
            // Clearing only depth keeps the colour already drawn by lower-depth cameras, so the
            // map is layered over that image instead of replacing it.
            mapCamera.clearFlags = CameraClearFlags.Depth;
            mapCamera.nearClipPlane = cameraNearClipPlane;
            mapCamera.farClipPlane = cameraFarClipPlane;

            BelsadexCameraManager mapCameraManager = mapBelsadexGeoreference.gameObject.AddComponent<BelsadexCameraManager>();
            // Belsadex tiles are loaded for this camera only, not for the main camera.
            mapCameraManager.useMainCamera = false;
            mapCameraManager.additionalCameras.Add(mapCamera);

            cameraGlobeAnchor = gameObject.AddComponent<BelsadexGlobeAnchor>();
            gameObject.AddComponent<BelsadexOriginShift>();
        }

        public void SetRoutePoints(List<Vector3> routePointsInUnitySpace, IReadOnlyList<RouteGeometryPointData> routeGeometry)
        {
            this.routePointsInUnitySpace = routePointsInUnitySpace;
            this.routeGeometry = routeGeometry;
        }

        public void SetCameraPosition(double longitude, double latitude, double altitude)
        {
            // Raises the camera above the given point: ground altitude 120 with elevation 250 puts
            // it at height 370.
            cameraGlobeAnchor.longitudeLatitudeHeight = new double3(longitude, latitude, altitude + cameraElevation);
        }

        public void SetCameraRotation(Vector3 point0, Vector3 point1, bool keepCameraNorthUp)
        {
            Vector3 cameraPosition = cameraTransform.position;
            Quaternion cameraDirection = Quaternion.identity;

            if (!keepCameraNorthUp)
            {
                cameraDirection = Quaternion.LookRotation((point1 - point0).normalized, Vector3.up);
            }

            // Writes the transform's current position back through the anchor as longitude,
            // latitude and height, so the anchor matches the transform before the rotation is set.
            cameraGlobeAnchor.longitudeLatitudeHeight = BelsadexMapUtils.TransformUnityPositionToLonLatHeight(
                mapBelsadexGeoreference, cameraPosition);

            // Heading is applied first and the fixed tilt second, so the tilt is taken about the
            // already turned axes.
            cameraDirection *= Quaternion.Euler(cameraRotation.x, cameraRotation.y, cameraRotation.z);
            cameraGlobeAnchor.rotationEastUpNorth = cameraDirection;
        }

        public void UpdateCameraPosition(Vector3 currentRiderPosition, double currentRiderDistance,
            double playerHeightOffset, bool keepCameraNorthUp)
        {
            Vector3 directionVector = Vector3.zero;
            Quaternion cameraDirection = Quaternion.identity;

            if (!keepCameraNorthUp)
            {
                // A unit horizontal vector along the route at the rider's distance; it stays zero
                // in north-up mode.
                directionVector = GetRouteDirectionAt(currentRiderDistance);
                cameraDirection = Quaternion.LookRotation(directionVector, Vector3.up);
            }

            // Target is cameraElevation minus the height offset above the rider, and one unit back
            // against the direction of travel. With elevation 250 and offset 5, it sits 245 above
            // the rider, which is 250 above a rider lifted by that same offset.
            Vector3 cameraTargetPosition = currentRiderPosition + Vector3.up * (float) (
                cameraElevation - playerHeightOffset) - directionVector;

            cameraTransform.position = Vector3.SmoothDamp(cameraTransform.position, cameraTargetPosition, 
                ref currentCameraVelocity, cameraMoveSmoothTime);

            cameraDirection *= Quaternion.Euler(cameraRotation);
            cameraTransform.rotation = Quaternion.Slerp(cameraTransform.rotation, cameraDirection, 
                Time.deltaTime * cameraRotationSmoothSpeed);
        }

        public void ZoomCamera(bool zoomIn)
        {
            cameraElevation = Mathf.Clamp(cameraElevation + (zoomIn ? -cameraZoomStep : cameraZoomStep),
                minCameraElevation, maxCameraElevation);
            
            // Restarting the wait on every zoom means several quick zooms end in a single save,
            // two seconds after the last one.
            if (waitSecondsToSaveCoroutine != null)
            {
                StopCoroutine(waitSecondsToSaveCoroutine);
            }

            waitSecondsToSaveCoroutine = StartCoroutine(WaitSecondsToSave());
        }

        private Vector3 GetRouteDirectionAt(double currentDistance)
        {
            if (routePointsInUnitySpace == null || routePointsInUnitySpace.Count < 2)
            {
                return Vector3.forward;
            }

            // The index found in the route geometry is used directly on routePointsInUnitySpace,
            // so both lists must hold the same points in the same order.
            int currentPointIndex = RouteUtils.IndexOfPointForDistance(routeGeometry, currentDistance);

            Vector3 point0, point1;

            // Index 0 or below uses the first segment, and an index past the end uses the last
            // one. Otherwise it uses the segment ending at the index, so index 3 yields the
            // direction from point 2 to point 3.
            if (currentPointIndex <= 0)
            {
                point0 = routePointsInUnitySpace[0];
                point1 = routePointsInUnitySpace[1];
            }
            else if (currentPointIndex >= routePointsInUnitySpace.Count)
            {
                point0 = routePointsInUnitySpace[^2];
                point1 = routePointsInUnitySpace[^1];
            }
            else
            {
                point0 = routePointsInUnitySpace[currentPointIndex - 1];
                point1 = routePointsInUnitySpace[currentPointIndex];
            }

            // Dropping height keeps the heading horizontal, so climbs do not tilt the camera; if
            // both points share X and Z, normalized returns a zero vector.
            point0.y = point1.y = 0;
            Vector3 direction = (point1 - point0).normalized;
            return direction;
        }

        private IEnumerator WaitSecondsToSave()
        {
            yield return saveElevationWait;

            // The callback returns false when the stored elevation already matches; otherwise it
            // writes the new value and returns true.
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if (Mathf.Approximately((float)s.MapCameraElevation, cameraElevation))
                {
                    return false;
                }

                s.MapCameraElevation = cameraElevation;
                return true;
            });

            waitSecondsToSaveCoroutine = null;
        }
    }
}
