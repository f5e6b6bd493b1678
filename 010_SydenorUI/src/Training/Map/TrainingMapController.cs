/*
 * Builds and runs the map view of a route training. Awake creates the scene parts in order: a
 * georeference with a terrain tileset and raster overlay, a map camera, a route line renderer
 * inside a sub-scene, and a riders manager. Initialize stores the route and starts ConfigureMap
 * without awaiting it. ConfigureMap anchors the georeference, camera and sub-scene at the first
 * route point, waits until the tileset is fully loaded, converts the route to Unity positions,
 * then places the riders. Update does nothing until that finishes. After that it follows the main
 * rider with the camera, refreshes the proximity line every two seconds, and adjusts line
 * thickness. Settings messages change the north-up flag, and low-memory warnings switch the
 * terrain to a lower configuration.
 */
using BelsadexForUnity;
using NLog;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Customization;
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.UI.Controller;
using UnityEngine;
using Caliburn.Micro;


namespace Sydenor.UI.Training.Map
{
    public class TrainingMapController : ViewController,
        IHandle<UserSettingsRemoteChangedMessage>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        [SerializeField]
        private double routeHeightOffset = 1;

        [SerializeField]
        private int belsadexIonAssetID = 3830182;

        /// <summary>
        /// Starts true, is replaced in Awake from remote settings, and stays true when no settings
        /// manager is available.
        /// </summary>
        private bool keepCameraNorthUp = true;
        /// <summary>
        /// Set only at the end of SetRoutePoints; until then Update returns at once.
        /// </summary>
        public bool IsPrepared { get; private set; }

        private IReadOnlyList<RouteGeometryPointData> originalRouteGeometry;
        /// <summary>
        /// A copy of the route whose altitudes are reset to zero before conversion; the original
        /// list stays untouched and is still passed to the line renderer.
        /// </summary>
        private IReadOnlyList<RouteGeometryPointData> snappedToTerrainRouteGeometry;
        private List<Vector3> routePointsInUnitySpace;

        private BelsadexSubScene routeRendererSubScene;
        private RouteTrainingLineRenderer routeLineRenderer;
        private BelsadexGeoreference belsadexGeoreference;
        private Belsadex3DTileset tileset;
        private BelsadexIonRasterOverlay rasterOverlay;
        private MapCameraController mapCameraController;
        /// <summary>
        /// Accumulates frame time so the proximity line is rebuilt every
        /// ProximityLineUpdateInterval seconds rather than every frame.
        /// </summary>
        private float proximityLineUpdateTimer = 0;
        private const float ProximityLineUpdateInterval = 2f;

        private MapRidersManager ridersManager;

        private Action onMapLoadFailure;

        protected override void Awake()
        {
            base.Awake();

            InitMapComponents();
            var userSettingsManager = IoC.Get<IUserSettingsManager>();
            keepCameraNorthUp = userSettingsManager?.GetRemoteSettings().MapViewKeepNorthUp ?? true;
            // Paired with the unsubscription in OnDestroy.
            LowMemoryWarning.lowMemory += OnLowMemoryWarning;
        }

        public void Initialize(IReadOnlyList<RouteGeometryPointData> routeGeometry, Action onMapLoadFailure, RideScreenVariant rideScreenVariant)
        {
            originalRouteGeometry = routeGeometry;
            this.onMapLoadFailure = onMapLoadFailure;
            // Copying keeps the altitude reset in SetRoutePoints from changing the caller's
            // geometry.
            snappedToTerrainRouteGeometry = BelsadexMapUtils.CopyGeometry(routeGeometry);

            // The task is discarded, so callers return before the map is ready and must check
            // IsPrepared.
            _ = ConfigureMap(rideScreenVariant);
        }

        public void InitTraining(RouteTraining training, IReadOnlyList<FriendData> friends, string leaderFirebaseUidToSet = null)
        {
            // Returns quietly if the riders manager does not exist yet.
            if (ridersManager == null)
            {
                return;
            }

            ridersManager.InitTraining(training, friends, leaderFirebaseUidToSet);
            ridersManager.CreateMainRider(training.MainRider);
        }

        public void ForceUpdateRiderTitles(bool? forceRiderLabelsEnabledValue = null)
        {
            if(ridersManager == null)
            {
                return;
            }

            ridersManager.ForceUpdateRiderTitles(forceRiderLabelsEnabledValue);
        }

