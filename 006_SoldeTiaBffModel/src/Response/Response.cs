/*
 * Defines the response shapes for routes, segments and leaderboards, search and sorting, training
 * insights and plans, calendar, users, virtual partners, weekly goals and workouts. No class here
 * has behaviour: each is a set of public get/set properties that a serializer fills, and larger
 * responses are built by nesting smaller ones. For example, a route detail holds segments, climbs
 * and video generations, and a workout detail holds a whole route detail. Reference-typed
 * properties are null unless an initializer is shown, and value-typed ones start at their default,
 * so an absent field reads as 0, false or MinValue unless the property is nullable.
 */
using System;
using System.Collections.Generic;

using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Extends the route summary with the fields a detail view needs: author, AR data, start point,
    /// slope, videos, segments and climbs, plus the caller's own record, rating and flags.
    /// </summary>
    [Serializable]
    public class RouteDetailContractData : RouteContractData
    {
        public CreatedByContractData CreatedBy { get; set; }
        /// <summary>
        /// RatingsCount is stored on its own and is not the size of any list here.
        /// </summary>
        public int RatingsCount { get; set; }
        public RouteArPropertiesContractData ArProperties { get; set; }
        public RouteLocationContractData StartLocation { get; set; }
        public RouteSlopeContractData Slope { get; set; }
        /// <summary>
        /// Each entry groups the videos and optical-flow files of one generation number, and the
        /// list is null when nothing sets it.
        /// </summary>
        public IReadOnlyList<VideoGenerationContractData> VideoGenerations { get; set; }
        public IReadOnlyList<string> PreviewVideoUrls { get; set; }
        public IReadOnlyList<RouteSegmentInfoContractData> Segments { get; set; }
        public IReadOnlyList<RouteClimbContractData> Climbs { get; set; }
        public IReadOnlyList<string> Collections { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// This is not nullable, so when nothing sets it the value is TimeSpan.Zero, the same as a
        /// zero-length record.
        /// </summary>
        public TimeSpan PersonalRecord { get; set; }
        public string GeometryJsonUrl { get; set; }
        /// <summary>
        /// This is nullable, so null is kept apart from any rating value, including 0.
        /// </summary>
        public int? UserRouteRating { get; set; }
        public bool IsFavourite { get; set; }
        public bool FromRideLater { get; set; }
        /// <summary>
        /// IsArRoute sits beside the ArProperties object, and nothing here ties the flag to
        /// ArProperties being null or set.
        /// </summary>
        public bool IsArRoute { get; set; }
    }

    /// <summary>
    /// Has the same distance, elevation, grade and category fields as RouteSegmentInfoContractData
    /// but no segment type.
    /// </summary>
    [Serializable]
    public class RouteClimbContractData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double StartPointDistanceMeters { get; set; }
        public double EndPointDistanceMeters { get; set; }
        /// <summary>
        /// DistanceMeters is stored rather than computed from the start and end distances, and
        /// nothing here checks that the three agree.
        /// </summary>
        public double DistanceMeters { get; set; }
        public double ElevationMeters { get; set; }
        public double AverageGrade { get; set; }
        public string ClimbCategory { get; set; }
    }

    /// <summary>
    /// Groups one generation number with its videos and optical-flow files; these are mutable
    /// lists, unlike the read-only lists on the route detail.
    /// </summary>
    [Serializable]
    public class VideoGenerationContractData
    {
        public int Generation { get; set; }
        public List<VideoContractData> Videos { get; set; }

        public List<OpticalFlowContractData> OpticalFlows { get; set; }
    }

    [Serializable]
    public class VideoContractData
    {
        public string Url { get; set; }
        public int Quality { get; set; }
        public long SizeBytes { get; set; }
        /// <summary>
        /// Frame rate is carried as text, so callers parse it before doing any arithmetic.
        /// </summary>
        public string Fps { get; set; }
        public bool IsPreview { get; set; }

        /// <summary>
        /// This is nullable, so null means no value was given, apart from 0.
        /// </summary>
        public double? OpticalFlowMaxCodedMagnitude { get; set; }
    }

    /// <summary>
    /// Carries the same URL, quality, size and frame-rate fields as a video, without the preview
    /// flag and magnitude.
    /// </summary>
    [Serializable]
    public class OpticalFlowContractData
    {
        public string Url { get; set; }
        public int Quality { get; set; }
        public long SizeBytes { get; set; }
        public string Fps { get; set; }
    }

    /// <summary>
    /// Average and maximum slope in percent, each a plain double with no range check.
    /// </summary>
    [Serializable]
    public class RouteSlopeContractData
    {
        public double AvgPercent { get; set; }
        public double MaxPercent { get; set; }
    }

    [Serializable]
    public class RouteArPropertiesContractData
    {
        public string ArFileUrl { get; set; }
        public int ArVersion { get; set; }
    }

    /// <summary>
    /// A single latitude/longitude pair as doubles; an unset instance holds 0,0.
    /// </summary>
    [Serializable]
    public class RouteLocationContractData
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// Pairs one segment's info with the efforts recorded on it.
    /// </summary>
    [Serializable]
    public class RouteSegmentContractData
    {
        public RouteSegmentInfoContractData Segment { get; set; }
        public List<RouteSegmentEffortContractData> Efforts { get; set; }
    }

    [Serializable]
    public class RouteSegmentInfoContractData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public RouteSegmentType Type { get; set; }
        public double StartPointDistanceMeters { get; set; }
        public double EndPointDistanceMeters { get; set; }
        public double DistanceMeters { get; set; }
        public double ElevationMeters { get; set; }
        public double AverageGrade { get; set; }
        public string ClimbCategory { get; set; }
    }

    /// <summary>
    /// One recorded effort on a segment: who rode it, how their avatar looked, the effort type and
    /// the time in seconds.
    /// </summary>
    [Serializable]
    public class RouteSegmentEffortContractData
    {
        public RouteSegmentEffortUserContractData User { get; set; }
        public RouteSegmentEffortAvatarSetupContractData AvatarSetup { get; set; }
        public RouteSegmentEffortType Type { get; set; }
        public double TimeInSeconds { get; set; }
        /// <summary>
        /// Timeseries comes as one string, and this model does not parse it.
        /// </summary>
        public string Timeseries { get; set; }
    }

    [Serializable]
    public class RouteSegmentEffortUserContractData
    {
        public string FirebaseUid { get; set; }
        public string Name { get; set; }
        public string ProfileImageUrl { get; set; }
        public double Ftp { get; set; }
        public double Weight { get; set; }
        public UserGender Gender { get; set; }
    }

    [Serializable]
    public class RouteSegmentEffortAvatarSetupContractData
    {
        public string PresetId { get; set; }
        public string PresetColor { get; set; }
        public List<AvatarPartContractData> Parts { get; set; }
    }

    /// <summary>
    /// Expected result on one segment: the user's position out of TotalCount, the friends beaten,
    /// and both the main and friends leaderboards with their titles.
    /// </summary>
    [Serializable]
    public class RouteSegmentExpectedResultContractData
    {
        public string SegmentId { get; set; }
        public int Position { get; set; }
        public int TotalCount { get; set; }
        public RouteSegmentLeaderboardGender LeaderboardGender { get; set; }

        /// <summary>
        /// These counts are kept apart from the lists, so TotalCountFriendsBeaten and
        /// TotalFriendLeaderboardCount need not equal the list lengths.
        /// </summary>
        public int TotalCountFriendsBeaten { get; set; }
        public List<RouteSegmentLeaderboardEntryContractData> FriendsBeaten { get; set; }

        public string LeaderboardTitle { get; set; }
        public List<RouteSegmentLeaderboardEntryContractData> Leaderboard { get; set; }

        public string FriendsLeaderboardTitle { get; set; }
        public List<RouteSegmentLeaderboardEntryContractData> FriendsLeaderboard { get; set; }
        public int TotalFriendLeaderboardCount { get; set; }
    }

    /// <summary>
    /// One leaderboard row, reused for the main board, the friends board and the friends-beaten
    /// list.
    /// </summary>
    [Serializable]
    public class RouteSegmentLeaderboardEntryContractData
    {
        public string FirebaseUid { get; set; }
        public string Name { get; set; }
        public string ProfileImageUrl { get; set; }
        public double TimeInSeconds { get; set; }
        public RouteSegmentEffortType Type { get; set; }
    }

    /// <summary>
    /// Wraps search results with an optional total, a header title, metadata strings and the sort
    /// options offered.
    /// </summary>
    [Serializable]
    public class SearchWrapperContractData
    {
        public IList<ContentContractData> Items { get; set; }
        /// <summary>
        /// This is nullable, so a response can leave the total unknown instead of reporting 0.
        /// </summary>
        public int? TotalCount { get; set; }
        public string ResultsHeaderTitle { get; set; }
        public List<string> Metadata { get; set; }
        public SortOptionsContractData SortOptions { get; set; }
    }

    [Serializable]
    public class SettingsHintContractData
    {
        public string Type { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }

    [Serializable]
    public class SortOptionContractData
    {
        public string Slug { get; set; }
        public string SortKey { get; set; }
        public string Text { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// DefaultOrder and each option's IsDefault flag are separate fields, and nothing here keeps
    /// them in step.
    /// </summary>
    [Serializable]
    public class SortOptionsContractData
    {
        public string ContainerKey { get; set; }
        public string DefaultOrder { get; set; }
        public List<SortOptionContractData> Options { get; set; }
    }

    /// <summary>
    /// A named tag group with its tags; unlike most classes here, it has no [Serializable]
    /// attribute.
    /// </summary>
    public class TagsContractData
    {
        public string Slug { get; set; }
        public string Name { get; set; }
        public List<TagContractData> Tags { get; set; }
    }

    /// <summary>
    /// One tag with its colour, text colour and icon, all carried as strings.
    /// </summary>
    public class TagContractData
    {
        public string Slug { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
        public string IconUrl { get; set; }
    }

    /// <summary>
    /// Groups training and recovery scores, which share one score type, with the last 7 days' load
    /// and its min–max boundary.
    /// </summary>
    [Serializable]
    public class TrainingInsightsContractData
    {
        public TrainingScoreContractData TrainingScore { get; set; }
        public TrainingScoreContractData RecoveryScore { get; set; }
        public int Last7DaysTrainingLoad { get; set; }
        public TrainingLoadBoundaryContractData TrainingLoadBoundary { get; set; }
    }

    [Serializable]
    public class TrainingScoreContractData
    {
        public int Value { get; set; }
        public string Label { get; set; }
        public string Color { get; set; }
    }

    /// <summary>
    /// Min and Max are plain ints, with no check that Min is not above Max.
    /// </summary>
    [Serializable]
    public class TrainingLoadBoundaryContractData
    {
        public int Min { get; set; }
        public int Max { get; set; }
    }

    /// <summary>
    /// Pairs one activity's training load with the same insights block that
    /// UserProgressContractData uses.
    /// </summary>
    [Serializable]
    public class TrainingLoadPreviewContractData
    {
        public int ActivityTrainingLoad { get; set; }
        public TrainingInsightsContractData TrainingInsights { get; set; }
    }

    /// <summary>
    /// Summary of a training plan with counts, reward coins, tags and the user's latest session,
    /// which stays null when nothing sets it.
    /// </summary>
    [Serializable]
    public class TrainingPlanContractData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string BackgroundImageUrl { get; set; }
        public int TotalDurationSeconds { get; set; }
        public int BlocksCount { get; set; }
        public int CoinsForCompletion { get; set; }
        public int ExpectedDurationDays { get; set; }
        public int TrainingUnitsCount { get; set; }
        public TrainingPlanTagContractData[] Tags { get; set; }
        public TrainingPlanSessionContractData LastUserSessionContract { get; set; }
    }

    [Serializable]
    public class TrainingPlanTagContractData
    {
        public int Id { get; set; }
        public string ColorString { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    public class TrainingPlanSessionContractData
    {
        public int Id { get; set; }
        public TrainingPlanSessionState State { get; set; }
        /// <summary>
        /// This is not nullable, so an unset start time reads as DateTime.MinValue.
        /// </summary>
        public DateTime StartTime { get; set; }
        public int FinishedUnitsCount { get; set; }
        public int ElapsedTimeSeconds { get; set; }
    }

    /// <summary>
    /// Full plan: the summary plus its blocks, each block holding its units.
    /// </summary>
    [Serializable]
    public class TrainingPlanDetailContractData
    {
        public TrainingPlanContractData TrainingPlan { get; set; }
        public TrainingPlanBlockContractData[] TrainingPlanBlocks { get; set; }
    }

    [Serializable]
    public class TrainingPlanBlockContractData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Order is an int stored per block, and nothing here sorts the array by it.
        /// </summary>
        public int Order { get; set; }
        public TrainingPlanUnitContractData[] TrainingUnits { get; set; }
    }

    /// <summary>
    /// One unit in a block, with both an Id and a UnitId, its type, length in seconds, position and
    /// finished flag.
    /// </summary>
    [Serializable]
    public class TrainingPlanUnitContractData
    {
        public int Id { get; set; }
        public int UnitId { get; set; }
        public TrainingPlanUnitType UnitType { get; set; }
        public int DurationSecond { get; set; }
        public int Order { get; set; }
        public bool Finished { get; set; }
    }

    /// <summary>
    /// Names the rider type, entity type and entity id for a tutorial ride.
    /// </summary>
    [Serializable]
    public class TutorialRideContractData
    {
        public TutorialRideRiderType RiderType { get; set; }
        public TutorialRideEntityType EntityType { get; set; }
        public string EntityId { get; set; }
    }

    /// <summary>
    /// A user's avatar as a preset id plus an array of parts.
    /// </summary>
    [Serializable]
    public class UserAvatarContractData
    {
        public string PresetId { get; set; }
        public AvatarPartContractData[] Parts { get; set; }
    }

    /// <summary>
    /// One calendar date with the content planned on it.
    /// </summary>
    [Serializable]
    public class UserCalendarDayContractData
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// Starts as an empty list, so a day without entries reads as empty, though the public
        /// setter can still replace it with null.
        /// </summary>
        public List<ContentContractData> PlannedEntries { get; set; } = new List<ContentContractData>();
    }
    
    /// <summary>
    /// One calendar entry that links a user to an entity and, by string ids, to an activity or
    /// training plan.
    /// </summary>
    [Serializable]
    public class UserCalendarEntryContractData
    {
        public string Uid { get; set; }
        public string UserUid { get; set; }
        public string EntityType { get; set; }
        public string EntityId { get; set; }
        public string ActivityId { get; set; }
        /// <summary>
        /// This is nullable, so an entry can exist without a scheduled time.
        /// </summary>
        public DateTime? ScheduledAt { get; set; }
        public string TrainingPlanId { get; set; }
    }

    [Serializable]
    public class UserCalendarPlannedEntriesContractData
    {
        /// <summary>
        /// Also starts as an empty list rather than null.
        /// </summary>
        public List<ContentContractData> PlannedEntries { get; set; } = new List<ContentContractData>();
    }

    /// <summary>
    /// Full profile of the current user, including email, names, body data, fitness settings,
    /// privacy and club.
    /// </summary>
    [Serializable]
    public class UserDetailContractData
    {
        public int LegacyUserId { get; set; }
        public string FirebaseUid { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public string ProfileImageUrl { get; set; }
        public string CountryCode { get; set; }
        public string LanguageCode { get; set; }
        public UserGender Gender { get; set; }
        public UnitSystemType UnitSystem { get; set; }
        /// <summary>
        /// Weight and Height are nullable while Ftp and MaxHeartRate are not, so only the first two
        /// can be reported as unset.
        /// </summary>
        public double? Weight { get; set; }
        public double? Height { get; set; }
        public double Ftp { get; set; }
        public FtpSource FtpSource { get; set; }
        public double MaxHeartRate { get; set; }
        public bool IsPrivate { get; set; }
        /// <summary>
        /// Age and BirthDate are separate nullable fields, and nothing here derives one from the
        /// other.
        /// </summary>
        public int? Age { get; set; }
        public UserCurrentClubContractData Club { get; set; }
        public string UserColor { get; set; }
        public bool AccountSet { get; set; }
    }

    [Serializable]
    public class UserCurrentClubContractData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }
        public string LogoUrl { get; set; }
    }

    /// <summary>
    /// Public view of a user: name, picture, gender, age, country, club and career level, with no
    /// email or body data.
    /// </summary>
    [Serializable]
    public class PublicUserContractData
    {
        public string FirebaseUid { get; set; }
        public string UserName { get; set; }
        public string ProfileImageUrl { get; set; }
        public UserGender UserGender { get; set; }
        public int? Age { get; set; }
        public string CountryCode { get; set; }
        public UserCurrentClubContractData Club { get; set; }
        public CareerSubLevelContractData CareerLevel { get; set; }
    }

    [Serializable]
    public class UserEstimatedFtpContractData
    {
        public double EstimatedFtp { get; set; }
    }

    /// <summary>
    /// A request from FromFirebaseUid to ToFirebaseUid, with its state and type as free text.
    /// </summary>
    [Serializable]
    public class UserInteractionRequestContractData
    {
        public DateTime CreatedAt { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public string ToFirebaseUid { get; set; }
        public string FromFirebaseUid { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// Bundles career, weekly goals, challenges, training insights and ride frequency into one
    /// progress response.
    /// </summary>
    [Serializable]
    public class UserProgressContractData
    {
        public CareerStatusContractData Career { get; set; }
        public WeeklyGoalsContractData WeeklyGoals { get; set; }
        public List<ChallengeContractData> Challenges { get; set; }
        public TrainingInsightsContractData TrainingInsights { get; set; }
        public RideFrequencyContractData RideFrequency { get; set; }
    }

    [Serializable]
    public class UserStatusContractData
    {
        public string FirebaseUid { get; set; }
        public UserOnlineStateTypeContractData OnlineState { get; set; }
        public string EntityId { get; set; }
        /// <summary>
        /// This is nullable, so a status can come without an update time.
        /// </summary>
        public DateTime? UpdatedAt { get; set; }
    }

    /// <summary>
    /// Data for replaying a partner's activity: FTP, weight, avatar parts and a time series keyed
    /// by int.
    /// </summary>
    [Serializable]
    public class VirtualPartnerActivityContractData
    {
        public string ActivityId { get; set; }
        public double Ftp { get; set; }
        public double Weight { get; set; }
        public List<AvatarPartContractData> AvatarParts { get; set; }
        /// <summary>
        /// Each int key maps to its own list of doubles, and keys and list lengths are not checked
        /// here.
        /// </summary>
        public Dictionary<int, List<double>> Timeseries { get; set; }
    }

    /// <summary>
    /// The personal-record partner is held apart from the list of other partners, and both are null
    /// unless set.
    /// </summary>
    public class VirtualPartnersContractData
    {
        public VirtualPartnerContractData PersonalRecord { get; set; }
        public List<VirtualPartnerContractData> VirtualPartners { get; set; }
    }

    public class VirtualPartnerContractData
    {
        public string ActivityId { get; set; }
        /// <summary>
        /// It is spelled FirebaseUID here but FirebaseUid in other classes, so a case-sensitive
        /// name mapping treats them as different fields.
        /// </summary>
        public string FirebaseUID { get; set; }
        public string Username { get; set; }
        public int Duration { get; set; }
        public double AvgWkg { get; set; }
        public string ProfileImageUrl { get; set; }
        /// <summary>
        /// This is a nullable bool, so it can be true, false or unknown.
        /// </summary>
        public bool? IsFriend { get; set; }
    }

    /// <summary>
    /// One weekly goal with rewards, a deep link, goal and progress types, a target and the current
    /// progress.
    /// </summary>
    public class WeeklyGoalContractData
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsClaimable { get; set; }
        public int ExperienceForCompletion { get; set; }
        public int CoinsForCompletion { get; set; }
        public string DeepLinkUrl { get; set; }
        public GoalType GoalType { get; set; }
        public ProgressType ProgressType { get; set; }
        public int TargetValue { get; set; }
        /// <summary>
        /// ValueProgress is a float while TargetValue is an int, and nothing here clamps progress
        /// to the target.
        /// </summary>
        public float ValueProgress { get; set; }
        public DateTime AvailableTo { get; set; }
        /// <summary>
        /// This is not nullable, so it holds DateTime.MinValue when nothing sets it.
        /// </summary>
        public DateTime CompletedAt { get; set; }
    }

    public class WeeklyGoalsContractData
    {
        public List<WeeklyGoalContractData> WeeklyGoals { get; set; }
        public WeeklyGoalsFullCompletionRewardContractData FullCompletionReward { get; set; }
    }

    /// <summary>
    /// Reward for the whole week's goals; CompletedAt is DateTime.MinValue when unset.
    /// </summary>
    public class WeeklyGoalsFullCompletionRewardContractData
    {
        public int ExperienceForCompletion { get; set; }
        public int CoinsForCompletion { get; set; }
        public DateTime CompletedAt { get; set; }
        public bool IsClaimable { get; set; }
    }

    /// <summary>
    /// One what's-new item with its name, description, image and a RemoteAppActionContractData in
    /// Cta.
    /// </summary>
    [Serializable]
    public class WhatsNewContractData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public RemoteAppActionContractData Cta { get; set; }
    }

    /// <summary>
    /// A workout collection together with the workouts in it.
    /// </summary>
    [Serializable]
    public class WorkoutCollectionDetailContractData
    {
        public IList<WorkoutContractData> Workouts { get; set; }
        public WorkoutCollectionContractData WorkoutCollection { get; set; }
    }

    [Serializable]
    public class WorkoutCollectionContractData
    {
        public string Name { get; set; }
        public string Slug { get; set; }
        public string CollectionType { get; set; }
        public bool IsEditable { get; set; }
        public bool IsExternal { get; set; }
        public string ImageUrl { get; set; }
        public string IconUrl { get; set; }
        public string LinkUrl { get; set; }
        /// <summary>
        /// ItemsCount is stored rather than taken from any list, so it need not match Workouts in
        /// the detail wrapper.
        /// </summary>
        public int ItemsCount { get; set; }
        public string Description { get; set; }
        public string ProviderId { get; set; }
        public bool AnyPlannedWorkout { get; set; }
    }

    /// <summary>
    /// Workout summary: type, load figures, coins, duration, tags, partners, the interval list,
    /// selected route and access.
    /// </summary>
    [Serializable]
    public class WorkoutContractData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public WorkoutType WorkoutType { get; set; }
        public int Tss { get; set; }
        /// <summary>
        /// Rtl and FtpOverride are nullable, so null is kept apart from 0, while Tss is not
        /// nullable.
        /// </summary>
        public int? Rtl { get; set; }
        public int CoinsForCompletion { get; set; }
        public float Duration { get; set; }
        public List<TagsContractData> Tags { get; set; }
        public List<PartnerContractData> Partners { get; set; }
        public List<WorkoutSegment> Intervals { get; set; }
        public int SelectedRouteId { get; set; }
        public int? FtpOverride { get; set; }
        public WorkoutAccess Access { get; set; }
    }

    /// <summary>
    /// One interval of a workout: its duration, a primary target (type, start, end, value, phase
    /// and interval type), a secondary type with a min–max band, a test flag and a free-ride slope.
    /// </summary>
    [Serializable]
    public class WorkoutSegment
    {
        public float Duration { get; set; }

        public SegmentType PrimaryType { get; set; }
        public float PrimaryStart { get; set; }
        public float PrimaryEnd { get; set; }
        public float PrimaryValue { get; set; }
        public WorkoutPhaseType PrimaryPhaseType { get; set; }
        public WorkoutIntervalType PrimaryIntervalType { get; set; }

        public SegmentType SecondaryType { get; set; }
        public float SecondaryMin { get; set; }
        public float SecondaryMax { get; set; }
        public bool IsTestSegment { get; set; }

        public float FreeRideSegmentSlopePercent { get; set; }
    }

    /// <summary>
    /// Extends the workout summary with author, intensity factor, the recommended route's full
    /// detail, timed instructions, description and flags.
    /// </summary>
    [Serializable]
    public class WorkoutDetailContractData : WorkoutContractData
    {
        public CreatedByContractData CreatedBy { get; set; }
        public double IntensityFactor { get; set; }
        /// <summary>
        /// Embeds a whole RouteDetailContractData, so a workout detail also carries the route's
        /// segments, climbs and videos.
        /// </summary>
        public RouteDetailContractData RecommendedRouteDetail { get; set; }
        public List<Instruction> Instructions { get; set; }
        public string Description { get; set; }
        public bool RouteCanBeChanged { get; set; }
        public bool IsFavourite { get; set; }
        public List<string> Collections { get; set; }
    }

    /// <summary>
    /// A text with two float timings, TimeFromStart and ShowTimeDuration.
    /// </summary>
    [Serializable]
    public class Instruction
    {
        public string Text { get; set; }
        public float ShowTimeDuration { get; set; }
        public float TimeFromStart { get; set; }
    }
}
