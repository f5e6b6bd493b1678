/*
 * Lists the kinds of content entity as explicit integer codes, declared out of numeric order,
 * followed by alias names that reuse those codes. Because each alias equals an earlier member,
 * turning a number back into a name may give either spelling, and parsing either spelling gives
 * the same value.
 */
namespace SoldeTia.Bff.Model.Content
{
    public enum ContentEntityType
    {
        Unknown = 0,
        Route = 1,
        RouteCollection = 7,
        /// <summary>
        /// Codes do not follow declaration order: RouteSegment is 27 between 7 and 2, so list
        /// position says nothing about a number.
        /// </summary>
        RouteSegment = 27,
        Workout = 2,
        WorkoutCollection = 3,
        SlopeControlWorkout = 8,
        PowerControlWorkout = 9,
        TrainingPlan = 4,
        Event = 10,
        EventInvitation = 11,
        Achievement = 16,
        AchievementReward = 17,
        Achievements = 18,
        Challenge = 15,
        ClubChallenge = 34,
        Reward = 30,
        LongTermChallenge = 20,
        GlobalChallenge = 21,
        GlobalChallengeProgress = 22,
        GlobalChallengeStage = 23,
        GlobalChallengeLeaderboard = 24,
        GlobalChallengeSpecialReward = 25,
        QuestLog = 26,
        Friend = 28,
        AddressRedirection = 5,
        Promo = 6,
        Custom = 29,
        Club = 31,
        Community = 32,
        GarageItem = 33,
        WeeklyGoals = 35,

        // Other names the content parsers and container builders use for the same entities.
        WorldEvent = Event,
        EventContent = Event,
        WorldEventInvitation = EventInvitation,
        EventInvitationContent = EventInvitation,
        RouteCollectionList = RouteCollection,
        WorkoutCollectionList = WorkoutCollection,
        Address = AddressRedirection,
        CustomTile = Custom,
        PromoTile = Promo,
        ChallengeTile = Challenge,
        ClubChallengeTile = ClubChallenge,
        ClubTile = Club,
        CommunityTile = Community,
        ControlWorkoutPowerContent = PowerControlWorkout,
        ControlWorkoutSlopeContent = SlopeControlWorkout,
        FriendContent = Friend,
        GarageContent = GarageItem,
        LongTermChallengeTileContent = LongTermChallenge,
        QuestLogTileContent = QuestLog,
        CustomRewardContent = Reward
    }
}