        public void ZoomMap(bool zoomIn)
        {
            mapCameraController.ZoomCamera(zoomIn);
        }

        /// <summary>
        /// A null message or null data is ignored; otherwise the camera follows the new north-up
        /// preference from the next Update on.
        /// </summary>
        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            var data = message?.Data;
            if (data == null)
            {
                return;
            }

            keepCameraNorthUp = data.MapViewKeepNorthUp;
        }

        /// <summary>
        /// Order matters: the camera and the route renderer attach to the georeference, and the
        /// riders manager needs the camera's transform and default elevation.
        /// </summary>
        private void InitMapComponents()
        {
            InitBelsadexTerrain();
            InitMapCamera();
            InitRouteRenderer();
            InitRidersManager();
        }

        private void InitBelsadexTerrain()
        {
            belsadexGeoreference = gameObject.AddComponent<BelsadexGeoreference>();

            var tileset3D = new GameObject("Belsadex Terrain");
            tileset3D.transform.parent = belsadexGeoreference.transform;

            tileset = tileset3D.AddComponent<Belsadex3DTileset>();
            tileset.createPhysicsMeshes = false;
            tileset.ionAssetID = 1L;
            tileset.tilesetSource = BelsadexDataSource.FromEllipsoid;

            rasterOverlay = tileset3D.AddComponent<BelsadexIonRasterOverlay>();
            rasterOverlay.ionAssetID = belsadexIonAssetID;

            var tileSetConfiguration = MapTileSetConfigurations.Default;
            // Android, iOS/tvOS and every other platform each get their own tileset and overlay
            // configuration; OnLowMemoryWarning may later override it.
            if (Platform.IsAndroid)
            {
                tileSetConfiguration = MapTileSetConfigurations.Android;
            }
            else if (Platform.IsIos || Platform.IsTvOs)
            {
                tileSetConfiguration = MapTileSetConfigurations.Medium;
            }

            MapTileSetConfigurations.ApplyConfigToTileSetAndOverlay(tileSetConfiguration, tileset, rasterOverlay);

            // The event is static, so it reports failures from any tileset and keeps this
            // controller referenced until OnDestroy unsubscribes.
            Belsadex3DTileset.OnBelsadex3DTilesetLoadFailure += HandleTilesetLoadFailure;

            var mapLight = Instantiate(Resources.Load<GameObject>("MapView/MapLight"), belsadexGeoreference.transform);

            DisableDefaultCreditSystem();
        }

        private void InitMapCamera()
        {
            var mapCamera = new GameObject("MapCamera");
            mapCameraController = mapCamera.AddComponent<MapCameraController>();
            mapCameraController.Init(belsadexGeoreference);
        }

        private void InitRouteRenderer()
        {
            var routeRendererSubSceneGameObject = new GameObject("LineRendererSubScene");
            routeRendererSubSceneGameObject.transform.parent = belsadexGeoreference.transform;
            // The line renderer sits under this sub-scene, whose origin is set to the route start
            // at the end of ConfigureMap.
            routeRendererSubScene = routeRendererSubSceneGameObject.AddComponent<BelsadexSubScene>();
            routeRendererSubScene.activationRadius = 100000;

            var routeLineRendererObj = new GameObject("LineRenderer");
            routeLineRendererObj.transform.parent = routeRendererSubSceneGameObject.transform;
            routeLineRenderer = routeLineRendererObj.AddComponent<RouteTrainingLineRenderer>();
        }

        private void InitRidersManager()
        {
            ridersManager = gameObject.AddComponent<MapRidersManager>();
            ridersManager.Init(belsadexGeoreference.transform, mapCameraController.CameraTransform, mapCameraController.DefaultCameraElevation);
        }

        private async Task ConfigureMap(RideScreenVariant rideScreenVariant)
        {
            // Requires at least two route points, since index 0 anchors the map and index 1 sets
            // the initial camera direction; with fewer, the task throws and the map never becomes
            // prepared.
            var startLatitude = snappedToTerrainRouteGeometry[0].Latitude;
            var startLongitude = snappedToTerrainRouteGeometry[0].Longitude;
            var startAltitude = snappedToTerrainRouteGeometry[0].Altitude;

            belsadexGeoreference.SetOriginLongitudeLatitudeHeight(startLongitude, startLatitude, startAltitude);

            mapCameraController.SetCameraPosition(startLongitude, startLatitude, startAltitude);

            // Camera route points, camera rotation and rider placement all need the converted
            // Unity positions, so they wait for this.
            await SetRoutePoints();

            mapCameraController.SetRoutePoints(routePointsInUnitySpace, snappedToTerrainRouteGeometry);

            mapCameraController.SetCameraRotation(routePointsInUnitySpace[0], routePointsInUnitySpace[1], keepCameraNorthUp);

            ridersManager.Configure(rideScreenVariant, snappedToTerrainRouteGeometry);
            ridersManager.SetMainRiderPosition(startLongitude, startLatitude, startAltitude);
            // Riders snap to their first positions without smoothing; Update later moves them with
            // smoothing.
            ridersManager.UpdateRiders(smoothing: false);

            // Set overall subscene
            routeRendererSubScene.SetOriginLongitudeLatitudeHeight(startLongitude, startLatitude, startAltitude);
        }

        private async Task SetRoutePoints()
        {
            // since the following code depends on tileset being fully loaded, we want to wait before we can continue :)
            while (tileset.ComputeLoadProgress() < 100.0f)
            {
                await Task.Yield();
            }

            // Altitudes are zeroed before conversion; routeHeightOffset then lifts the converted
            // points.
            BelsadexMapUtils.ResetAltitudeToZero(snappedToTerrainRouteGeometry);
            routePointsInUnitySpace = BelsadexMapUtils.ConvertRoutePointsToUnityPositions(snappedToTerrainRouteGeometry, belsadexGeoreference, routeHeightOffset);

            routeLineRenderer.UpdatePoints(originalRouteGeometry, routePointsInUnitySpace);

            IsPrepared = true;
        }

        private void Update()
        {
            if (!IsPrepared)
            {
                return;
            }

            if (ridersManager == null)
            {
                return;
            }

            ridersManager.UpdateMainRiderPosition();

            // The main rider may not exist yet; the camera and the line updates below all need its
            // position and distance.
            if (ridersManager.MainRiderController == null)
            {
                return;
            }

            mapCameraController.UpdateCameraPosition(ridersManager.MainRiderController.RiderPosition, ridersManager.MainRiderController.RiderDistance, ridersManager.MainRiderController.RiderAltitudeOffset, keepCameraNorthUp);

            proximityLineUpdateTimer += Time.deltaTime;
            // The timer is reset to zero rather than reduced, so time past the interval is
            // dropped; at 60 fps the line is rebuilt about every 120 frames.
            if (proximityLineUpdateTimer >= ProximityLineUpdateInterval)
            {
                proximityLineUpdateTimer = 0f;

                routeLineRenderer.UpdateProximityLine(ridersManager.MainRiderController.RiderDistance);
            }

            ridersManager.UpdateRiders(smoothing: true);

            // Line thickness scales with how far the camera is from the main rider, so the route
            // stays readable when zoomed in or out.
            var distanceRatio = ridersManager.MainRiderController.GetDistanceRatioToCamera(mapCameraController.CameraTransform.position, ridersManager.MainRiderController.RiderPosition);

            routeLineRenderer.UpdateLineThickness(distanceRatio);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removing the static and low-memory handlers and clearing the callback keeps a
            // destroyed controller from being called or kept alive.
            Belsadex3DTileset.OnBelsadex3DTilesetLoadFailure -= HandleTilesetLoadFailure;
            onMapLoadFailure = null;
            LowMemoryWarning.lowMemory -= OnLowMemoryWarning;
        }

        private void HandleTilesetLoadFailure(Belsadex3DTilesetLoadFailureDetails details)
        {
            // The failure details are ignored; the caller only learns that the map failed to load.
            onMapLoadFailure?.Invoke();
        }

        private void DisableDefaultCreditSystem()
        {
            var creditSystem = BelsadexCreditSystem.GetDefaultCreditSystem();
            if (creditSystem != null)
            {
                // Hides the default credit system's object when one exists.
                creditSystem.gameObject.SetActive(false);
            }
        }


        private void OnLowMemoryWarning()
        {
            // Guards against a warning arriving before the tileset and overlay exist; otherwise
            // both drop to the LowEnd configuration.
            if (tileset != null && rasterOverlay != null)
            {
                MapTileSetConfigurations.ApplyConfigToTileSetAndOverlay(MapTileSetConfigurations.LowEnd, this.tileset, this.rasterOverlay);
            }
        }
    }
}
