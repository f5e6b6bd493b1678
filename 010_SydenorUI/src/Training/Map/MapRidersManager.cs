/*
 * Places and updates markers on the terrain map for the main rider and for the other riders of a
 * route training. Callers set things up in order: Init supplies the terrain and camera transforms,
 * Configure supplies the screen variant and the terrain-snapped route, InitTraining hooks the
 * training's rider events and reads the label settings, and CreateMainRider builds the main
 * marker. Other riders' markers are created and destroyed as the training reports them. Per-frame
 * calls to UpdateMainRiderPosition and UpdateRiders then move the markers and refresh them. Label
 * flags are cached in fields and pushed to every controller whenever remote user settings change.
 */
using Caliburn.Micro;
using BelsadexForUnity;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User.Settings;
using PeldaRia.AR;
using PeldaRia.Assetbundles;
using PeldaRia.GeoMaths;
using PeldaRia.UI.Controller;
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Training.Map
{
 /// <summary>
 /// Manages the riders shown on the terrain map.
 /// </summary>
 public class MapRidersManager : ViewController,
     IHandle<UserSettingsRemoteChangedMessage>
 {
     /// <summary>
     /// Null until CreateMainRider runs, so each method that uses it checks for null first.
     /// </summary>
     private MapRiderController mainRiderController;

     /// <summary>
     /// Markers for riders other than the main one, keyed by rider Id; entries are added by
     /// RiderAdded and removed by RiderRemoved.
     /// </summary>
     private readonly Dictionary<int, MapRiderController> otherRidersControllers = new();

     /// <summary>
     /// Cached label flags; Handle compares fresh settings against these to decide whether
     /// controllers need updating.
     /// </summary>
     private bool riderLabelsEnabled;
     private bool riderLabelsPowerValueEnabled;
     private bool riderLabelsPowerBarEnabled;

     private readonly bool otherRidersLabelsEnabled;

     // Used to preserve the state across triggered remote user settings even when the setting is not in the customization.
     private bool? forceRiderLabelsVisibility;

     /// <summary>
     /// Resolved in Awake; rideScreenVariant selects which customization it returns.
     /// </summary>
     private IRideScreenCustomizationManager rideScreenCustomizationManager;
     private RideScreenVariant rideScreenVariant;

     /// <summary>
     /// Falls back to the enum default when there is no manager or no nearby-riders widget. It is
     /// re-read on every UpdateRiders call, so a changed unit shows on the next update.
     /// </summary>
     private OtherRidersPowerUnit OtherRidersPowerUnit => rideScreenCustomizationManager
         ?.GetNearbyRidersWidget(rideScreenVariant)?.IndicatorUnit ?? default;

     public MapRiderController MainRiderController => mainRiderController;

     private Transform mapTerrainTransform;
     private Transform mapCameraTransform;
     private float defaultMapCameraElevation;
     private IReadOnlyList<RouteGeometryPointData> snappedToTerrainRouteGeometry;
     private RouteTraining routeTraining;
     private HashSet<string> currentUserFriendIds;
     /// <summary>
     /// Compared with each new rider's FirebaseUid in CreateRiderController to flag the leader.
     /// </summary>
     private string leaderFirebaseUid;

     protected override void Awake()
     {
         base.Awake();

         rideScreenCustomizationManager = IoC.Get<IRideScreenCustomizationManager>(null);
     }

     protected override void OnDestroy()
     {
         // Unhooks the handlers so the training no longer calls into this component after it is
         // destroyed.
         if (routeTraining is not null)
         {
             routeTraining.RiderAdded -= RiderAdded;
             routeTraining.RiderRemoved -= RiderRemoved;
         }

         base.OnDestroy();
     }

     void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
     {
         // on preferences change mean we should recheck our customization to update visuals of our rider
         var riderLabelsCustomization = rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant);

         // A forced value set through ForceUpdateRiderTitles wins over the customization. For
         // example, with a forced false, turning labels on remotely leaves riderLabelsEnabled
         // false.
         var currentRiderLabelsEnabled = forceRiderLabelsVisibility ?? riderLabelsCustomization.Visibility;
         var currentRiderLabelsPowerValueEnabled = false;
         var currentRiderLabelsPowerBarEnabled = false;

         var hasChanged = false;
         if (riderLabelsEnabled != currentRiderLabelsEnabled)
         {
             riderLabelsEnabled = currentRiderLabelsEnabled;
             hasChanged = true;
         }

         currentRiderLabelsPowerValueEnabled = riderLabelsCustomization.PowerValueVisibility;
         if (riderLabelsPowerValueEnabled != currentRiderLabelsPowerValueEnabled)
         {
             riderLabelsPowerValueEnabled = currentRiderLabelsPowerValueEnabled;
             hasChanged = true;
         }

         currentRiderLabelsPowerBarEnabled = riderLabelsCustomization.PowerBarVisibility;
         if (riderLabelsPowerBarEnabled != currentRiderLabelsPowerBarEnabled)
         {
             riderLabelsPowerBarEnabled = currentRiderLabelsPowerBarEnabled;
             hasChanged = true;
         }

         // Visibility is pushed only when at least one of the three flags actually changed.
         if (hasChanged)
         {
             UpdateRidersLabelVisibility();
         }

         // Scale of rider labels may have changed (e.g., symbols toggled)
         UpdateRidersLabelScale();
     }

     /// <summary>
     /// Must run before any rider is created, because CreateRiderController reads
     /// mapCameraTransform.position without a null check.
     /// </summary>
     public void Init(Transform mapTransform, Transform cameraTransform, float cameraElevation)
     {
         mapTerrainTransform = mapTransform;
         mapCameraTransform = cameraTransform;
         defaultMapCameraElevation = cameraElevation;
     }

     /// <summary>
     /// Should run before InitTraining and rider creation, which read rideScreenVariant and the
     /// snapped route.
     /// </summary>
     public void Configure(RideScreenVariant screenVariant, IReadOnlyList<RouteGeometryPointData> terrainRouteGeometry)
     {
         snappedToTerrainRouteGeometry = terrainRouteGeometry;
         rideScreenVariant = screenVariant;
     }

     public void InitTraining(RouteTraining training, IReadOnlyList<FriendData> friends, string leaderFirebaseUidToSet = null)
     {
         // With a null friend list the previous set is kept, or stays null, so IsFriend returns
         // false.
         if (friends is not null)
         {
             currentUserFriendIds = new HashSet<string>(friends.Select(x => x.FirebaseUid));
         }

         leaderFirebaseUid = leaderFirebaseUidToSet;

         routeTraining = training;
         if (training is not null)
         {
            // Rider events only fire after this point; riders already in the training are not
            // replayed here.
            routeTraining.RiderAdded += RiderAdded;
            routeTraining.RiderRemoved += RiderRemoved;
         }

         // The flags are set directly instead of being compared, then pushed to any existing
         // controllers.
         var riderLabelsCustomization = rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant);
         riderLabelsEnabled = forceRiderLabelsVisibility ?? riderLabelsCustomization.Visibility;
         riderLabelsPowerValueEnabled = riderLabelsCustomization.PowerValueVisibility;
         riderLabelsPowerBarEnabled = riderLabelsCustomization.PowerBarVisibility;

         UpdateRidersLabelVisibility();
     }

     /// <summary>
     /// Needs Init and InitTraining first, because rider creation reads the camera transform and
     /// routeTraining.TrainingType.
     /// </summary>
     public void CreateMainRider(IRouteRider theRider)
     {
         mainRiderController = CreateRiderController(theRider, MapRiderType.MainRider);
     }

     public void SetMainRiderPosition(double longitude, double latitude, double altitude)
     {
         // Positions that arrive before the main rider exists are dropped.
         if (mainRiderController == null)
         {
             return;
         }

         mainRiderController.SetRiderPosition(longitude, latitude, altitude);
     }

     /// <summary>
     /// Passing null clears the override and returns to the customized visibility. Only the
     /// visibility flag is refreshed; the power flags keep their cached values.
     /// </summary>
     public void ForceUpdateRiderTitles(bool? forceRiderLabelsEnabledValue = null)
     {
         forceRiderLabelsVisibility = forceRiderLabelsEnabledValue;
         riderLabelsEnabled = forceRiderLabelsVisibility ?? rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant).Visibility;
         UpdateRidersLabelVisibility();
     }

     /// <summary>
     /// Handles adding a new rider to our training.
     /// Called when our Training adds a new rider.
     /// </summary>
     private void RiderAdded(IRouteRider rider)
     {
         // A repeated Id is ignored, so a second add neither creates a duplicate game object nor
         // reaches Dictionary.Add, which would throw.
         if (otherRidersControllers.ContainsKey(rider.Id))
             return;

         // Friend status is decided once, when the marker is created.
         var isFriend = IsFriend(rider);
         var riderType = isFriend ? MapRiderType.FriendRider : MapRiderType.OtherRider;

         var riderController = CreateRiderController(rider, riderType);
         otherRidersControllers.Add(rider.Id, riderController);
     }

     /// <summary>
     /// Handles removing a rider from our training.
     /// Called when our Training removes a rider.
     /// </summary>
     private void RiderRemoved(int riderId)
     {
         // Unknown Ids are ignored.
         if (!otherRidersControllers.TryGetValue(riderId, out var controller)) return;

         // The game object is destroyed and the entry is removed at once, so later updates no
         // longer iterate this controller.
         Destroy(controller.gameObject);
         otherRidersControllers.Remove(riderId);
     }

     /// <summary>
     /// Only this method snaps the main rider to the route; UpdateRiders repositions other riders
     /// but not the main one.
     /// </summary>
     public void UpdateMainRiderPosition()
     {
         if (mainRiderController != null)
         {
             // Using route snapping to terrain for the main rider -- it makes the map more readable
             // and also the position should be eventually available right there anyway (when terrain elevation API is available)
             mainRiderController.UpdateRiderPosition(snappedToTerrainRouteGeometry);
         }
     }

     /// <summary>
     /// Updates visual state of all map riders (solves visibility, power display, position, map heading etc.)
     /// </summary>
     /// <param name="smoothing">Flag if the rider position should be smoothed. If false, rider positions are hard set to the new ones</param>
     public void UpdateRiders(bool smoothing = true)
     {
         if (mainRiderController != null)
         {
             mainRiderController.UpdateRiderElements(
                 OtherRidersPowerUnit,
                 mapCameraTransform,
                 riderLabelsEnabled,
                 smoothing
                 );
         }

         // Each other rider is snapped to the route before its labels and heading are refreshed,
         // so elements use the new position.
         foreach (var (_, controller) in otherRidersControllers)
         {
             controller.UpdateRiderPosition(snappedToTerrainRouteGeometry);
             controller.UpdateRiderElements(
                 OtherRidersPowerUnit,
                 mapCameraTransform,
                 riderLabelsEnabled,
                 smoothing
             );
         }
     }

     private MapRiderController CreateRiderController(
         IRouteRider theRider,
         MapRiderType riderType)
     {
         // The main rider is named "MainRider"; another rider with Id 42 is named "MapRider_42".
         var riderGameObject = new GameObject((riderType == MapRiderType.MainRider)
             ? "MainRider"
             : $"MapRider_{theRider.Id}");
         var riderController = riderGameObject.AddComponent<MapRiderController>();

         // This local shadows the field and uses the customization's Visibility, ignoring any
         // forced value. It stays false when no customization manager exists. Non-main riders also
         // need otherRidersLabelsEnabled.
         var riderLabelsEnabled = false;
         if (rideScreenCustomizationManager != null)
         {
             riderLabelsEnabled = (riderType == MapRiderType.MainRider)
                 ? rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant).Visibility
                 : otherRidersLabelsEnabled && rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant)
                     .Visibility;
         }

         // A rider counts as leader only when both uids are non-null and equal, so a null leader
         // uid marks nobody.
         var isLeader = leaderFirebaseUid is not null && theRider.FirebaseUid is not null && leaderFirebaseUid == theRider.FirebaseUid;

         riderController.Init(
             mapTerrainTransform,
             theRider,
             riderLabelsEnabled,
             riderType,
             isLeader, 
             mapCameraTransform.position,
             defaultMapCameraElevation,
             routeTraining.TrainingType);

         return riderController;
     }

     /// <summary>
     /// Other riders show labels only when otherRidersLabelsEnabled and riderLabelsEnabled are both
     /// true; the power flags pass through unchanged.
     /// </summary>
     private void UpdateRidersLabelVisibility()
     {
         if (mainRiderController != null)
         {
             mainRiderController.SetRiderLabelVisibility(riderLabelsEnabled, riderLabelsPowerValueEnabled,
                 riderLabelsPowerBarEnabled);
         }

         foreach (var (_, controller) in otherRidersControllers)
         {
             controller.SetRiderLabelVisibility(otherRidersLabelsEnabled && riderLabelsEnabled,
                 riderLabelsPowerValueEnabled, riderLabelsPowerBarEnabled);
         }
     }

     /// <summary>
     /// The label scale is derived from the current camera position and applied to every marker.
     /// </summary>
     private void UpdateRidersLabelScale()
     {
         if (mainRiderController != null)
         {
             mainRiderController.SetRiderLabelScale(mapCameraTransform.position);
         }

         foreach (var (_, controller) in otherRidersControllers)
         {
             controller.SetRiderLabelScale(mapCameraTransform.position);
         }
     }

     private bool IsFriend(IRider rider)
     {
         // Returns false when no friend list was supplied.
         return currentUserFriendIds != null && currentUserFriendIds.Contains(rider.FirebaseUid);
     }
 }
}
