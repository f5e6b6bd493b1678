/*
 * Draws a route's elevation profile in a UI Toolkit element and keeps pins on it for the main
 * rider, other riders or clusters, the group-ride leader and climb ends. The constructor looks up
 * the template elements, builds a zero-size seek anchor and hooks up painting and teleport input.
 * Init then loads the route, samples the draw data, creates the climb pins, opens a preview video
 * and registers SparseUpdate every 250 ms. Each paint in DrawRouteProfile rebuilds
 * routeProfileMapper, which every pin and marker update needs; until the first paint those updates
 * are skipped. Teleport works by pointer drag, or by keyboard (submit, then left/right, then
 * submit), previewing the video frame at the seek distance before the teleport callback receives
 * that distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.Training.Extensions;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.Video;
using PeldaRia.Video.SXPlayer;
using UnityEngine;
using UnityEngine.UIElements;
using Math = System.Math;

namespace Sydenor.UI.UIToolkit.Training.Profile {
    /// <summary>
    /// Both message handlers do nothing but request a repaint of the graph; the unit-dependent
    /// labels pick up changes on the next SparseUpdate.
    /// </summary>
    public class RouteProfileWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableMock,
        IHandle<UserSettingsRemoteChangedMessage>, IHandle<UserBannedMessage> {
        /// <summary>
        /// USS class kept on the manipulator while a pointer drag or a keyboard seek is active.
        /// </summary>
        private const string RiderPinManipulatorActiveClassName = "manipulating";
        /// <summary>
        /// Shared period for SparseUpdate and the two scheduled seek-overlay refreshers.
        /// </summary>
        private const int UpdateIntervalMs = 250;
        /// <summary>
        /// Upper bound on the samples requested from PrepareRouteProfileSamples; the draw arrays
        /// and the mapper use drawData.Count, not this constant.
        /// </summary>
        private const int MaxRouteSamplePoints = 377;

        // Teleport-step applied per LEFT/RIGHT keyboard nav.
        // Set to 1% of the route.
        private const float NavigationTeleportDistance = 0.01f;

        // Seconds of navigation idle (LEFT/RIGHT) before the keyboard
        // seek mode exits and the seek overlay hides.
        private const float KeyboardSeekTimeoutSeconds = 8f;
        /// <summary>
        /// Used only as the bottom margin argument of GetRouteCanvasMapping.
        /// </summary>
        private const float BottomMargin = 48f;
        /// <summary>
        /// Insets the vertical range of the drawn line, and pins are raised by half of it so they
        /// sit on the line.
        /// </summary>
        private const float GraphLineThickness = 8f;

        /// <summary>
        /// Passed to the canvas mapping so that room is reserved for the segment line below the
        /// profile.
        /// </summary>
        private const float RouteSegmentLineThickness = 8f;
        /// <summary>
        /// The segment line is drawn GraphLineThickness + this below the main line, so 12 px lower.
        /// </summary>
        private const float RouteSegmentLineSpacing = 4f;

        /// <summary>
        /// Templates taken from placeholder children in the constructor; one clone is made per pin.
        /// </summary>
        private readonly VisualTreeAsset riderPinAsset;
        private readonly VisualTreeAsset clusterPinAsset;
        private readonly VisualTreeAsset climbPinAsset;

        private readonly VisualElement graph;
        private readonly VisualElement otherRiders;
        private readonly VisualElement routeClimbs;
        private readonly VisualElement leaderPin;
        /// <summary>
        /// The marker is moved to the rider's point; its tail is stretched from that point down to
        /// the bottom of the graph, and the manipulator inside the head receives drag and
        /// navigation input.
        /// </summary>
        private readonly VisualElement playerPositionMarker;
        private readonly VisualElement playerPositionHead;
        private readonly VisualElement playerPositionTail;
        private readonly VisualElement playerManipulator;

        /// <summary>
        /// Set to zero and the full totals in Init, then refreshed on each SparseUpdate.
        /// </summary>
        private readonly Label distanceCompleteLabel;
        private readonly Label distanceLeftLabel;
        private readonly Label climbCompleteLabel;
        private readonly Label climbLeftLabel;

        // Holds the live seek distance label and the small video
        // preview. Attached to the screen root on drag/navigation
        // start so no parent's overflow:hidden clips it. The marker
        // stays in the graph; `seekAnchor` is placed at the marker's
        // current position in its own parent's coordinate space.
        private readonly Image previewRenderImage;
        private readonly VisualElement seekAnchor;

        /// <summary>
        /// All set by Init; the segment and climb lists become empty lists when their controllers
        /// are null.
        /// </summary>
        private RouteDetail route;
        private IReadOnlyList<RouteSegment> routeSegments;
        private IReadOnlyList<RouteClimb> routeClimbData;
        private RidersUpdateResolver ridersResolver;
        private RouteSegmentsController routeSegmentsController;

        /// <summary>
        /// Number of laps rounded from total over lap distance, e.g. 31,000 m over 10,000 m gives
        /// 3; a lap distance of 0 or less means one lap. Needs route to be set.
        /// </summary>
        private int LapCount => route.RouteOverview.LapDistanceMeters > 0
            ? Mathf.RoundToInt((float)(route.RouteOverview.DistanceMeters / route.RouteOverview.LapDistanceMeters))
            : 1;

        private readonly Label seekDistanceLabel;
        /// <summary>
        /// Component on the parent screen's game object, fetched or added there, so it is reused
        /// across Init calls.
        /// </summary>
        private SXPlayer previewVideoPlayer;
        private RenderTexture previewRenderTexture;
        /// <summary>
        /// Kept so TearDownPreviewVideo can unsubscribe the same delegate.
        /// </summary>
        private Action<SXPlayer, Exception> previewVideoOpenedHandler;
        /// <summary>
        /// Maps a route distance to a video frame; only created when the route carries video
        /// points.
        /// </summary>
        private VideoPointsSync previewVideoPointsSync;
        /// <summary>
        /// Seeking and opacity updates wait for this, which becomes true only after PreparePlayback
        /// in the open handler.
        /// </summary>
        private bool PreviewVideoReady => previewVideoPlayer != null && previewVideoPlayer.IsPlaybackPrepared;

        /// <summary>
        /// While true, SparseUpdate leaves the marker alone so drag or keyboard handlers own its
        /// position.
        /// </summary>
        public bool DraggingPlayerPosition { get; private set; }

        /// <summary>
        /// Called with the target route distance in meters on drag drop or on the second keyboard
        /// submit.
        /// </summary>
        private readonly Action<double> mainRiderTeleport;
        /// <summary>
        /// Optional; receives a rider Id. When null, rider pins get no click handler.
        /// </summary>
        private readonly Action<int> riderClicked;
        /// <summary>
        /// Last applied segment visibility; a change triggers one repaint because DrawRouteProfile
        /// reads it.
        /// </summary>
        private bool shouldDisplayRouteSegments;
        /// <summary>
        /// teleportAllowed is what Init asked for; teleportEnabled also needs a main rider, so
        /// SetRider can recompute it from the stored request.
        /// </summary>
        private bool teleportAllowed;
        private bool teleportEnabled;

        // Keyboard navigation state
        private bool keyboardTeleportInProgress;
        /// <summary>
        /// Keyboard seek target in meters, clamped to the route length on each move.
        /// </summary>
        private double seekDistance;
        /// <summary>
        /// Time.time of the last submit or move, checked against the timeout in SparseUpdate.
        /// </summary>
        private float keyboardSeekLastActivityTime;

        /// <summary>
        /// The distance field is used as the vertical value: DrawRouteProfile normalises it against
        /// the y range of the canvas mapping, while the horizontal position comes from the sample
        /// index.
        /// </summary>
        private List<(float distance, Color mainColor, Color segmentColor, int segmentIndex)> drawData;
        private string groupRideLeaderId;
        private bool focusModeEnabled;
        /// <summary>
        /// Null until the first successful paint; afterwards maps a route distance to graph content
        /// coordinates, rebuilt on every paint so it follows resizes and new draw data.
        /// </summary>
        private Func<float, Vector2> routeProfileMapper;
        private IRouteRider mainRider;
        /// <summary>
        /// Fallback position when no main rider is set; reset to 0 by Init.
        /// </summary>
        private double lastKnownRiderDistance;

        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IRouteVideoSelector routeVideoSelector;

        /// <summary>
        /// Queries fail through AssertQ if the template lacks a named element, so the UXML must
        /// provide every name used here.
        /// </summary>
        public RouteProfileWidget(VisualElement root, Action<double> changeMainRiderPosition, Action<int> onRiderClick = null) : base(root) {
            mainRiderTeleport = changeMainRiderPosition;
            riderClicked = onRiderClick;
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
            routeVideoSelector = IoC.Get<IRouteVideoSelector>();
            graph = root.AssertQ("RouteProfile");
            otherRiders = graph.AssertQ("OtherRiders");
            // The pin templates are read before otherRiders and routeClimbs are cleared below;
            // doing the clears first would lose the template children.
            riderPinAsset = otherRiders.AssertQ("RiderPin").GetTemplate();
            clusterPinAsset = otherRiders.AssertQ("ClusterPin").GetTemplate();
            leaderPin = graph.AssertQ("LeaderPin");
            routeClimbs = graph.AssertQ("Climbs");
            climbPinAsset = routeClimbs.AssertQ("ClimbPin").GetTemplate();
            playerPositionMarker = graph.AssertQ("PlayerPosition");
            playerPositionHead = playerPositionMarker.AssertQ("Head");
            playerPositionTail = playerPositionMarker.AssertQ("Tail");
            playerManipulator = playerPositionHead.AssertQ("ManipulatorTarget");
            var progress = root.AssertQ("ProgressInfo");
            distanceCompleteLabel = progress.AssertQ<Label>("DistanceCompleteLabel");
            distanceLeftLabel = progress.AssertQ<Label>("DistanceLeftLabel");
            climbCompleteLabel = progress.AssertQ<Label>("ClimbCompleteLabel");
            climbLeftLabel = progress.AssertQ<Label>("ClimbLeftLabel");

            previewRenderImage = playerPositionMarker.AssertQ<Image>("RenderView");
            // The preview stays hidden until SeekPreviewVideo has a ready player.
            previewRenderImage.parent.SetDisplay(false);

            // These scheduled refreshers run for the widget's lifetime and return early while
            // their overlay is hidden.
            Root.schedule.Execute(UpdateSeekPreview).Every(UpdateIntervalMs);

            seekDistanceLabel = playerPositionMarker.AssertQ("SeekPosition").AssertQ<Label>();
            seekDistanceLabel.parent.SetDisplay(false);
            Root.schedule.Execute(UpdateSeekLabel).Every(UpdateIntervalMs);

            // The anchor is placed at the marker's position and added to
            // the screen root while seeking. Its size is zero; the overlay
            // (label + image) lives inside it.
            seekAnchor = new VisualElement {
                name = "SeekAnchor",
                pickingMode = PickingMode.Ignore,
                style = {
                    position = Position.Absolute,
                    width = 0,
                    height = 0
                }
            };

            // The label and preview containers leave the marker and live in seekAnchor; the anchor
            // has no parent until ShowSeekOverlay adds it to the screen root.
            var labelParent = seekDistanceLabel.parent;
            var previewParent = previewRenderImage.parent;
            labelParent.RemoveFromHierarchy();
            previewParent.RemoveFromHierarchy();
            seekAnchor.Add(labelParent);
            seekAnchor.Add(previewParent);

            // Hidden until UpdateGroupRideLeaderPin finds the leader among the resolved riders.
            leaderPin.SetDisplay(false);
            otherRiders.Clear();
            routeClimbs.Clear();
            // Painting produces routeProfileMapper; geometry changes adjust how many pins the
            // resolver should produce.
            graph.generateVisualContent += DrawRouteProfile;
            graph.RegisterCallback<GeometryChangedEvent>(OnGraphGeometryChanged, TrickleDown.NoTrickleDown);
            SetUpTeleportControl();
        }

        /// <summary>
        /// Sets route state and registers SparseUpdate. Call before SetRider or after it; either
        /// way AllowTeleport ends up using the current main rider.
        /// </summary>
        public void Init(RouteDetail routeToSet, RidersUpdateResolver resolver, bool allowTeleport, RouteSegmentsController segmentsController, RouteClimbsController climbsController, string grLeaderId = null, bool focusMode = false) {
            route = routeToSet;
            routeSegments = segmentsController?.Segments ?? new List<RouteSegment>();
            routeSegmentsController = segmentsController;
            routeClimbData = climbsController?.Climbs ?? new List<RouteClimb>();
            ridersResolver = resolver;
            groupRideLeaderId = grLeaderId;
            focusModeEnabled = focusMode;
            drawData = RouteGraphPainter.PrepareRouteProfileSamples(
                route.Geometry, routeSegments, MaxRouteSamplePoints, 10, LapCount, route.RouteOverview.LapDistanceMeters);
            lastKnownRiderDistance = 0;
            // With no main rider yet, the manipulator stays hidden until SetRider recomputes
            // teleportEnabled.
            AllowTeleport(allowTeleport);
            // The leader is looked up at click time, so the click follows whoever currently has
            // that uid.
            leaderPin.Clicked(() => {
                var riderForClick = ridersResolver?.GetRiderWithFirebaseUid(groupRideLeaderId);
                if (riderForClick != null) riderClicked?.Invoke(riderForClick.Id);
            });
            distanceCompleteLabel.text = Units.FormatDistance(0, UnitSystem);
            distanceLeftLabel.text = Units.FormatDistance(route.RouteOverview.DistanceMeters, UnitSystem);
            climbCompleteLabel.text = Units.FormatClimb(0, UnitSystem);
            climbLeftLabel.text = Units.FormatClimb(route.RouteOverview.AscendedMeters, UnitSystem);
            // The marker sits at the origin until the first paint provides a mapper.
            playerPositionMarker.style.left = 0;
            playerPositionMarker.style.top = 0;

            // One pin per climb per lap in lap-major order, e.g. 3 laps and 2 climbs give 6 pins;
            // UpdateClimbPins relies on that count and order.
            int laps = LapCount;
            routeClimbs.Clear();
            for (int i = 0; i < laps; i++) {
                foreach (var climb in routeClimbData) {
                    var climbPin = climbPinAsset.CloneTree();
                    climbPin.style.position = Position.Absolute;
                    climbPin.style.left = 0;
                    climbPin.style.top = 0;
                    climbPin.AssertQ<Image>("Head").vectorImage = RouteClimbsResources.GetIcon(climb.ClimbCategory);
                    routeClimbs.Add(climbPin);
                }
            }

            // Releases the previous render texture and handler before opening the new route's
            // video.
            InitPreviewVideo(routeToSet);
            // A repaint is needed so the mapper is rebuilt from the new drawData.
            graph.MarkDirtyRepaint();
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(UpdateIntervalMs));
        }

        /// <summary>
        /// Null riders and free-ride riders clear the main rider; a rider that is not an
        /// IRouteRider also becomes null through the as cast.
        /// </summary>
        public void SetRider(SydenorRider rider) {
            if (rider == null || rider is FreeRideRider) {
                mainRider = null;
                return;
            }
            mainRider = rider as IRouteRider;
            AllowTeleport(teleportAllowed);
        }

        /// <summary>
        /// Runs every UpdateIntervalMs after Init.
        /// </summary>
        private void SparseUpdate() {
            // If focus timeout, exit "keyboard seek mode"
            if (keyboardTeleportInProgress && UnityEngine.Time.time - keyboardSeekLastActivityTime > KeyboardSeekTimeoutSeconds) {
                ExitKeyboardDragMode();
            }

            // Climb and rider pin updates run before the mapper check because each checks the
            // mapper itself.
            UpdateClimbPins();
            // In focus mode the leader and other-rider pins are not refreshed.
            if (ridersResolver != null && !focusModeEnabled) {
                UpdateGroupRideLeaderPin();
                UpdateOtherRidersPins(ridersResolver.SortedCluster);
            }

            if (routeProfileMapper == null) return;

            // Without a main rider the last known distance is kept, so the marker stays where it
            // was.
            float distance = (float)(mainRider?.RouteDistance ?? lastKnownRiderDistance);
            lastKnownRiderDistance = distance;
            if (!DraggingPlayerPosition) {
                var riderPos = routeProfileMapper(distance);
                playerPositionMarker.style.left = riderPos.x;
                playerPositionMarker.style.top = riderPos.y;
                // Tail reaches from the marker's y down to the bottom of the graph content.
                playerPositionTail.style.height = graph.contentRect.height - riderPos.y;
            }

            // Climb done comes from the rider's route; without a rider it is 0.
            double climb = mainRider?.Route.GetClimb(distance) ?? 0;
            distanceCompleteLabel.text = Units.FormatDistance(distance, UnitSystem);
            distanceLeftLabel.text = Units.FormatDistance(route.RouteOverview.DistanceMeters - distance, UnitSystem);
            climbCompleteLabel.text = Units.FormatClimb(climb, UnitSystem);
            // Clamped so a climb past the route total shows 0 left, e.g. 500 m total and 520 m
            // done gives 0.
            climbLeftLabel.text = Units.FormatClimb(Math.Max(route.RouteOverview.AscendedMeters - climb, 0), UnitSystem);
            // Repaint only on change, since DrawRouteProfile draws the segment line from the
            // stored flag.
            bool shouldShowRouteSegments = routeSegmentsController?.CanShowRouteSegments ?? false;
            if (shouldShowRouteSegments != shouldDisplayRouteSegments) {
                shouldDisplayRouteSegments = shouldShowRouteSegments;
                graph.MarkDirtyRepaint();
            }
        }

        /// <summary>
        /// Shows the leader pin only when a leader uid is set, a mapper exists and the resolver
        /// finds that rider.
        /// </summary>
        private void UpdateGroupRideLeaderPin() {
            if (groupRideLeaderId == null || routeProfileMapper == null) return;

            var leader = ridersResolver?.GetRiderWithFirebaseUid(groupRideLeaderId);
            leaderPin.SetDisplay(leader != null);

            // When the leader is the user, or there is no main rider, the player head is hidden so
            // only the leader pin shows.
            bool isLeaderUser = leader != null && (mainRider == null || leader.Id == mainRider.Id);
            playerPositionHead.SetDisplay(!isLeaderUser);

            if (leader != null) {
                var pos = routeProfileMapper((float)leader.RouteDistance);
                leaderPin.style.left = pos.x;
                leaderPin.style.top = pos.y - GraphLineThickness / 2f;
            }
        }

        /// <summary>
        /// Rebuilds every pin from scratch on each call: clusters of more than one rider show their
        /// count, single riders use the rider template.
        /// </summary>
        private void UpdateOtherRidersPins(IReadOnlyCollection<RidersCluster> clustersUpdate) {
            otherRiders.Clear();
            if (clustersUpdate == null || clustersUpdate.Count == 0 || routeProfileMapper == null) return;
            foreach (var cluster in clustersUpdate) {
                VisualElement pin;
                if (cluster.RidersCount > 1) {
                    pin = clusterPinAsset.CloneTree();
                    pin.AssertQ<Label>().text = $"{cluster.RidersCount}";
                } else {
                    pin = riderPinAsset.CloneTree();
                }

                Vector2 centerCoordinates = routeProfileMapper((float)cluster.CenterDistance);
                pin.style.position = Position.Absolute;
                pin.style.left = centerCoordinates.x;
                pin.style.top = centerCoordinates.y - GraphLineThickness / 2f;
                otherRiders.Add(pin);

                VisualElement clickTarget = null;
                if (cluster.RidersCount == 1) {
                    // A single network rider gets its own colour and the inner Pin element as
                    // click target.
                    if (cluster.FirstRider is NetRider netRider) {
                        var pinElement = pin.AssertQ("Pin");
                        pinElement.style.backgroundColor = netRider.GetNetRiderColor();
                        clickTarget = pinElement;
                    }
                }

                // Other pins fall back to their Pin element; a click reports the cluster's first
                // rider.
                if (riderClicked != null) {
                    clickTarget ??= pin.AssertQ("Pin");
                    clickTarget.focusable = true;
                    clickTarget.pickingMode = PickingMode.Position;
                    clickTarget.Clicked(() => riderClicked.Invoke(cluster.FirstRider.Id));
                }
            }
        }

        /// <summary>
        /// Moves existing climb pins to each climb's end point; it does nothing if the pin count no
        /// longer matches climbs times laps.
        /// </summary>
        private void UpdateClimbPins() {
            if (routeClimbData.Count == 0) return;
            if (routeProfileMapper == null) return;
            int laps = LapCount;
            List<VisualElement> climbs = routeClimbs.ChildrenList();
            if (climbs.Count != routeClimbData.Count * laps) return;
            int climbIndex = 0;
            for (int lap = 0; lap < laps; lap++) {
                // Each lap shifts the climb end, e.g. a climb ending at 2,500 m on 10,000 m laps
                // is placed at 12,500 m in lap 2.
                double lapOffset = lap * route.RouteOverview.LapDistanceMeters;
                foreach (var climb in routeClimbData) {
                    if (climbIndex >= climbs.Count) break;
                    var endCoordinates = routeProfileMapper((float)(climb.EndPointDistanceMeters + lapOffset));
                    var climbPin = climbs[climbIndex++];
                    climbPin.style.left = endCoordinates.x;
                    climbPin.style.top = endCoordinates.y - GraphLineThickness / 2f;
                }
            }
        }

        /// <summary>
        /// Skips painting when the route is missing, the root is hidden or the geometry has fewer
        /// than 3 points; the previous mapper is then kept.
        /// </summary>
        private void DrawRouteProfile(MeshGenerationContext mgc) {
            if (route == null || !Root.GetDisplay() || route.Geometry == null || route.Geometry.Count < 3)
                return;

            Rect routeGraphRect = RouteGraphPainter.GetRouteCanvasMapping(
                route.Geometry,
                (float)route.RouteOverview.DistanceMeters,
                graph.contentRect,
                RouteSegmentLineThickness,
                BottomMargin);
            // A zero rect from the canvas mapping means there is nothing to map, so no mesh and no
            // new mapper.
            if (routeGraphRect == Rect.zero)
                return;

            var rect = mgc.visualElement.contentRect;
            var sampleCount = drawData.Count;
            // Values become fractions of the y range, then screen y with the top at 0. E.g. yMin
            // 100, height 50, value 125 gives 0.5; with a 108 px rect y = 108 - 0.5 * 100 - 8 =
            // 50. Fraction 0 gives 100 and 1 gives 0.
            var yPositionsFractionsFromZero = drawData
                .Select(x => (x.distance - routeGraphRect.yMin) / routeGraphRect.height);
            var yPositions = yPositionsFractionsFromZero.Select(x => {
                    return rect.height - x * (rect.height - GraphLineThickness) - GraphLineThickness;
                })
                .ToArray();
            // Samples are evenly spaced, from x 0 for the first to the full width for the last.
            var xPositions = Enumerable.Range(0, sampleCount)
                .Select(i => i / (float)(sampleCount - 1) * rect.width)
                .ToArray();

            var mainRouteDrawData = drawData
                .Select((x, i) => new RouteGraphPainter.RouteDrawData() { X = xPositions[i], Y = yPositions[i], Color = x.mainColor })
                .ToList();
            
            // Same points as the main line, shifted down below it and coloured per segment.
            var segmentRouteDrawData = drawData
                .Select((_, i) => new RouteGraphPainter.RouteDrawData() { X = xPositions[i], Y = yPositions[i] + GraphLineThickness + RouteSegmentLineSpacing, Color = drawData[i].segmentColor })
                .ToList();

            // The fill is drawn before the line so the line stays on top.
            RouteGraphPainter.DrawRouteMesh(mgc, mainRouteDrawData, 0.42f);
            RouteGraphPainter.DrawRouteLine(mgc, mainRouteDrawData, GraphLineThickness);
            if (shouldDisplayRouteSegments) {
                RouteGraphPainter.DrawRouteLine(mgc, segmentRouteDrawData, GraphLineThickness);
            }

            // Builds the distance-to-point mapper over this paint's arrays by linear interpolation
            // between neighbouring samples. E.g. 377 samples and the full route distance give
            // index 376; leftIndex is clamped to 375 with ratio 1, giving the last sample. The
            // clamp keeps rightIndex valid.
            routeProfileMapper = x => {
                // distance is supposed to be on (0, route.RouteOverview.DistanceMeters) interval
                float samplesIndex = x / (float)route.RouteOverview.DistanceMeters * (sampleCount - 1);
                int leftIndex = Mathf.Clamp(Mathf.FloorToInt(samplesIndex), 0, sampleCount - 2);
                int rightIndex = leftIndex + 1;
                float ratio = samplesIndex - leftIndex;
                float x1 = Mathf.Lerp(xPositions[leftIndex], xPositions[rightIndex], ratio);
                float y1 = Mathf.Lerp(yPositions[leftIndex], yPositions[rightIndex], ratio);
                return new Vector2(x1, y1);
            };
        }
        /// <summary>
        /// Asks the resolver for about one pin per 20 px, e.g. 400 px wide gives 20; skipped while
        /// the width is not yet laid out.
        /// </summary>
        private void OnGraphGeometryChanged(GeometryChangedEvent evt) {
            if (ridersResolver == null) return;
            if (graph.panel == null || float.IsNaN(graph.contentRect.width) || graph.contentRect.width <= 0) return;
            ridersResolver.PinOnProfileCount = graph.contentRect.width / 20f;
        }

        /// <summary>
        /// Pointer drag teleports on release. On keyboard, submit starts a seek, left or right
        /// moves it, a second submit commits it, and cancel, blur or the timeout leaves without
        /// teleporting.
        /// </summary>
        private void SetUpTeleportControl() {
            playerManipulator.SetDisplay(false);
            playerManipulator.AddManipulator(new CapturingPointerManipulator {
                OnDrag = OnRiderDrag,
                OnDragEnd = OnRiderDragEnd
            });

            // Moves only act during a keyboard seek; up and down are not stopped, so they keep
            // moving focus.
            playerManipulator.RegisterCallback<NavigationMoveEvent>(e => {
                if (!teleportEnabled) {
                    return;
                }

                if (!keyboardTeleportInProgress) {
                    return;
                }

                if (e.direction != NavigationMoveEvent.Direction.Left && e.direction != NavigationMoveEvent.Direction.Right) {
                    return;
                }

                e.StopPropagation();
                OnRiderNavDrag(e.direction == NavigationMoveEvent.Direction.Left);
            });

            // Consumed whenever teleport is enabled, so submit never reaches other handlers here.
            playerManipulator.RegisterCallback<NavigationSubmitEvent>(e => {
                if (!teleportEnabled) {
                    return;
                }

                e.StopPropagation();

                if (keyboardTeleportInProgress) {
                    // Second submit is intentional — commit and exit cleanly.
                    mainRiderTeleport(seekDistance);
                    ExitKeyboardDragMode();
                    return;
                }

                // The seek starts from the rider's current distance.
                seekDistance = mainRider?.RouteDistance ?? lastKnownRiderDistance;
                keyboardSeekLastActivityTime = UnityEngine.Time.time;
                DraggingPlayerPosition = true;
                keyboardTeleportInProgress = true;

                ShowSeekOverlay();
                seekDistanceLabel.parent.SetDisplay(true);
                UpdateSeekLabel();
                playerManipulator.EnableInClassList(RiderPinManipulatorActiveClassName, true);
                playerManipulator.AddToClassList("handles-back-button");
            });

            // Cancel is consumed only during a seek, so outside it the event propagates normally.
            playerManipulator.RegisterCallback<NavigationCancelEvent>(e => {
                if (!keyboardTeleportInProgress) {
                    return;
                }

                e.StopPropagation();
                ExitKeyboardDragMode();
            });

            // Losing focus ends the seek without committing it.
            playerManipulator.RegisterCallback<BlurEvent>(_ => ExitKeyboardDragMode());
        }

        /// <summary>
        /// The manipulator is shown only when teleport is both allowed and possible.
        /// </summary>
        private void AllowTeleport(bool allow) {
            teleportAllowed = allow;
            teleportEnabled = allow && mainRider != null;
            playerManipulator.SetDisplay(teleportEnabled);
        }

        /// <summary>
        /// Hides the overlay contents but leaves seekAnchor attached to the root. The marker
        /// returns to the rider on the next SparseUpdate once DraggingPlayerPosition is false.
        /// </summary>
        private void ExitKeyboardDragMode() {
            DraggingPlayerPosition = false;
            keyboardTeleportInProgress = false;
            seekDistanceLabel.parent.SetDisplay(false);
            previewRenderImage.parent.SetDisplay(false);
            playerManipulator.EnableInClassList(RiderPinManipulatorActiveClassName, false);
            playerManipulator.RemoveFromClassList("handles-back-button");
        }

        /// <summary>
        /// The pointer position is converted from head space to graph space; its share of the width
        /// gives the distance, e.g. x 100 of 400 px on a 20,000 m route gives 5,000 m. Only the
        /// first event of a drag fires analytics and attaches the overlay.
        /// </summary>
        private void OnRiderDrag(Vector2 pos, Vector2 _) {
            if (mainRider == null) return;
            bool dragStarted = !DraggingPlayerPosition;
            DraggingPlayerPosition = true;
            playerManipulator.AddToClassList(RiderPinManipulatorActiveClassName);
            pos = playerPositionHead.ChangeCoordinatesTo(graph, pos);
            double mouseX = Math.Clamp(route.RouteOverview.DistanceMeters * (pos.x / graph.contentRect.width), 0, route.RouteOverview.DistanceMeters);
            var visualPos = routeProfileMapper((float)mouseX);
            playerPositionMarker.style.left = visualPos.x;
            playerPositionMarker.style.top = visualPos.y;
            playerPositionTail.style.height = graph.contentRect.height - visualPos.y;
            if (dragStarted) {
                AnalyticsExtensions.Fire($"{ParentScreen.AnalyticName}/rider-pin", $"drag/from/{mouseX:F0}");
                ShowSeekOverlay();
            }

            RefreshSeekAnchorPlacement();
            seekDistanceLabel.parent.SetDisplay(true);
            seekDistanceLabel.text = Units.FormatDistance(mouseX, UnitSystem);
            SeekPreviewVideo(mouseX);
        }

        /// <summary>
        /// Commits the drop position using the same width-to-distance conversion as OnRiderDrag and
        /// hides the overlay.
        /// </summary>
        private void OnRiderDragEnd(Vector2 pos) {
            DraggingPlayerPosition = false;
            playerManipulator.RemoveFromClassList(RiderPinManipulatorActiveClassName);
            pos = playerPositionHead.ChangeCoordinatesTo(graph, pos);
            double mouseX = Math.Clamp(route.RouteOverview.DistanceMeters * (pos.x / graph.contentRect.width), 0, route.RouteOverview.DistanceMeters);
            mainRiderTeleport(mouseX);
            previewRenderImage.parent.SetDisplay(false);
            seekDistanceLabel.parent.SetDisplay(false);
            AnalyticsExtensions.Fire($"{ParentScreen.AnalyticName}/rider-pin", $"drop/to/{mouseX:F0}");
        }

        /// <summary>
        /// Each press moves the seek by 1% of the route length and resets the idle timer.
        /// </summary>
        private void OnRiderNavDrag(bool left) {
            keyboardSeekLastActivityTime = UnityEngine.Time.time;

            double distanceDelta = route.RouteOverview.DistanceMeters;
            double sign = left ? -NavigationTeleportDistance : NavigationTeleportDistance;

            // Clamped to the route, e.g. at 100 m on a 20,000 m route a left press gives -100,
            // clamped to 0.
            seekDistance = Math.Clamp(seekDistance + (sign * distanceDelta), 0d, distanceDelta);
            var visualPos = routeProfileMapper((float)seekDistance);
            playerPositionMarker.style.left = visualPos.x;
            playerPositionMarker.style.top = visualPos.y;
            playerPositionTail.style.height = graph.contentRect.height - visualPos.y;
            seekDistanceLabel.text = Units.FormatDistance(seekDistance, UnitSystem);

            SeekPreviewVideo(seekDistance);
            RefreshSeekAnchorPlacement();
            AnalyticsExtensions.Fire($"{ParentScreen.AnalyticName}/rider-pin", $"navigation-move/to/{seekDistance:F0}");
        }

        /// <summary>
        /// The player's frame rate relative to 29.97, e.g. 59.94 fps gives 2.
        /// </summary>
        private float VideoFrameRateScale => (float)previewVideoPlayer.FrameRate / 29.97f;

        /// <summary>
        /// Frames stay unscaled when the scale is not positive, e.g. a frame rate of 0.
        /// </summary>
        private float ToVideoFrame(float frame) => VideoFrameRateScale > 0 ? frame * VideoFrameRateScale : frame;

        /// <summary>
        /// The sync uses a 29.97 base rate, so its frame is scaled to the player's rate before
        /// seeking; the preview is shown only once the player is ready.
        /// </summary>
        private void SeekPreviewVideo(double distance) {
            if (!PreviewVideoReady) return;
            if (previewVideoPointsSync == null) return;
            var timePosition = previewVideoPointsSync.GetVideoFrameAtDistance((float)distance);
            previewVideoPlayer.SetTargetFrame((long)ToVideoFrame(timePosition), true);
            previewRenderImage.parent.SetDisplay(true);
        }

        /// <summary>
        /// Unsubscribes the open handler and releases the render texture; the player component and
        /// the points sync stay.
        /// </summary>
        private void TearDownPreviewVideo() {
            if (previewVideoPlayer != null && previewVideoOpenedHandler != null) {
                previewVideoPlayer.VideoOpenCompleted -= previewVideoOpenedHandler;
            }
            previewVideoOpenedHandler = null;

            if (previewRenderTexture != null) {
                previewRenderImage.image = null;
                previewRenderTexture.Release();
                previewRenderTexture = null;
            }
        }

        /// <summary>
        /// Picks the dedicated preview video, otherwise the first playable video; with none there
        /// is no preview.
        /// </summary>
        private void InitPreviewVideo(RouteDetail routeToSet) {
            TearDownPreviewVideo();

            var videoSelection = routeVideoSelector.Select(routeToSet);
            var video = videoSelection.PreviewVideo ?? videoSelection.PlayableVideos.FirstOrDefault();
            if (video == null) return;

            var synchronization = routeToSet.VideoPoints?.Select(x => new VideoPoint {
                Distance = (float)x.Distance,
                Time = (float)x.VideoTime,
            });
            if (synchronization != null) previewVideoPointsSync = new VideoPointsSync(synchronization, 29.97f);

            previewVideoPlayer = ParentScreen.gameObject.GetComponent<SXPlayer>()
                              ?? ParentScreen.gameObject.AddComponent<SXPlayer>();
            previewVideoPlayer.RenderMode = SXPlayerRenderMode.Material;
            previewVideoPlayer.ShaderVariant = videoSelection.PreviewVideo != null
                ? SXPlayerShaderVariantUtils.ForGeneration(2) // always run as panoramic - as it's panorama prewiev
                : SXPlayerShaderVariantUtils.ForGeneration(videoSelection.Generation);
            previewVideoPlayer.PolarMaxMagnitude = video.OpticalFlowMaxCodedMagnitude;
            previewVideoPlayer.UseOcclusion = featureFlagManager.UseVideoOcclusion();

            // Small 280x160 target with no depth buffer; if Create fails no handler is attached,
            // so the preview never becomes ready.
            var renderTexture = new RenderTexture(280, 160, 0, RenderTextureFormat.ARGB32, 0) {
                filterMode = FilterMode.Bilinear,
                wrapMode = TextureWrapMode.Clamp,
                useMipMap = false,
            };
            if (!renderTexture.Create()) return;
            previewRenderTexture = renderTexture;
            previewVideoPlayer.OutputTexture = renderTexture;
            previewRenderImage.image = renderTexture;

            // Build up initial frame when video opened
            previewVideoOpenedHandler = (_, error) => {
                if (error != null) {
                    Log.Warn(error, "Failed to open video");
                    TearDownPreviewVideo();
                    return;
                }

                previewVideoPlayer.PreparePlayback();
                previewVideoPlayer.SetTargetFrame(0, true);
            };
            previewVideoPlayer.VideoOpenCompleted += previewVideoOpenedHandler;
            previewVideoPlayer.CreatePreviousTextureMode = SXPlayerCreatePreviousTextureMode.Enabled;
            previewVideoPlayer.UpdatePreviousTextureMode = SXPlayerUpdatePreviousTextureMode.Enabled;
            previewVideoPlayer.OpenVideoAsync(video.Url, false);
        }

        /// Updates the seek preview label in keyboard-nav mode — drag
        /// keeps its own per-event update.
        private void UpdateSeekLabel() {
            if (!seekDistanceLabel.parent.GetDisplay()) return;
            if (!keyboardTeleportInProgress) return;
            seekDistanceLabel.text = Units.FormatDistance(seekDistance, UnitSystem);
        }

        /// <summary>
        /// Shows the preview at half opacity until the player reaches the requested frame.
        /// </summary>
        private void UpdateSeekPreview() {
            if (!previewRenderImage.parent.GetDisplay()) return;
            if (!PreviewVideoReady) return;
            previewRenderImage.style.opacity = previewVideoPlayer.CurrentFrame != previewVideoPlayer.TargetFrame
                ? 0.5f
                : 1.0f;
        }

        /// Attach the overlay (label + preview) to the screen's
        /// RootVisualElement so it isn't clipped by the surrounding
        /// parents' overflow:hidden, and bring it to the front.
        private void ShowSeekOverlay() {
            // Without a screen root the overlay stays detached and is not placed.
            var rootVE = ParentScreen?.RootVisualElement;
            if (rootVE == null) return;

            // Added once and then only brought to the front on later shows.
            if (seekAnchor.parent != rootVE) {
                rootVE.Add(seekAnchor);
            }
            seekAnchor.BringToFront();

            RefreshSeekAnchorPlacement();
        }

        /// Recompute the anchor's left/top from the marker's current
        /// position, converted into the anchor parent's coordinates.
        private void RefreshSeekAnchorPlacement() {
            if (seekAnchor.parent == null) return;

            // Uses the marker's local origin in the anchor parent's space, so the overlay follows
            // the marker.
            var markerInAnchorParent = playerPositionMarker.ChangeCoordinatesTo(seekAnchor.parent, Vector2.zero);
            seekAnchor.style.left = markerInAnchorParent.x;
            seekAnchor.style.top = markerInAnchorParent.y;
        }

        /// <summary>
        /// Customization preview: a single lap, no segments, the player at 20% and four fake
        /// clusters at fixed fractions of the route distance.
        /// </summary>
        public void MockInit(RideScreenVariant variant) {
            route = CustomizationMockDataStore.Route;
            routeSegments = new List<RouteSegment>();
            drawData = RouteGraphPainter.PrepareRouteProfileSamples(
                route.Geometry, routeSegments, MaxRouteSamplePoints, 10, 1, 0);
            graph.MarkDirtyRepaint();

            var distance = (float)route.RouteOverview.DistanceMeters;
            RidersCluster[] otherRidersPins = {
                new (1, distance * 0.1f, distance * 0.1f, null),
                new (1, distance * 0.33f, distance * 0.33f, null),
                new (4, distance * 0.55f, distance * 0.6f, null),
                new (1, distance * 0.77f, distance * 0.77f, null),
            };

            // Re-runs the placement on every root geometry change, since a resize rebuilds the
            // mapper.
            Root.RegisterCallback<GeometryChangedEvent>(_ => UpdateRoutine());
            UpdateRoutine();

            // Polls every 10 ms until the first paint builds the mapper, and gives up if the root
            // leaves its panel first.
            async void UpdateRoutine() {
                // This is a hack here to make UpdateRoutine update on next frame after root panel has been initialised
                while (Root.panel != null && routeProfileMapper == null) {
                    await Task.Delay(10);
                }

                if (routeProfileMapper == null) return;

                var playerPos = routeProfileMapper(distance * 0.2f);
                playerPositionMarker.style.left = playerPos.x;
                playerPositionMarker.style.top = playerPos.y;
                playerPositionTail.style.height = graph.contentRect.height - playerPos.y;
                UpdateOtherRidersPins(otherRidersPins);
            }
        }

        public void Handle(UserSettingsRemoteChangedMessage message) {
            if (message?.Data == null) return;
            graph.MarkDirtyRepaint();
        }

        public void Handle(UserBannedMessage? message) {
            if (message == null) return;
            graph.MarkDirtyRepaint();
        }
    }
}
