/*
 * Holds the fixed strings that name content containers, request parameters, collection and search
 * type values and one collection slug. They are grouped into nested static classes by content
 * area, such as achievements, challenges, events, routes and workouts. Nothing here runs: every
 * member is a compile-time string constant, so callers simply read values such as
 * ContentConstants.Route.IdParam, with no setup or call order. Several nested classes declare a
 * member with the same name, such as IdParam or MenuContainerId, each with its own value, so only
 * the enclosing class name tells them apart.
 */
namespace SoldeTia.Bff.Model.Content
{
    /// <summary>
    /// Being const, each value is copied into every assembly that reads it when that assembly is
    /// compiled, so a changed string reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class ContentConstants
    {
        /// <summary>
        /// These three top-level ids have values that repeat their constant names, for example the
        /// string HeaderContainerId, while most ids further down drop the ContainerId suffix from
        /// the value.
        /// </summary>
        public const string HeaderContainerId = "HeaderContainerId";
        public const string ActionButtonsContainerId = "ActionButtonsContainerId";
        public const string DataTableContainerId = "DataTableContainerId";
        /// <summary>
        /// Here the name and the value differ: RouteProfileContainerId is the string RouteProfile,
        /// so searching for one spelling does not find the other.
        /// </summary>
        public const string RouteProfileContainerId = "RouteProfile";
        public const string RewardsSwimlaneContainerId = "RewardsSwimlane";

        // Errors
        public const string AddressNotSupportedErrorCode = "ContentAddressNotSupported";

        // params
        public const string SwimlaneIdParam = "swimlane-id";
        /// <summary>
        /// Parameter names are lowercase words joined by hyphens, unlike the PascalCase container
        /// ids; the two sort-settings names below share one prefix.
        /// </summary>
        public const string DashboardTabParam = "active-tab";
        public const string SortSettingsSortKeyParam = "sort-settings-sort-key";
        public const string SortSettingsSortOrderParam = "sort-settings-sort-order";

        /// <summary>
        /// Achievement holds one id parameter and eight container ids; seven of the ids, the grids,
        /// are a word followed by Achievements.
        /// </summary>
        public static class Achievement
        {
            // params
            public const string IdParam = "achievement-id";

            // containers
            public const string AchievementRewardSwimlaneContainerId = "AchievementReward";
            public const string CaloriesAchievementsGridContainerId = "CaloriesAchievements";
            public const string DistanceAchievementsGridContainerId = "DistanceAchievements";
            /// <summary>
            /// The constant says Elevation but the value says Ascent:
            /// ElevationAchievementsGridContainerId is the string AscentAchievements.
            /// </summary>
            public const string ElevationAchievementsGridContainerId = "AscentAchievements";
            public const string OutdoorAchievementsGridContainerId = "OutdoorAchievements";
            public const string DurationAchievementsGridContainerId = "DurationAchievements";
            public const string CountriesVisitedAchievementsGridContainerId = "CountriesVisitedAchievements";
            /// <summary>
            /// The value is CompletedWorkoutsAchievements, keeping the word order of the constant
            /// name rather than that of AchievementType.WorkoutsCompleted.
            /// </summary>
            public const string CompletedWorkoutsAchievementsGridContainerId = "CompletedWorkoutsAchievements";
        }

        /// <summary>
        /// Challenge holds one id parameter, challenge-id, and seven container ids, from the
        /// challenges menu to the nearest-achievements swimlane.
        /// </summary>
        public static class Challenge
        {
            // params
            public const string IdParam = "challenge-id";

            // containers
            public const string MenuContainerId = "ChallengesMenu";
            public const string RecommendedChallengesContainerId = "RecommendedChallenges";
            public const string UserChallengesContainerId = "UserChallenges";
            public const string AvailableChallengesContainerId = "AvailableChallenges";
            public const string CompletedChallengesContainerId = "CompletedChallenges";
            public const string TasksGridContainerId = "ChallengeTasks";
            public const string NearestAchievementsSwimlaneContainerId = "NearestAchievements";
        }

        /// <summary>
        /// This class has only an id parameter, club-challenge-id; the club challenges container id
        /// is declared under Social as ClubChallengesContainerId.
        /// </summary>
        public static class ClubChallenge
        {
            // params
            public const string IdParam = "club-challenge-id";
        }
        
        /// <summary>
        /// Collection mixes three kinds of value: two collection type names, two parameter names
        /// and one fixed collection slug.
        /// </summary>
        public static class Collection
        {
            // types
            public const string CollectionTypeWorkout = "Workout";
            /// <summary>
            /// Workout and Route here are the same strings as Search.WorkoutSearchType and
            /// Search.RouteSearchType, but they are separate constants, so changing one leaves the
            /// other unchanged.
            /// </summary>
            public const string CollectionTypeRoute = "Route";

            // params
            public const string CollectionSlugParam = "collection-slug";
            public const string CollectionTypeParam = "collection-type";

            // collections
            public const string LocalDownloadedRoutesCollectionSlug = "custom-local-downloaded-routes-slug";
        }

        /// <summary>
        /// Event holds two id parameters, one for an event and one for an invitation, and eight
        /// container ids.
        /// </summary>
        public static class Event
        {
            // param
            public const string IdParam = "event-id";
            public const string InvitationIdParam = "event-invitation-id";

            // container
            public const string MenuContainerId = "EventsMenu";
            public const string SydenorEventsContainerId = "SydenorEvents";
            public const string EventInvitationsContainerId = "EventInvitations";
            public const string JoinedEventsContainerId = "JoinedEvents";
            public const string OngoingEventsContainerId = "OngoingEvents";
            public const string UpcomingEventsContainerId = "UpcomingEvents";
            public const string CreateEventContainerId = "CreateEvent";
            /// <summary>
            /// Unlike the other event ids, this value keeps the suffix: the string is
            /// FeaturedEventsContainerId, not FeaturedEvents.
            /// </summary>
            public const string FeaturedEventsContainerId = "FeaturedEventsContainerId";
        }

        public static class Friends
        {
            public const string OnlineFriendsGridContainerId = "OnlineFriends";
            public const string OfflineFriendsGridContainerId = "OfflineFriends";
        }

        /// <summary>
        /// All four container id values here begin with GlobalChallenge, and the id parameter
        /// begins with global-challenge.
        /// </summary>
        public static class GlobalChallenge
        {
            // params
            public const string IdParam = "global-challenge-id";
            public const string FriendsOnlyParam = "friends-only";

            // containers
            public const string ProgressContainerId = "GlobalChallengeProgress";
            public const string StagesContainerId = "GlobalChallengeStages";
            public const string SpecialRewardContainerId = "GlobalChallengeSpecialReward";
            public const string LeaderboardContainerId = "GlobalChallengeLeaderboard";
        }

        /// <summary>
        /// Every Home container value starts with HomeTab except the menu, which is HomeMenu, so
        /// Home.RecommendedRoutesContainerId is HomeTabRecommendedRoutes while
        /// Route.RecommendedRoutesContainerId is RecommendedRoutes.
        /// </summary>
        public static class Home
        {
            // containers
            public const string MenuContainerId = "HomeMenu";
            public const string FeaturedContentContainerId = "HomeTabFeaturedContent";
            public const string MyActivitiesContentContainerId = "HomeTabMyActivitiesContent";
            public const string ContentShuffleContainerId = "HomeTabContentShuffle";
            public const string TrainingPlansContainerId = "HomeTabTrainingPlans";
            public const string ChallengesContainerId = "HomeTabChallenges";
            public const string RecommendedWorkoutsContainerId = "HomeTabRecommendedWorkouts";
            public const string RecommendedRoutesContainerId = "HomeTabRecommendedRoutes";
            public const string EventsContainerId = "HomeTabEvents";
            public const string WeightLossCustomTrainingPlansContainerId = "HomeTabWeightLossCustomTrainingPlans";
            public const string PersonalizedContentContainerId = "HomeTabPersonalizedContent";
        }

        /// <summary>
        /// The container ids here all begin with LongTermChallenge and both parameters begin with
        /// long-term-challenge.
        /// </summary>
        public static class LongTermChallenge
        {
            // params
            public const string IdParam = "long-term-challenge-id";
            public const string RouteFromLongTermChallengeParam = "long-term-challenge-route";

            // containers
            public const string MapContainerId = "LongTermChallengeMap";
            public const string ProgressContainerId = "LongTermChallengeProgress";
            public const string UpgradeContainerId = "LongTermChallengeUpgrade";
        }

        /// <summary>
        /// NewContentTab has no parameters; each of its five ids starts with New.
        /// </summary>
        public static class NewContentTab
        {
            // container
            public const string NewRoutesContainerId = "NewRoutes";
            public const string NewWorkoutsContainerId = "NewWorkouts";
            public const string NewChallengesContainerId = "NewChallenges";
            public const string NewTrainingPlansContainerId = "NewTrainingPlans";
            public const string NewAvatarPartItemsContainerId = "NewAvatarPartItems";
        }

        /// <summary>
        /// Route holds two parameters, a route id and a segment id, and eleven container ids.
        /// </summary>
        public static class Route
        {
            // params
            public const string IdParam = "route-id";
            public const string SegmentIdParam = "segment-id";

            // containers
            public const string MenuContainerId = "RoutesMenu";
            public const string FeaturedRoutesContainerId = "FeaturedRoutes";
            public const string RecommendedRoutesContainerId = "RecommendedRoutes";
            public const string TrendingRoutesContainerId = "TrendingRoutes";
            /// <summary>
            /// The value spells Ironman with a lowercase m while the constant name has IronMan; the
            /// same applies to Workout.IronManWorkoutsContainerId.
            /// </summary>
            public const string IronManRoutesContainerId = "IronmanRoutes";
            public const string LatestOfficialRoutesContainerId = "LatestOfficialRoutes";
            public const string BestUgcRoutesContainerId = "BestUgcRoutes";
            /// <summary>
            /// Route and Workout each declare a GlobalCollectionsContainerId; the values differ,
            /// RouteGlobalCollections here and WorkoutGlobalCollections there.
            /// </summary>
            public const string GlobalCollectionsContainerId = "RouteGlobalCollections";
            public const string RouteAlternativesContainerId = "RouteAlternatives";
            public const string RouteSegmentsContainerId = "RouteSegments";
            public const string VideoContainerId = "RouteVideo";
        }

        /// <summary>
        /// Search holds three parameter names and six search type values; the type values are
        /// single PascalCase words, not hyphenated like the parameters.
        /// </summary>
        public static class Search
        {
            // params
            public const string SearchTypeParam = "search-screen-type";
            public const string FilterAuthorByFirebaseUidInSearchParam = "filter-author-fuid";
            public const string WorkoutToSelectRouteForInSearchParam = "workout-selection-id";

            // Values
            public const string RouteSearchType = "Route";
            public const string WorkoutSearchType = "Workout";
            public const string EventSearchType = "Event";
            public const string ChallengeSearchType = "Challenge";
            public const string ClubSearchType = "Club";
            public const string CommunitySearchType = "Community";
        }

        /// <summary>
        /// Social keeps its parameter names in the two nested classes Club and Community, so a club
        /// id parameter is read as Social.Club.IdParam; the members of Social itself are only
        /// container ids.
        /// </summary>
        public static class Social
        {
            // Containers
            public const string UserGroupsContainerId = "UserGroups";
            public const string ClubsContainerId = "Clubs";
            public const string CommunitiesContainerId = "Communities";
            public const string GetStartedContainerId = "GetStarted";
            public const string ClubChallengesContainerId = "ClubChallenges";
            // Params
            public static class Club
            {
                public const string IdParam = "club-id";
            }
            public static class Community
            {
                public const string IdParam = "community-id";
            }
        }

        public static class TrainingPlan
        {
            // params
            public const string NameParam = "training-plan-name";
            public const string IdParam = "training-plan-id";
            public const string BlockWorkoutIdsParam = "training-plan-block-workout-ids";

            // containers
            public const string LatestOfficialTrainingPlansContainerId = "LatestOfficialTrainingPlans";
            public const string WorkoutsContainerId = "TrainingPlanWorkouts";
        }

        /// <summary>
        /// Workout holds two parameters and twelve container ids; TrainingPlansContainerId here is
        /// TrainingPlans, distinct from Home's HomeTabTrainingPlans.
        /// </summary>
        public static class Workout
        {
            // params
            public const string IdParam = "workout-id";
            public const string FromInactiveTrainingPlanParam = "workout-from-inactive-training-plan";

            // containers
            public const string MenuContainerId = "WorkoutMenu";
            public const string ChartContainerId = "WorkoutDetailChart";
            public const string AlternativesContainerId = "WorkoutAlternatives";
            public const string TopContentContainerId = "WorkoutsTopContent";
            public const string GlobalCollectionsContainerId = "WorkoutGlobalCollections";
            public const string TrendingWorkoutsContainerId = "TrendingWorkouts";
            public const string IronManWorkoutsContainerId = "IronmanWorkouts";
            public const string LatestOfficialWorkoutsContainerId = "LatestOfficialWorkouts";
            public const string ExternalIntegrationsContainerId = "ExternalIntegrations";
            public const string WorkoutsUploadContainerId = "WorkoutsUpload";
            /// <summary>
            /// The value is ExternalIntegrationWorkouts, close to ExternalIntegrations above yet a
            /// different string.
            /// </summary>
            public const string ConnectedExternalIntegrationContainerId = "ExternalIntegrationWorkouts";
            public const string TrainingPlansContainerId = "TrainingPlans";
        }
    }
}
