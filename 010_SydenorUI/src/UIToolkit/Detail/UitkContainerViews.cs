/*
 * Turns each content container into the UI Toolkit view that renders it, using one scene instance
 * that holds the layout assets. The static CreateFromContainer forwards to the instance that Awake
 * stores, so Awake must have run before the first call. CreateContainerView picks the view class
 * from the container's runtime type, including its generic view model type. GetElementFor clones
 * the layout asset whose name equals that view class name and sets its spacing. Containers without
 * a matching arm get the placeholder returned by NotImplementedDetailContainer.
 */
using System;
using System.Linq;
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event.Content.Container;
using Sydenor.Backend.Event.Invitation.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.LongTermChallenge.Content.Container;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Social.Content.Container;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.Backend.Workout.Content.Container;
using Sydenor.Backend.Workout.ControlWorkout.Model;
using Sydenor.Backend.Workout.Model;
using PeldaRia.UI.Controller;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class UitkContainerViews : MonoBehaviourWithLog
    {
        /// <summary>
        /// Set once in Awake. Static callers reach the assets through it without holding a
        /// reference.
        /// </summary>
        private static UitkContainerViews instance;

        /// <summary>
        /// Each asset's name must equal the view class name exactly. For example,
        /// TrainingPlanHeader needs an asset named "TrainingPlanHeader". If two assets share a
        /// name, the first in array order is used.
        /// </summary>
        [SerializeField] private VisualTreeAsset[] containerAssets;

        /// <summary>
        /// A null container throws ArgumentNullException. If called before Awake, instance is null
        /// and the call fails.
        /// </summary>
        public static DetailContainerScript CreateFromContainer(IContentContainer container)
        {
            if (container == null) throw new ArgumentNullException(nameof(container));
            return instance.CreateContainerView(container);
        }

        private DetailContainerScript CreateContainerView(IContentContainer container)
        {
            // Arms are tested from top to bottom and the first match wins. Matching is on the
            // closed generic type, so a header container for routes and one for workouts reach
            // different views. Both event button view models are rendered by EventButtons from the
            // same asset. The fallback arm clones no asset from containerAssets.
            return container switch
            {
                DetailPageHeaderContainer<RouteHeaderViewModel> routeHeader =>
                    new RouteHeader(GetElementFor<RouteHeader>(), routeHeader),
                DetailPageButtonsContainer<RouteButtonsViewModel> routeButtons =>
                    new RouteButtons(GetElementFor<RouteButtons>(), routeButtons),
                DetailPageRouteProfileContainer<RouteProfileViewModel> routeProfileContainer =>
                    new RouteGraph(GetElementFor<RouteGraph>(), routeProfileContainer),
                DetailPageDataTableContainer<RouteTableViewModel> routeData =>
                    new RouteTable(GetElementFor<RouteTable>(), routeData),

                DetailPageHeaderContainer<WorkoutHeaderViewModel> workoutHeader =>
                    new WorkoutHeader(GetElementFor<WorkoutHeader>(), workoutHeader),
                DetailPageButtonsContainer<WorkoutButtonsViewModel> workoutButtons =>
                    new WorkoutButtons(GetElementFor<WorkoutButtons>(), workoutButtons),
                DetailPageDataTableContainer<WorkoutTableViewModel> workoutData =>
                    new WorkoutTable(GetElementFor<WorkoutTable>(), workoutData),
                DetailPageDataGraphContainer< WorkoutChartViewModel > workoutChart =>
                    new WorkoutGraph(GetElementFor<WorkoutGraph>(), workoutChart),

                DetailPageHeaderContainer<SlopeControlWorkoutHeaderViewModel> workoutHeader =>
                    new SlopeControlWorkoutHeader(GetElementFor<SlopeControlWorkoutHeader>(), workoutHeader),
                DetailPageButtonsContainer<SlopeControlWorkoutButtonsViewModel> workoutButtons =>
                    new SlopeControlWorkoutButtons(GetElementFor<SlopeControlWorkoutButtons>(), workoutButtons),
                
                DetailPageHeaderContainer<PowerControlWorkoutHeaderViewModel> workoutHeader =>
                    new PowerControlWorkoutHeader(GetElementFor<PowerControlWorkoutHeader>(), workoutHeader),
                DetailPageButtonsContainer<PowerControlWorkoutButtonsViewModel> workoutButtons =>
                    new PowerControlWorkoutButtons(GetElementFor<PowerControlWorkoutButtons>(), workoutButtons),
                
                DetailPageHeaderContainer<LongTermChallengeViewModel> header =>
                    new LongTermChallengeHeader(GetElementFor<LongTermChallengeHeader>(), header),
                DetailPageButtonsContainer<LongTermChallengeViewModel> buttons =>
                    new LongTermChallengeButtons(GetElementFor<LongTermChallengeButtons>(), buttons),
                LongTermChallengeMapContainer map =>
                    new LongTermChallengeMap(GetElementFor<LongTermChallengeMap>(), map),
                LongTermChallengeUpgradeContainer upgrade =>
                    new LongTermChallengeUpgrade(GetElementFor<LongTermChallengeUpgrade>(), upgrade),
                
                DetailPageHeaderContainer<GlobalChallengeHeaderViewModel> header =>
                    new GlobalChallengeHeader(GetElementFor<GlobalChallengeHeader>(), header),
                DetailPageButtonsContainer<GlobalChallengeButtonsViewModel> buttons =>
                    new GlobalChallengeButtons(GetElementFor<GlobalChallengeButtons>(), buttons),
                GlobalChallengeProgressContainer progress =>
                    new GlobalChallengeProgress(GetElementFor<GlobalChallengeProgress>(), progress),
                GlobalChallengeSpecialRewardContainer specialReward =>
                    new GlobalChallengeSpecialReward(GetElementFor<GlobalChallengeSpecialReward>(), specialReward),
                GlobalChallengeLeaderboardContainer leaderboard =>
                    new GlobalChallengeLeaderboard(GetElementFor<GlobalChallengeLeaderboard>(), leaderboard),
                
                DetailPageHeaderContainer<TrainingPlanHeaderViewModel> header =>
                    new TrainingPlanHeader(GetElementFor<TrainingPlanHeader>(), header),
                DetailPageButtonsContainer<TrainingPlanButtonsViewModel> buttons =>
                    new TrainingPlanButtons(GetElementFor<TrainingPlanButtons>(), buttons),
                
                DetailPageDataVideoContainer<VideoViewModel> videoData =>
                    new VideoPreview(GetElementFor<VideoPreview>(), videoData),
                DetailPageHeaderContainer<EventHeaderViewModel> eventHeader =>
                    new EventHeader(GetElementFor<EventHeader>(), eventHeader),
                DetailPageButtonsContainer<EventButtonsViewModel> eventButtons =>
                    new EventButtons(GetElementFor<EventButtons>(), eventButtons),
                DetailPageButtonsContainer<EventInvitationButtonsViewModel> eventButtons =>
                    new EventButtons(GetElementFor<EventButtons>(), eventButtons),
                
                
                DetailPageHeaderContainer<AchievementsScreenHeaderViewModel> header =>
                    new AchievementsHeader(GetElementFor<AchievementsHeader>(), header),
                DetailPageHeaderContainer<AchievementHeaderViewModel> header =>
                    new AchievementHeader(GetElementFor<AchievementHeader>(), header),
                
                DetailPageHeaderContainer<FriendsHeaderViewModel> header =>
                    new FriendsHeader(GetElementFor<FriendsHeader>(), header),
                NoFriendsContainer noFriends =>
                    new NoFriendsContent(GetElementFor<NoFriendsContent>(), noFriends),
                
                EventCreateContainer create =>
                    new EventCreate(GetElementFor<EventCreate>(), create),
                
                GetStartedContainer getStarted =>
                    new Sydenor.UI.UIToolkit.Social.GetStarted(GetElementFor<Sydenor.UI.UIToolkit.Social.GetStarted>(), getStarted),
                
                WorkoutUploadContainer getStarted =>
                    new WorkoutCreate(GetElementFor<WorkoutCreate>(), getStarted),

                SwimLaneContainer swimLane =>
                    new Swimlane(GetElementFor<Swimlane>(), swimLane),
                GridContainer grid =>
                    new TileGrid(GetElementFor<TileGrid>(), grid),
                
                DetailPageHeaderContainer<Backend.Challenge.Models.ChallengeHeaderViewModel> challengeHeader =>
                    new ChallengeHeader(GetElementFor<ChallengeHeader>(), challengeHeader),
                DetailPageButtonsContainer<Backend.Challenge.Models.ChallengeButtonsViewModel> challengeButtons =>
                    new ChallengeButtons(GetElementFor<ChallengeButtons>(), challengeButtons),
                
                _ => NotImplementedDetailContainer<IContentContainer>.GetForContainer(container),
            };
        }

        /// <summary>
        /// Clones a fresh tree on every call, so each view gets its own elements. A missing asset
        /// is logged and then throws ArgumentOutOfRangeException.
        /// </summary>
        private VisualElement GetElementFor<T>()
        {
            // typeof(T).Name is the bare class name without its namespace, so GetStarted matches
            // an asset named "GetStarted".
            var detailAsset = containerAssets.FirstOrDefault(a => a.name == typeof(T).Name);
            if (detailAsset == null)
            {
                Debug.LogError("no asset for " + typeof(T).Name);
                throw new ArgumentOutOfRangeException("No VisualTreeAsset with name " + typeof(T).Name + " found.");
            }

            var tree = detailAsset.CloneTree();
            // A flex shrink of 0 keeps the tree from being squeezed below its own height when the
            // parent column runs out of space.
            tree.style.flexShrink = 0;
            // RouteHeader and EventHeader get a 48 px bottom margin, and every other view gets 80
            // px. For example, a TrainingPlanHeader ends up 80 px above the next view.
            if (typeof(T) == typeof(RouteHeader) || typeof(T) == typeof(EventHeader))
            {
                tree.style.marginBottom = 48;
            }
            else
            {
                tree.style.marginBottom = 80;

            }
            return tree;
        }

        /// <summary>
        /// A second instance throws, and the first one stays registered.
        /// </summary>
        private void Awake()
        {
            if (instance != null) throw new InvalidOperationException("Creating more than one instance of UitkContainerViews singleton is not allowed.");
            instance = this;
        }
    }
}
