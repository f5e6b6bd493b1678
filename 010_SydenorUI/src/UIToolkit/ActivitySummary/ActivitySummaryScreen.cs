/*
 * Shows the summary of a finished activity and records how far the user scrolled through it.
 * LoadViews binds each section widget to its named element in the screen's tree. SetUpNavigation
 * chains those widgets for focus movement. Set takes a view model, fills the sections that belong
 * to its concrete type (route, workout or event) plus the shared ones, then shows any overlays.
 * Update follows scroll progress, which drives the continue strip, the scroll hint and the close
 * analytics event. Close hands snapshot and FTP choices to the controller. TV gets a
 * finish-analysis button and an overlay instead of the continue strip.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.ActivitySummary.EventLeaderboard;
using Sydenor.UI.UIToolkit.ActivitySummary.Laps;
using Sydenor.UI.UIToolkit.ActivitySummary.Rating;
using Sydenor.UI.UIToolkit.ActivitySummary.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.PersonalRecords;
using PeldaRia.Common;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary 
{
    public class ActivitySummaryScreen : UitkScreen, IScaling<DashboardScaling> 
    {
        /// <summary>
        /// Row and column templates are handed to the table and zone widgets, which clone them per
        /// entry; they may be unassigned.
        /// </summary>
        [SerializeField]
        private VisualTreeAsset? zoneColumnTemplate;
        [SerializeField]
        private VisualTreeAsset? riderItemTemplate;
        [SerializeField]
        private VisualTreeAsset? lapRowTemplate;
        [SerializeField]
        private VisualTreeAsset? leaderboardEntryTemplate;

        public override string AnalyticName => "activity-summary";
        
        /// <summary>
        /// Stays null until Set runs; Update does nothing while it is null.
        /// </summary>
        ActivitySummaryViewModel? viewModel;

        ScrollView scrollView = null!;
        VisualElement continueStrip = null!;
        VisualElement hintBox = null!;
        VisualElement hintIcon = null!;
        Button continueButton = null!;
        Button finishAnalysisButton = null!;
        Label title = null!;
        Label activityTypeTag = null!;
        Label startTime = null!;
        UploadInfo uploadInfo = null!;
        EventRoutePreview eventRoutePreview = null!;
        MainValues mainValues = null!;
        WorkoutGraph workoutGraph = null!;
        ZonesOverview powerZones = null!;
        ZonesOverview heartRateZones = null!;
        SecondaryValues secondaryValues = null!;
        InsightsWidget insightsWidget = null!;
        SnapshotPreviewBox snapshotPreviewBox = null!;
        FlybyRidersTable flybyRidersTable = null!;
        LapsTable lapsTable = null!;
        RouteSegmentsSummary routeSegmentsSummary = null!;
        Leaderboard eventLeaderboard = null!;
        WorkoutExecutionSummary workoutExecutionSummary = null!;
        /// <summary>
        /// Created in CreateController and used by almost every method, which dereference it with
        /// the null-forgiving operator.
        /// </summary>
        private ActivitySummaryScreenController? controller;
        PersonalRecordsScreen? personalRecordsScreen;

        bool TVControl => Platform.IsTvOs;

        protected override bool ApplySafeLeftOffset => true;

        protected override bool ApplySafeRightOffset => true;
        
        public ActivitySummaryScreenController? Controller => controller;

        /// <summary>
        /// Highest fraction of the page scrolled so far (0 to 1). It only rises in Update and is
        /// reset to 0 at the end of Set. It gates the scroll hint and goes into the close analytics
        /// event.
        /// </summary>
        float percentOfPageScrolled = 0.0f;

        protected override UitkScreenController CreateController()
        {
            return controller = gameObject.AddComponent<ActivitySummaryScreenController>();
        }

        public override void Close()
        {
            // Snapshot persistence runs without being awaited, so Close goes on at once. It still
            // reads the preview box's selection and whether the user changed it.
            controller!.PersistSelectedSnapshots(viewModel!, snapshotPreviewBox.SelectedSnapshots, snapshotPreviewBox.UserChangedSelection)
                .AsyncCall();
            // The cast gives null for route and event summaries, so the controller is handed null
            // there.
            controller.SaveFtpOnFtpTest(viewModel as WorkoutActivitySummaryViewModel, workoutGraph.SaveFtpToggleValue);

            (AnalyticName + "/close").Fire($"page-explored/percent/{Mathf.RoundToInt(percentOfPageScrolled * 100)}");
            // The TV overlay is a separate screen pushed on the stack, so it is closed here along
            // with the summary.
            var tvOverlay = Screens.GetScreen<ActivitySummaryTvOverlayScreen>();
            if (tvOverlay != null)
                tvOverlay.Close();
            base.Close();
            // Runs only after the base close.
            controller.EndCompAppTrainingSession();
        }

        protected override void LoadViews()
        {
            // Element lookups below assume the base has loaded root. Widgets given a controller
            // callback also need controller to exist already.
            base.LoadViews();

            scrollView = root.AssertQ<ScrollView>("ScrollView");
            continueStrip = root.Q("ContinueStrip");
            continueButton = continueStrip.Q<Button>("ContinueButton");
            continueButton.clicked += Close;
            hintBox = continueStrip.AssertQ("HintBox");
            hintIcon = hintBox.AssertQ("HintIcon");
            // The continue strip and the finish-analysis button swap by platform. The strip is
            // shown everywhere except TV, and the button only on TV.
            continueStrip.SetDisplay(!TVControl);
            finishAnalysisButton = root.Q<Button>("FinishAnalysisButton");
            
            finishAnalysisButton.Clicked(() => 
            {
                ShowButtonsOverlay();
            });
            finishAnalysisButton.SetDisplay(TVControl);
            
            // Sections used by only some activity types start hidden. The type-specific Set
            // helpers show them again.
            workoutExecutionSummary = new(root.AssertQ("WorkoutExecutionSummary"));
            workoutExecutionSummary.SetDisplay(false);
            title = root.AssertQ<Label>("ActivityTitle");
            activityTypeTag = root.AssertQ<Label>("TrainingTypeTag");
            startTime = root.AssertQ<Label>("StartTime");
            uploadInfo = new UploadInfo(root.AssertQ("UploadInfo"));
            mainValues = new MainValues(root.Q("MainValues"));
            eventRoutePreview = new EventRoutePreview(root.AssertQ("EventRoutePreview"));
            eventRoutePreview.SetDisplay(false);
            workoutGraph = new WorkoutGraph(root.Q("WorkoutGraph"), controller!.OnToggleFtp);
            workoutGraph.SetDisplay(false);
            powerZones = new ZonesOverview(root.Q("PowerZones"), zoneColumnTemplate, "Images/Vector/icon-power");
            heartRateZones = new ZonesOverview(root.Q("HeartRateZones"), zoneColumnTemplate, "Images/Vector/icon-heart-rate");
            secondaryValues = new SecondaryValues(root.Q("SecondaryValues"));
            insightsWidget = new InsightsWidget(root.Q("InsightsWidget"));
            snapshotPreviewBox = new SnapshotPreviewBox(root.Q("SnapshotPreviewBox"), controller.OnSelectSnapshots);
            flybyRidersTable = new FlybyRidersTable(root.Q("FlybyRidersTable"), riderItemTemplate);
            flybyRidersTable.SetDisplay(false);
            lapsTable = new LapsTable(root.Q("LapsTable"), lapRowTemplate);
            routeSegmentsSummary = new RouteSegmentsSummary(root.AssertQ("RouteSegmentsSummary"));
            routeSegmentsSummary.SetDisplay(false);
            eventLeaderboard = new Leaderboard(root.Q("EventLeaderboard"), leaderboardEntryTemplate);
            eventLeaderboard.SetDisplay(false);
            
            // The scroll hint starts hidden. ShowScrollHint removes the class only after a delay
            // if the user has not scrolled.
            hintBox.AddToClassList("hidden");

            // Only the y margin is set to 170, and x is kept.
            if (!TVControl)
                VerticalAutoscrollMargins = new Vector2(VerticalAutoscrollMargins.x, 170.0f);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Initial focus goes to the finish-analysis button on TV and to the continue button
            // elsewhere.
            navigation.Default = TVControl
                ? finishAnalysisButton
                : (UitkNavigation.NavTarget)continueButton;

            // The array order is the vertical focus order. NavBefore and NavAfter compute
            // neighbours from each widget's position in it, so reordering it changes Up and Down
            // movement for every section.
            var navigableItems = new VisualElement[]
            {
                finishAnalysisButton,
                uploadInfo.Root,
                mainValues.Root,
                workoutGraph.Root,
                powerZones.Root,
                heartRateZones.Root,
                secondaryValues.Root,
                insightsWidget.Root,
                snapshotPreviewBox.Root,
                routeSegmentsSummary.Root,
                flybyRidersTable.Root,
                eventLeaderboard.Root,
                lapsTable.Root,
            };

            // From the continue button, Up is given the whole list, in array order.
            continueButton.Navigation(navigation).Up(navigableItems);
            
            // Example: for mainValues at index 2, the result is the items from index 3 through
            // lapsTable, followed by continueButton, in that order.
            UitkNavigation.NavTarget NavAfter(VisualElement from)
            {
                var index = navigableItems.IndexOf(from);
                return navigableItems.Skip(index + 1).Append(continueButton).AsTargetPriorities();
            }

            // Example: for mainValues at index 2, Take(2) gives finishAnalysisButton and
            // uploadInfo. Reversed, uploadInfo is tried first.
            UitkNavigation.NavTarget NavBefore(VisualElement from)
            {
                var index = navigableItems.IndexOf(from);
                return navigableItems.Take(index).Reverse().AsTargetPriorities();
            }

            finishAnalysisButton.Navigation(navigation)
                .Left(mainValues)
                .Down(uploadInfo, mainValues);

            // The last two arguments give horizontal neighbours. The power and heart-rate zones
            // point at each other, as do secondaryValues and insightsWidget, so those pairs are
            // linked sideways.
            uploadInfo.AutoNestedNavigation(navigation, NavBefore(uploadInfo.Root), mainValues, default, finishAnalysisButton);
            mainValues.AutoNestedNavigation(navigation, NavBefore(mainValues.Root), NavAfter(mainValues.Root));
            workoutGraph.AutoNestedNavigation(navigation, NavBefore(workoutGraph.Root), NavAfter(workoutGraph.Root));
            powerZones.AutoNestedNavigation(navigation, NavBefore(powerZones.Root), NavAfter(powerZones.Root), default, heartRateZones);
            heartRateZones.AutoNestedNavigation(navigation, NavBefore(heartRateZones.Root), NavAfter(heartRateZones.Root), powerZones, default);
            secondaryValues.AutoNestedNavigation(navigation, NavBefore(secondaryValues.Root), NavAfter(secondaryValues.Root), default, insightsWidget);
            insightsWidget.AutoNestedNavigation(navigation, NavBefore(insightsWidget.Root), NavAfter(insightsWidget.Root), secondaryValues, default);
            // Each snapshot target in the preview box gets the same Up and Down neighbours,
            // instead of nested navigation.
            snapshotPreviewBox.NavigationTarget.AllTargets.ForEach(x =>
            {
                x.Navigation(navigation).Up(NavBefore(snapshotPreviewBox.Root)).Down(NavAfter(snapshotPreviewBox.Root));
            });
            routeSegmentsSummary.AutoNestedNavigation(navigation, NavBefore(routeSegmentsSummary.Root), NavAfter(routeSegmentsSummary.Root));
            flybyRidersTable.NestedNavigation(navigation, NavBefore(flybyRidersTable.Root), NavAfter(flybyRidersTable.Root));
            eventLeaderboard.NestedNavigation(navigation, NavBefore(eventLeaderboard.Root), NavAfter(eventLeaderboard.Root));
            lapsTable.AutoNestedNavigation(navigation, NavBefore(lapsTable.Root), NavAfter(lapsTable.Root));
        }

        protected override void Update()
        {
            if (viewModel is null)
                return;

            // A content height of 10 or less is taken as layout not yet computed. Going on would
            // produce a false scroll percentage.
            if (scrollView.contentRect.height <= 10)
                // We got invalid layout because the Screen has not been validated yet,
                // so ignore this update and wait for valid layout.
                return;

            // Example: content 1000 high in a 400 viewport gives 600 scrollable. At offset 450,
            // 150 is left and scrolledPercent = 1 − 150/600 = 0.75.
            var scrollableSpace = scrollView.contentContainer.layout.height - scrollView.contentRect.height;
            var scrollableSpaceLeft = scrollableSpace - scrollView.scrollOffset.y;
            // A page that cannot scroll counts as fully read (1.0). This also avoids dividing by
            // zero.
            var scrolledPercent = scrollableSpace > 0
                ? 1.0f - (scrollableSpaceLeft / scrollableSpace)
                : 1.0f;

            // The strip's "fade" class is on only while less than 30 of scrollable space is left.
            // It is removed again if the user scrolls back up.
            var showContinue = scrollableSpaceLeft < 30;
            continueStrip.EnableInClassList("fade", showContinue);
            if (scrolledPercent > percentOfPageScrolled)
            {
                this.percentOfPageScrolled = scrolledPercent;
            }
            // After 10% of the page has been scrolled, the hint is hidden for good, because the
            // maximum never drops.
            if (percentOfPageScrolled > 0.1f)
                hintBox.AddToClassList("hidden");
        }

        public override void OnEscape()
        {
            // On TV, Escape scrolls back to the top and focuses the finish-analysis button. On
            // other platforms it does nothing.
            if (TVControl)
            {
                scrollView.scrollOffset = Vector2.zero;
                Focus(finishAnalysisButton);
            }
        }

        public void Set(ActivitySummaryViewModel newViewModel, bool focusModeActive = false)
        {
            viewModel = newViewModel;
            // The controller must be initialised with the activity and session ids before the
            // section setters below, because their callbacks call into it.
            controller!.Init(viewModel.ActivityLocalId, viewModel.TrainingSessionId);
            
            // Each concrete view model shows its own sections. Any other type throws before the
            // shared sections are filled.
            switch (viewModel)
            {
                case RouteActivitySummaryViewModel route:
                    // The table loads without being awaited, so Set goes on while its rows arrive.
                    SetFlyByRidersTable(route.FlyByRiders).AsyncCall();
                    SetRouteSegments(route.RouteSegments);
                    break;
                case WorkoutActivitySummaryViewModel workout:
                    SetWorkoutGraph(workout.Workout, workout.WorkoutEffort, workout.FtpTestResult, (float)workout.UserSnapshot.WeightInKg, (float)workout.UserSnapshot.Ftp);
                    
                    // The execution summary is skipped for FTP tests, control workouts and when no
                    // execution data exists.
                    if (!workout.Workout.IsFtpTest && !workout.Workout.IsControlWorkout && workout.WorkoutExecution != null)
                        SetWorkoutExecution(workout.WorkoutExecution);
                    break;
                case EventActivitySummaryViewModel e:
                    controller.SetEventId(e.Event.EventSessionGuid);
                    if (e.HasLeaderboard)
                        SetEventLeaderboard(e.Leaderboard).AsyncCall();
                    if (e.HasFlyByRiders)
                        SetFlyByRidersTable(e.FlyByRiders).AsyncCall();
                    SetRouteSegments(e.RouteSegments);
                    SetEventRoutePreview(e.Route.RouteOverview);
                    break;
                default:
                    throw new ArgumentException("Unknown activity type");
            }

            // Title and training-type tag are upper-cased for display.
            title.text = viewModel.Title.ToUpper();
            activityTypeTag.text = viewModel.TrainingTypeTag.ToUpper();
            startTime.text = viewModel.StartTime.ToString("d.M.yyyy – HH:mm");

            uploadInfo.Set(
                () => controller.ShowActivityOnRidersPortal().AsyncCall(),
                RetryFailedUpload);
            mainValues.Set(viewModel.EarnedExperience, viewModel.EarnedCoins, viewModel.Stats);
            powerZones.Set(viewModel.PowerZones);
            heartRateZones.Set(viewModel.HeartRateZones);
            secondaryValues.Set(viewModel.Stats);
            insightsWidget.Set(viewModel.Insights, () => { controller.ShowActivityOnRidersPortal().AsyncCall(); });
            lapsTable.Set(viewModel.Laps, () => { controller.ShowActivityOnRidersPortal().AsyncCall(); });

            // Snapshots are hidden in focus mode, and the box is filled only when it is visible.
            SetSnapshots(focusModeActive);

            // ReScan runs after every section's visibility is settled. ShowOverlays then waits for
            // the screen to be on the stack by itself.
            ReScan();
            ShowOverlays();
            // Reset last, so progress from a view model shown before does not carry over.
            percentOfPageScrolled = 0.0f;
        }

        protected override VisualElement? GetTooltipContent(string key, VisualElement target)
        {
            // The power zones are asked before the heart-rate zones. The first non-null content
            // wins, and the base handles keys neither of them claims.
            foreach (var zonesOverview in new[] { powerZones, heartRateZones })
            {
                var visualElement = zonesOverview.GetTooltipContent(key, target, GetTooltipAsset);
                if (visualElement != null)
                    return visualElement;
            }

            return base.GetTooltipContent(key, target);
        }

        public void UpdateUploadInfo(ActivityUploadState newState)
        {
            uploadInfo.Update(newState);
        }

        public void SetSnapshots(bool focusModeActive = false)
        {
            snapshotPreviewBox.SetDisplay(!focusModeActive);
            if (!focusModeActive)
                snapshotPreviewBox.Set(controller!.GetUploadedSnapshots);
        }

        public void ToggleFtp()
        {
            workoutGraph.ToggleFtp();
        }

        public void SelectSnapshots(IEnumerable<string> snapshots)
        {
            snapshotPreviewBox.UpdateSelectedImages(snapshots);
        }

        /// <summary>
        /// Starts the re-upload without waiting and moves focus to the first "value-item" inside
        /// the main values.
        /// </summary>
        void RetryFailedUpload() 
        {
            controller!.ReUploadAction().AsyncCall();
            Focus(mainValues.Root.Q(null, "value-item"));
        }

        async Task SetFlyByRidersTable(ActivitySummaryFlyByRidersViewModel riders)
        {
            flybyRidersTable.SetDisplay(true);
            await flybyRidersTable.Set(riders, controller!.IdentifyFriendsInFlyByRiders, controller.SendFriendRequest);

            // The screen may have been closed while the rows loaded. A detached root has no panel,
            // so ReScan is skipped then.
            if (root.panel is null)
                return;            
            ReScan();
        }

        void SetWorkoutExecution(ActivitySummaryWorkoutExecutionViewModel model)
        {
            workoutExecutionSummary.SetDisplay(true);
            workoutExecutionSummary.Set(model);

            if (root.panel is null)
                return;
            ReScan();
        }

        async Task SetEventLeaderboard(ActivitySummaryEventLeaderboardViewModel leaderboard)
        {
            eventLeaderboard.SetDisplay(true);
            await eventLeaderboard.Set(leaderboard, controller!.IdentifyFriendsInEventLeaderboard, () => { controller.ShowLeaderboardOnRidersPortal().AsyncCall(); }, controller.SendFriendRequest);
            
            if (root.panel is null)
                return;            
            ReScan();
        }

        /// <summary>
        /// A failure while building the segments is logged and the section is hidden, so Set can go
        /// on filling the other sections.
        /// </summary>
        void SetRouteSegments(ActivitySummaryRouteSegmentsViewModel routeSegments)
        {
            routeSegmentsSummary.SetDisplay(true);
            try
            {
                routeSegmentsSummary.Set(routeSegments,
                    s => { Controller!.ShowSegmentLeaderboardOnRidersPortal(viewModel!.Route.Id, s).AsyncCall(); });
            }
            catch (Exception e)
            {
                Log.Error(e, "Route segments summary failed to display: " + e.Message);
                routeSegmentsSummary.SetDisplay(false);
            }
        }

        void SetWorkoutGraph(Backend.Workout.Model.WorkoutDetail workout, Backend.Workout.Model.WorkoutRunEffortData workoutEffort, ActivitySummaryFtpTestViewModel ftpTestResult, float weight, float ftp)
        {
            workoutGraph.SetDisplay(true);
            workoutGraph.Set(workout, workoutEffort, ftpTestResult, weight, ftp);
        }

        void SetEventRoutePreview(Backend.Route.Model.RouteOverview routeOverview)
        {
            eventRoutePreview.SetDisplay(true);
            eventRoutePreview.Set(routeOverview);
        }

        async void ShowOverlays()
        {
            // Overlays are pushed only after the controller reports this screen is on the stack.
            // Otherwise they could be placed under it.
            await controller!.ScreenPushedToStackTask;
            // A screen that is not on top is only logged, and the overlays are still attempted.
            if (root.panel is null || !IsOnTop)
            {
                Log.Error("For some reason the screen is not on top");
            }
            
            // All three overlays are attempted, and each may push its own screen. The scroll hint
            // runs only if none was shown.
            var buttonsOverlayShown = ShowButtonsOverlay();
            var ratingOverlayShown = ShowRating();
            var recordsOverlayShown = ShowRecordsOverlay();

            if (!buttonsOverlayShown && !ratingOverlayShown && !recordsOverlayShown)
                ShowScrollHint().AsyncCall();
        }

        bool ShowRecordsOverlay()
        {
            // Nothing is shown when the record list is null or empty.
            if (viewModel!.AchievedRecords is null || viewModel.AchievedRecords.Count == 0)
                return false;

            // Route and workout summaries supply a route overview, and any other type (events
            // included) passes null.
            var routeOverview = viewModel switch
            {
                RouteActivitySummaryViewModel route => route.Route.RouteOverview,
                WorkoutActivitySummaryViewModel workout => workout.Route.RouteOverview,
                _ => null
            };
            controller!.TryTriggerPersonalRecordsSnapshot(viewModel.AchievedRecords, routeOverview).AsyncCall();

            personalRecordsScreen = UitkScreensManager.Instance.InstantiateScreen<PersonalRecordsScreen>();
            personalRecordsScreen.SetData(viewModel.AchievedRecords);
            Screens.Push(personalRecordsScreen);
            return true;
        }

        /// <summary>
        /// Only TV has this overlay. The finish-analysis button stays invisible while the overlay
        /// is up, and comes back when the overlay reports AnalyzeSummaryAction.
        /// </summary>
        bool ShowButtonsOverlay()
        {
            if (!TVControl)
                return false;

            var overlay = UitkScreensManager.Instance.InstantiateScreen<ActivitySummaryTvOverlayScreen>();
            overlay.CloseSummaryAction = Close;
            overlay.AnalyzeSummaryAction += () =>
            {
                finishAnalysisButton.visible = true;
            };
            Screens.Push(overlay);
            finishAnalysisButton.visible = false;
            return true;
        }

        bool ShowRating()
        {
            // Returns false when there is no view model or the route is not a video route.
            if (!viewModel?.Route.IsVideoRoute ?? true)
                return false;

            // If only control workout then nothing to show
            if (viewModel is WorkoutActivitySummaryViewModel)
                return false;

            RatingScreen? overlay = null;
            if (viewModel is RouteActivitySummaryViewModel or EventActivitySummaryViewModel)
            {
                // A route with unknown rated status counts as rated, so no rating screen opens.
                if (!(viewModel.Route?.WasAlreadyRatedByCurrentUser ?? true))
                {
                    overlay = UitkScreensManager.Instance.InstantiateScreen<RatingScreen>();
                    overlay.Set(viewModel.Route!);
                }
            }
            else
            {
                Log.Error("Unknown activity type {view-model-type}", viewModel?.GetType()?.Name);
            }

            if (overlay == null)
                return false;

            Screens.Push(overlay);
            return true;
        }

        /// <summary>
        /// Not used on TV. After 2 s, the hint appears only if the screen is still attached and on
        /// top and under 10% of the page has been scrolled.
        /// </summary>
        public async Task ShowScrollHint()
        {
            if (TVControl)
                return;
            
            await Task.Delay(2000);
            if (root.panel is null || !IsOnTop || percentOfPageScrolled >= 0.1)
                return;

            hintBox.RemoveFromClassList("hidden");
            // The same three conditions are checked again every second, before each icon
            // animation, so the loop stops once the user scrolls or the screen goes away.
            while (root.panel is not null && IsOnTop && percentOfPageScrolled < 0.1)
            {
                await Task.Delay(1000);
                if (root.panel is null || !IsOnTop || percentOfPageScrolled >= 0.1)
                    return;
                await AnimateIcon(hintIcon);
            }
        }

        private async Task AnimateIcon(VisualElement icon)
        {
            // Completed when the icon finishes its last phase.
            var tsc = new TaskCompletionSource<bool>();
            
            void OnIconTransitionComplete(TransitionEndEvent e)
            {
                // Only transitions of "top" advance the phases. The chain is phase1 → phase2 →
                // phase3 → no class, and the last step unregisters the handler and completes the
                // task.
                if (!e.stylePropertyNames.Contains("top")) // ignore e.g. 'opacity' event
                    return;
                
                if (icon.ClassListContains("phase1"))
                {
                    icon.AddToClassList("phase2");
                    icon.RemoveFromClassList("phase1");
                }
                else if (icon.ClassListContains("phase2"))
                {
                    icon.AddToClassList("phase3");
                    icon.RemoveFromClassList("phase2");
                }
                else if (icon.ClassListContains("phase3"))
                {
                    icon.RemoveFromClassList("phase3");
                    icon.UnregisterCallback<TransitionEndEvent>(OnIconTransitionComplete);
                    tsc?.SetResult(true);
                }
            }

            // Adding phase1 after registering starts the first transition, so its end event cannot
            // be missed.
            icon.RegisterCallback<TransitionEndEvent>(OnIconTransitionComplete);
            icon.AddToClassList("phase1");
            // The 10 s delay keeps the hint loop from waiting forever if a transition never ends,
            // for example when styles leave "top" unchanged.
            await Task.WhenAny(tsc.Task, Task.Delay(10000));
        }
    }
}
