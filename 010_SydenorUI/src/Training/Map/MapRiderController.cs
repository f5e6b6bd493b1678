/*
 * Places one rider on the globe-based map and keeps its icon and floating label sized for the map
 * camera. Init must run first: it anchors the object to the globe, adds a MapRider icon, records
 * the camera elevation used as the distance reference and builds the label. UpdateRiderPosition
 * moves the anchor to the rider's latitude and longitude at the route altitude for its distance.
 * UpdateRiderElements turns the label to face the camera and rescales label and icon, either at
 * once or through restartable smoothing coroutines.
 */
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.Backend.Activity.Model;
using Sydenor.UI.Training.AR.RiderTitle;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using BelsadexForUnity;
using PeldaRia.UI;
using PeldaRia.UI.Controller;
using Unity.Mathematics;
using UnityEngine;
using Sydenor.Backend;
using Sydenor.Backend.Route;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.ScreenSystem.Scaler;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sydenor.UI.Training.Map
{
    public class MapRiderController : MonoBehaviourWithLog
    {
        /// <summary>
        /// Lift added on top of the route altitude in UpdateRiderPosition.
        /// </summary>
        [SerializeField]
        private double playerHeightOffset = 5.0;
        [SerializeField]
        private Vector3 riderLabelOffsetPosition = new Vector3(0.0f, 5.0f, -35.0f);
        /// <summary>
        /// Init replaces this with 1080 divided by the reference height at that time, so later
        /// label scaling only reacts to changes from that value.
        /// </summary>
        private float riderLabelScreenScale = 0.75f;

        public Vector3 RiderPosition => riderTransform.position;
        public double RiderDistance => routeRider?.RouteDistance ?? 0;
        public double RiderAltitudeOffset => playerHeightOffset;

        private static readonly WaitForEndOfFrame WaitFrame = new WaitForEndOfFrame();

        private Transform riderTransform;
        private BelsadexGlobeAnchor riderGlobeAnchor;
        private RiderLabelView riderLabelView;
        private Transform riderLabelTransform;
        private const float RiderLabelScale = 0.25f;
        private const float RiderLabelMinScale = 0.15f;
        private const float RiderLabelMaxScale = 0.5f;
        private const float ReferenceScreenHeight = 1080f;
        private IRouteRider routeRider;
        private MapRider mapRider;
        /// <summary>
        /// Distance that counts as ratio 1 when sizing label and icon. It stays 0 until Init, and
        /// while it is 0 the ratio is fixed at 1.
        /// </summary>
        private float defaultMapCameraElevation;

        private Coroutine scaleLabelCoroutine;
        /// <summary>
        /// Last target a label tween was started for, so an unchanged target does not restart the
        /// tween each frame.
        /// </summary>
        private Vector3 currentLabelTargetScale;

        private Coroutine scaleIconCoroutine;
        private Vector3 currentIconTargetScale;

        public void Init(Transform parentTransform, IRouteRider rider, bool showLabel, MapRiderType type, bool isLeader,
            Vector3 cameraPosition, double cameraElevation, ActivityTrainingType activityTrainingType)
        {
            routeRider = rider;
            riderTransform = gameObject.transform;
            riderTransform.parent = parentTransform;

            riderGlobeAnchor = gameObject.AddComponent<BelsadexGlobeAnchor>();

            mapRider = gameObject.AddComponent<MapRider>();
            // If this object is active, MapRider's Awake runs during AddComponent, so its material
            // exists before the type sets its colour.
            mapRider.SetRiderType(type);

            var trainingScaling = Scaler.GetTrainingScaling(RideScreenCustomization.DefaultRideScreenScalingMultiplier());
            int screenHeight = trainingScaling.ReferenceResolution.y;
            riderLabelScreenScale = ReferenceScreenHeight / screenHeight;

            // Must be set before CreateRiderLabel, which already sizes the label by distance
            // ratio.
            defaultMapCameraElevation = (float) cameraElevation;
            
            CreateRiderLabel(showLabel, type, isLeader, cameraPosition, activityTrainingType);
        }

        private void OnDisable()
        {
            // Handles are cleared so later updates start fresh coroutines instead of stopping
            // stale ones.
            if (scaleLabelCoroutine != null)
            {
                StopCoroutine(scaleLabelCoroutine);
                scaleLabelCoroutine = null;
            }

            if (scaleIconCoroutine != null)
            {
                StopCoroutine(scaleIconCoroutine);
                scaleIconCoroutine = null;
            }
        }

        public void SetRiderPosition(double longitude, double latitude, double altitude)
        {
            riderGlobeAnchor.longitudeLatitudeHeight = new double3(longitude, latitude, altitude);
        }

        public void UpdateRiderElements(OtherRidersPowerUnit indicatorUnit, Transform cameraTransform, 
            bool labelVisible, bool smoothing)
        {
            // Label position and values are only updated while the label is visible, but the icon
            // is rescaled either way.
            if (labelVisible)
            {
                UpdateRiderLabelPosition(cameraTransform, smoothing);
                UpdateRiderLabelValues(indicatorUnit);
            }

            UpdateRiderIcon(cameraTransform, smoothing);
        }

        public void UpdateRiderPosition(IReadOnlyList<RouteGeometryPointData> geometry)
        {
            if (routeRider == null)
            {
                return;
            }

            if (geometry == null || geometry.Count < 1)
            {
                return;
            }
            
            double lat = routeRider.GetCurrentValue(SydenorAttribute.Latitude);
            double lon = routeRider.GetCurrentValue(SydenorAttribute.Longitude);
            
            // Height comes from the route profile at the rider's distance, so the icon follows the
            // route line.
            double riderAlt = RouteUtils.GetAltitude(geometry, RiderDistance);

            riderGlobeAnchor.longitudeLatitudeHeight = new double3(lon, lat, riderAlt + playerHeightOffset);
        }

        private void UpdateRiderLabelPosition(Transform cameraTransform, bool smoothing = true)
        {
            // Copying the camera rotation keeps the label parallel to the screen.
            riderLabelTransform.rotation = cameraTransform.rotation;
            riderLabelTransform.position = riderTransform.position + cameraTransform.rotation * riderLabelOffsetPosition;
            Vector3 targetScale = GetRiderLabelScale(cameraTransform.position);
            if (smoothing)
            {
                // Only a change above 0.01 restarts the tween. Restarting every frame would reset
                // SmoothDamp's velocity, and the scale would barely move.
                if (Vector3.Distance(targetScale, currentLabelTargetScale) > 0.01f)
                {
                    currentLabelTargetScale = targetScale;
                    if (scaleLabelCoroutine != null)
                    {
                        StopCoroutine(scaleLabelCoroutine);
                    }
                    scaleLabelCoroutine = StartCoroutine(SmoothScaleTransform(riderLabelTransform, targetScale));
                }
                return;
            }
                
            riderLabelTransform.localScale = targetScale;
        }

        private void UpdateRiderIcon(Transform cameraTransform, bool smoothing = true)
        {
            // Icon size follows the distance from the camera to the sphere: 500 away with
            // reference 250 gives ratio 2 and a scale of 20.
            float distanceRatio = GetDistanceRatioToCamera(cameraTransform.position, mapRider.SphereTransform.position);
            Vector3 targetScale = mapRider.GetRiderIconScale(distanceRatio);
            if (smoothing)
            {
                if (Vector3.Distance(targetScale, currentIconTargetScale) > 0.01f)
                {
                    currentIconTargetScale = targetScale;
                    if (scaleIconCoroutine != null)
                    {
                        StopCoroutine(scaleIconCoroutine);
                    }
                    scaleIconCoroutine = StartCoroutine(SmoothScaleTransform(mapRider.SphereTransform, targetScale));
                }
                return;
            }
                                    
            mapRider.SphereTransform.localScale = targetScale;
        }

        private void UpdateRiderLabelValues(OtherRidersPowerUnit indicatorUnit)
        {
            if (riderLabelView == null)
            {
                return;
            }

            if (routeRider == null)
            {
                return;
            }
            
            RiderLabelUtils.UpdateLabelForRider(riderLabelView, routeRider, indicatorUnit);
        }

        public void SetRiderLabelVisibility(bool visible, bool powerValueEnabled, bool powerBarEnabled)
        {
            if (riderLabelView == null)
            {
                return;
            }

            riderLabelView.gameObject.SetActive(visible);
            riderLabelView.EnablePowerBar = powerBarEnabled;
            riderLabelView.EnablePowerText = powerValueEnabled;
        }

        public void SetRiderLabelScale(Vector3 cameraPosition)
        {
            if (riderLabelTransform == null)
            {
                return;
            }

            Vector3 labelScale = GetRiderLabelScale(cameraPosition);
            riderLabelTransform.localScale = labelScale;
        }

        private void CreateRiderLabel(bool visible, MapRiderType type, bool isLeader, Vector3 cameraPosition, ActivityTrainingType activityTrainingType)
        {
            // Named after the rider's Id, so routeRider must be set, as Init does before this
            // call.
            riderLabelView = UIRect.Create<RiderLabelView>(riderTransform, $"RiderLabel {routeRider.Id}");
            riderLabelTransform = riderLabelView.transform;

            riderLabelView.RectTransform.pivot = new Vector2(0f, 0f);
            // riderLabelTransform must already be assigned, because the scale is measured from the
            // label's own position.
            riderLabelTransform.localScale = GetRiderLabelScale(cameraPosition);

            riderLabelView.Init(routeRider, GetRiderTitleBackgroundColor(type), 
                type == MapRiderType.FriendRider, isLeader, activityTrainingType);

            riderLabelView.gameObject.SetActive(visible);
        }
        
        private Color GetRiderTitleBackgroundColor(MapRiderType type)
        {
            // Main and friend labels get 0.72 opacity; all other riders get a fainter 0.4 canvas
            // background.
            return type switch
            {
                MapRiderType.MainRider => Colors.WithAlpha(Colors.Design3.Background.Inset, 0.72f),
                MapRiderType.FriendRider => Colors.WithAlpha(Colors.Design3.NonContextual.JonquilYellow.Surface, 0.72f),
                _ => Colors.WithAlpha(Colors.Design3.Background.Canvas, 0.4f)
            };
        }

        private Vector3 GetRiderLabelScale(Vector3 cameraPosition)
        {
            var trainingScaling = Scaler.TrainingScaling;
            int screenHeight = trainingScaling.ReferenceResolution.y;
            // Zero while the reference height equals the one recorded in Init. Going from 1080 to
            // 1440 gives 0.75 - 1.0 = -0.25, and 0.25 - 0.25 = 0 is then raised to the 0.15
            // minimum.
            float screenScaleRatio = ReferenceScreenHeight / screenHeight - riderLabelScreenScale;
                
            float minMaxClampedLabelScale = Mathf.Clamp(RiderLabelScale + screenScaleRatio, RiderLabelMinScale, RiderLabelMaxScale);
            float distanceRatio = GetDistanceRatioToCamera(cameraPosition, riderLabelTransform.position);
            // The clamped base is then scaled by distance: 0.25 at ratio 2 gives a uniform 0.5.
            return minMaxClampedLabelScale * distanceRatio * Vector3.one;
        }

        public float GetDistanceRatioToCamera(Vector3 cameraPosition, Vector3 targetPosition)
        {
            // Guards the division below; the reference is 0 before Init or when a zero elevation
            // was passed in.
            if (Mathf.Approximately(defaultMapCameraElevation, 0))
            {
                return 1;
            }

            return Vector3.Distance(cameraPosition, targetPosition) / defaultMapCameraElevation;
        }

        private IEnumerator SmoothScaleTransform(Transform targetTransform, Vector3 targetScale)
        {
            // Guard against unnecessary tweening
            if (targetTransform.localScale == targetScale)
            {
                yield break;
            }
            // Velocity is local to each run, so a restarted tween starts from rest.
            var velocity = Vector3.zero;
            while (Vector3.Distance(targetTransform.localScale, targetScale) > 0.001f)
            {
                // Smooth time reuses RiderLabelMinScale, 0.15. The loop yields once per frame at
                // end of frame until the scale is within 0.001 of the target, then snaps to it.
                targetTransform.localScale = Vector3.SmoothDamp(targetTransform.localScale, targetScale, ref velocity,
                    smoothTime: RiderLabelMinScale, maxSpeed: Mathf.Infinity, deltaTime: Time.deltaTime);
                yield return WaitFrame;
            }
            targetTransform.localScale = targetScale;
        }
    }
}
