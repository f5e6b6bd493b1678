/*
 * Shows an overlay after a ride that lists the route just ridden and the recommended routes or
 * workouts as tiles, and reports the rider's choice through the public callbacks. LoadViews caches
 * the elements and tile templates and strips placeholder content, so it has to run before Init
 * fills the screen. Init publishes the dialog to the companion app, builds the header and progress
 * row, adds the current route tile, and then ShowChoices adds the recommendations and turns on
 * interaction. Tile clicks, the end button and companion-app dialog actions all lead to the same
 * private handlers, which send an analytics event and invoke the matching callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Training.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Caliburn.Micro;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.RideNext
{
    public class RideNextScreen : UitkScreen, IScaling<DashboardScaling>, IHandle<CompAppActionMessage<CompAppDialogActionData>>
    {
        public override string AnalyticName => "ride-next";

        public Action OnEnd { get; set; }
        public Action OnRideAgain { get; set; }
        /// <summary>
        /// Receives the chosen route id.
        /// </summary>
        public Action<int> OnRideRoute { get; set; }
        /// <summary>
        /// Receives the workout id first and its route id second, in the order RideNextWorkout
        /// passes them.
        /// </summary>
        public Action<int, int> OnRideWorkout { get; set; }

        /// <summary>
        /// Resolved in Awake; every use goes through a null-conditional call, so a missing provider
        /// only skips the companion-app updates.
        /// </summary>
        private ISignalRAppStateProvider signalRAppStateProvider;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;

            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
        }
        
        private VisualElement background;
        private VisualTreeAsset routeAsset;
        private VisualTreeAsset workoutAsset;
        private VisualElement contentList;
        private Button endRideButton;
        private RemoteImage titleIcon;
        private Label title;
        private VisualElement progress;
        private VisualElement progressList;
        private Label progressText;

        protected override void LoadViews()
        {
            base.LoadViews();

            endRideButton = root.AssertQ<Button>("EndButton");
            contentList = root.AssertQ<ScrollView>().AssertQ("ContentList");
            VisualElement header = root.AssertQ("Header");
            titleIcon = header.AssertQ("Titles").AssertQ<RemoteImage>("Icon");
            title = header.AssertQ("Titles").AssertQ<Label>("Title");
            progress = header.AssertQ("Progress");
            progressList = progress.AssertQ("ProgressElements");
            progressText = progress.AssertQ<Label>("Text");
            routeAsset = root.AssertQ("RouteRideNextTile").GetTemplate();
            workoutAsset = root.AssertQ("WorkoutRideNextTile").GetTemplate();

            // There is a single row already present in the progress list, just clear it.
            progressList.Clear();

            endRideButton.clicked += EndRide;
            
            // Focusing the end button passes null, which matches no tile, so every tile collapses;
            // this does nothing until ShowChoices sets allowInteraction.
            endRideButton.RegisterCallback<FocusEvent>(_ =>
            {
                ExpandTile(null);
            });
            
            // Drops every design-time child of the list except the header. ToList takes a snapshot
            // first, so removing elements does not change the collection being enumerated.
            contentList.Children()
                    .ToList()
                    .Where(x => !x.ClassListContains("header"))
                    .ForEach(x => x.RemoveFromHierarchy());

            background = root.AssertQ<VisualElement>("ScreenBackground");
        }

        public void Init(RideNextRecommendationViewModel data, bool showOpaqueBackground = false)
        {
            signalRAppStateProvider?.SetTrainingSessionDialog(
                AppTrainingSessionDialogType.RideNextDialog,
                DialogDataFactory.CreateRideNextDialogData(data));

            title.text = data.Title.ToUpperInvariant();
            titleIcon.Url = data.IconUrl;
            rideNextMode = data.RideNextMode;

            // A missing contract or a target below 1 hides the progress row and builds none of its
            // elements.
            if (data.ProgressContract is null || data.ProgressContract.Target < 1)
            {
                progress.SetDisplay(false);
            }
            else
            {
                // For example, with Target 5 and completedSteps 3, elements 1 to 3 get the filled
                // class, 4 and 5 stay empty, and the text reads 3/5 with the /5 part coloured.
                int completedSteps = data.WasTrainingModified
                        ? data.ProgressContract.CurrentOnModifiedRide
                        : data.ProgressContract.Current;
                
                progress.SetDisplay(true);
                // highlight however many rides the user have already done
                for (int i = 0; i < data.ProgressContract.Target; i++)
                {
                    VisualElement element = new VisualElement
                    {
                        name = $"ProgressElement{i + 1}"
                    };
                    element.AddToClassList("progress-element");
                    element.EnableInClassList("filled", i < completedSteps);
                    
                    progressList.Add(element);
                }
                
                progressText.text = $"{completedSteps}<color=#B1AFC2>/{data.ProgressContract.Target}</color>";
            }

            if (showOpaqueBackground)
            {
                // ClearClassList removes every class the background had, so background-image is
                // its only class afterwards.
                background.ClearClassList();
                background.AddToClassList("background-image");
            }
            
            // add the current route
            RouteTileViewModel currentDaysRouteModel = new RouteTileViewModel(data.CurrentRoute);
            // This tile is always tiles[0], and because it is created with the Again type, its
            // click goes to RideAgain.
            RouteRideNextTile currentDaysRoute = AddRouteTile(currentDaysRouteModel, data.IconUrl, RideNextButtonType.Again);
            currentDaysRoute.Expanded = true;
            currentDaysRoute.ExtraMargin = true;

            currentDaysRoute.HideTags();

            // Only this exact combination skips the done-tag animation; in every other case
            // ShowChoices runs from the animation callback, after Init has returned.
            if (
                data.RideNextMode == RideNextMode.RideLater && 
                data.WasTrainingModified && 
                !data.CurrentRouteCompletedBefore)
            {
                // in this mode we don't have to animate the tag, we can show it directly
                ShowChoices(data);
            }
            else
            {
                // animate the tag animation, and then show the choices
                currentDaysRoute.AnimateDoneTag(() => ShowChoices(data));
            }
            
            // When the tag animates, this rescan sees only the current route tile; ShowChoices
            // rescans again if it adds more tiles.
            ReScan();
        }

        private readonly List<RideNextTile> tiles = new List<RideNextTile>();
        /// <summary>
        /// Stays false until ShowChoices runs, so ExpandTile ignores expand requests and end-button
        /// focus while the done tag is still animating.
        /// </summary>
        private bool allowInteraction;

        private void ShowChoices(RideNextRecommendationViewModel data)
        {
            // add the recommended items
            foreach (BaseTileViewModel recommendedItem in data.RecommendedItems)
            {
                // Only the first recommendation is offered as Recommended; every later one becomes
                // Normal.
                RideNextButtonType type = data.RecommendedItems.First() == recommendedItem
                        ? RideNextButtonType.Recommended
                        : RideNextButtonType.Normal;

                // An item of an unsupported type is logged and gets no tile, so indexes in tiles
                // can differ from indexes in RecommendedItems.
                switch (recommendedItem)
                {
                    case RouteTileViewModel routeViewModel:
                        AddRouteTile(routeViewModel, data.IconUrl, type);
                        break;
                    case WorkoutTileViewModel workoutViewModel:
                        AddWorkoutTile(workoutViewModel, data.IconUrl, type);
                        break;
                    default:
                        Log.Error($"{nameof(RideNextRecommendationViewModel)} item is of unsupported type {{type}}", recommendedItem.GetType().Name);
                        break;
                }
            }

            // A count of 1 means no recommendation tile was added (for example, an empty list), so
            // the current route stays expanded.
            if (tiles.Count == 1)
            {
                tiles[0].ExtraMargin = false;
                allowInteraction = true;
            }
            else
            {
                // Collapses the current route and expands the first recommendation tile that was
                // actually added, then moves focus to its button.
                tiles[0].ExtraMargin = false;
                tiles[0].Expanded = false;
                tiles[1].Expanded = true;
                allowInteraction = true;
                
                ReScan();
                
                Focus(tiles[1].Button);
            }
        }

        private RouteRideNextTile AddRouteTile(RouteTileViewModel data, string challengeBadgeUrl, RideNextButtonType buttonType)
        {
            RouteRideNextTile tile = new RouteRideNextTile(
                    routeAsset.CloneTree(),
                    data,
                    challengeBadgeUrl, 
                    buttonType);

            // The Again handler discards the analytics action it receives; any other tile passes
            // it through, so a click and a companion-app accept are recorded differently.
            tile.Clicked += buttonType == RideNextButtonType.Again
                    ? _ => RideAgain()
                    : t => RideNextRoute(t, data.RouteId);
            
            tiles.Add(tile);
            contentList.Add(tile.Root);
            // The lambda captures this tile, so ExpandTile expands it and collapses all the
            // others.
            tile.ExpandRequested += () => ExpandTile(tile);

            return tile;
        }

        private WorkoutRideNextTile AddWorkoutTile(WorkoutTileViewModel data, string challengeBadgeUrl, RideNextButtonType buttonType)
        {
            WorkoutRideNextTile tile = new WorkoutRideNextTile(
                    workoutAsset.CloneTree(),
                    data,
                    challengeBadgeUrl,
                    buttonType);
            
            tile.Clicked += buttonType == RideNextButtonType.Again
                    ? _ => RideAgain()
                    : t => RideNextWorkout(t, data.Id, data.RouteId);
            
            tiles.Add(tile);
            contentList.Add(tile.Root);
            tile.ExpandRequested += () => ExpandTile(tile);

            return tile;
        }

        /// <summary>
        /// Sets Expanded on every tile, and it is true only for the tile passed in; passing null
        /// collapses them all.
        /// </summary>
        private void ExpandTile(RideNextTile tile)
        {
            if (!allowInteraction)
            {
                return;
            }

            // Uses reference comparison, so at most one tile can end up expanded.
            tiles.ForEach(t => t.Expanded = tile == t);
        }

        /// <summary>
        /// Builds a vertical loop. With 3 tiles, Down from the end button goes to tiles[0], Down
        /// from tiles[2] goes back to the end button, and Up goes the reverse way. Left and Right
        /// are cleared everywhere.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = endRideButton;

            // set up navigation for the end ride button (vertical)
            endRideButton.Navigation(navigation)
                         .Up(tiles.LastOrDefault()?.Button)
                         .Down(tiles.FirstOrDefault()?.Button)
                         .Left(null)
                         .Right(null);

            // set up navigation for the tiles (vertical)
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].Button.Navigation(navigation)
                        .Up(i == 0 ? endRideButton : tiles[i-1].Button)
                        .Down(i < tiles.Count - 1 ? tiles[i+1].Button : endRideButton)
                        .Left(null)
                        .Right(null);
            }
            
        }

        /// <summary>
        /// Escape only moves focus to the end button; it does not close the screen.
        /// </summary>
        public override void OnEscape()
        {
            Focus(endRideButton);
        }

        public override void Close()
        {
            // Withdraws the dialog from the companion app before the screen itself closes.
            signalRAppStateProvider?.CloseTrainingSessionDialog(AppTrainingSessionDialogType.RideNextDialog);
            
            base.Close();
        }

        private void RideAgain()
        {
            // Passes no id, so the analytics event carries no route or workout type.
            SendAnalytics(RideNextAnalyticsActionType.AcceptRideAgain);
            OnRideAgain?.Invoke();
        }

        private void RideNextRoute(RideNextAnalyticsActionType actionType, int routeId)
        {
            SendAnalytics(actionType, routeId);
            OnRideRoute?.Invoke(routeId);
        }
        
        private void RideNextWorkout(RideNextAnalyticsActionType actionType, int workoutId, int routeId)
        {
            // Analytics records only the workout id; the route id goes only to the callback.
            SendAnalytics(actionType, workoutId: workoutId);
            OnRideWorkout?.Invoke(workoutId, routeId);
        }
        
        private void EndRide()
        {
            SendAnalytics(RideNextAnalyticsActionType.DeclineViaClick);
            OnEnd?.Invoke();
        }

        /// <summary>
        /// Every event carries the current rideNextMode and is marked confirmed. A route id takes
        /// precedence over a workout id, and with neither, no type is set.
        /// </summary>
        private void SendAnalytics(RideNextAnalyticsActionType actionType, int? routeId = null, int? workoutId = null)
        {
            var collector = analyticsService
                            .CreateEventDataCollector<RideNextAnalyticsEventDataCollector>()
                            .WithAction(actionType)
                            .WithMode(rideNextMode)
                            .WithConfirmed(true);
                            
            if (routeId.HasValue)
            {
                collector = collector.WithRouteId(routeId.Value).WithType(RideNextType.Route);
            }
            else if (workoutId.HasValue)
            {
                collector = collector.WithWorkoutId(workoutId.Value).WithType(RideNextType.Workout);
            }

            // The send is started without awaiting, so the caller's callback runs right after it.
            collector.SendAsync().AsyncCall(); // Fire and forget
        }
        
        /// <summary>
        /// Messages for other dialog types are ignored. Cancel invokes OnEnd directly, without the
        /// decline analytics event that EndRide sends. Any action other than Cancel or Primary does
        /// nothing.
        /// </summary>
        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            var data = message?.Data;
            if (data == null || data.Type != AppTrainingSessionDialogType.RideNextDialog)
            {
                return;
            }

            switch (message.Data.Action)
            {
                case CompAppDialogActionType.Cancel:
                    OnEnd?.Invoke();
                    break;
                case CompAppDialogActionType.Primary:
                    if (message.Data.Data is RideNextDialogActionData rideNextDialogActionData)
                    {
                        // SelectedItemIndex is used directly as an index into tiles, where index 0
                        // is the current route tile (the ride-again tile).
                        var tile = tiles[rideNextDialogActionData.SelectedItemIndex];
                        // Runs the same handler as a click on that tile, but tags the event as
                        // accepted through the companion app.
                        tile?.Clicked.Invoke(RideNextAnalyticsActionType.AcceptViaCompApp);
                    }

                    break;
            }
        }
        
        /// <summary>
        /// This stays Ride until Init copies the mode from the data. It is included in every
        /// analytics event.
        /// </summary>
        private RideNextMode rideNextMode = RideNextMode.Ride;
    }
}
