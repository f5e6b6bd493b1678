/*
 * Response shapes for club challenges. ClubChallengeContractData holds the summary: time windows,
 * state, phase, rules and counters. ClubChallengeDetailContractData extends it with goals,
 * rewards, per-member progress, aggregated stats and pokes. Member progress lists locked items by
 * the same ItemId and ItemType pair that identifies goals. Leaderboards hold a separate ClubResult
 * row plus a list of rows and a total. Each class only stores values and validates none of its
 * dates, counts or rules.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ClubChallengeContractData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string LogoImageUrl { get; set; }

        public string BackgroundImageUrl { get; set; }

        public string BannerBackgroundImageUrl { get; set; }

        public string TinyBackgroundImageUrl { get; set; }

        /// <summary>
        /// Three pairs of bounds are kept separately: overall availability, preparation phase and
        /// riding phase. Nothing here checks that they nest or that each From comes before its To.
        /// </summary>
        public DateTime AvailableFrom { get; set; }

        public DateTime AvailableTo { get; set; }

        public DateTime PreparationPhaseAvailableFrom { get; set; }

        public DateTime PreparationPhaseAvailableTo { get; set; }

        public DateTime RidingPhaseAvailableFrom { get; set; }

        public DateTime RidingPhaseAvailableTo { get; set; }

        public ClubChallengeState State { get; set; }

        public ClubChallengePhase Phase { get; set; }

        /// <summary>
        /// A reference left null until set, unlike the collections and stats on the detail
        /// subclass.
        /// </summary>
        public ClubChallengeRulesContractData Rules { get; set; }

        public int GoalsCount { get; set; }

        public bool IsUserParticipating { get; set; }

        public bool HasClubEnoughMembers { get; set; }

        /// <summary>
        /// These counters are stored as given; the class does not recompute them from Goals or
        /// MembersProgress, so they can disagree with those lists.
        /// </summary>
        public int MembersWithLockedItemsCount { get; set; }

        public int GoalsLockedCount { get; set; }

        public int UserGoalsLockedCount { get; set; }

        public int GoalsCompletedCount { get; set; }

        public int UserGoalsCompletedCount { get; set; }

        public bool HasQualifiedForRidingPhase { get; set; }

        public int ClubPoints { get; set; }

        public int TotalClubPoints { get; set; }

        /// <summary>
        /// ClubPoints, TotalClubPoints and EarnedClubPoints are three independent integers, and no
        /// code here relates them.
        /// </summary>
        public int EarnedClubPoints { get; set; }

        /// <summary>
        /// Both accessors forward to ClubPoints, so one stored value has two names: setting
        /// ClubExperience to 40 makes ClubPoints read 40. A serializer that writes both properties
        /// emits the same number twice, and on reading, whichever of the two is assigned last wins.
        /// </summary>
        [Obsolete("Use ClubPoints. Kept only so older app versions still read it.")]
        public int ClubExperience
        {
            get => ClubPoints;
            set => ClubPoints = value;
        }
    }

    /// <summary>
    /// Completion thresholds held as data only; nothing in this class applies them.
    /// </summary>
    [Serializable]
    public class ClubChallengeRulesContractData
    {
        public int MinActiveMembersToCompleteChallenge { get; set; }

        public int MinCountOfItemsLockedToCompleteChallenge { get; set; }

        public int MaxCountOfItemsLockedByUser { get; set; }
    }

    /// <summary>
    /// Inherits every summary field and adds detail. Its lists and ProgressStats start non-null so
    /// a new instance can be filled in directly, while Goals is an array left null.
    /// </summary>
    [Serializable]
    public class ClubChallengeDetailContractData : ClubChallengeContractData
    {
        public int UserCoins { get; set; }

        public ClubChallengeItemContractData[] Goals { get; set; }

        public List<RewardAvatarPartContractData> UserPartRewards { get; set; } = new List<RewardAvatarPartContractData>();

        public List<ClubChallengeMemberProgressContractData> MembersProgress { get; set; } = new List<ClubChallengeMemberProgressContractData>();

        public ClubChallengeProgressStatsContractData ProgressStats { get; set; } = new ClubChallengeProgressStatsContractData();

        public List<ClubChallengePokeContractData> Pokes { get; set; } = new List<ClubChallengePokeContractData>();
    }

    /// <summary>
    /// A poke aimed at a member by uid; PokedAt is nullable, so a poke entry can carry no time.
    /// </summary>
    [Serializable]
    public class ClubChallengePokeContractData
    {
        public string TargetFirebaseUid { get; set; }

        public DateTime? PokedAt { get; set; }
    }

    /// <summary>
    /// Both totals are 0 in a new instance, and the detail class creates one by default, so 0
    /// cannot be told apart from stats that were never filled in.
    /// </summary>
    [Serializable]
    public class ClubChallengeProgressStatsContractData
    {
        /// <summary>
        /// Aggregated completed distance in meters.
        /// Server accumulates routes distanceMeters + workouts distance for COMPLETED goals.
        /// Skips UNAVAILABLE items and items without completion event.
        /// Available since intro.
        /// </summary>
        public double CompletedDistanceMeters { get; set; }

        /// <summary>
        /// Aggregated completed elevation in meters.
        /// Server accumulates ascendedMeters from all COMPLETED goal items (routes + workouts).
        /// Skips UNAVAILABLE items and items without completion event.
        /// Available since intro.
        /// </summary>
        public double CompletedAscendedMeters { get; set; }
    }

    /// <summary>
    /// One goal: ItemId and ItemType identify it, Tile carries its display content, and Experience,
    /// Coins and ClubPoints are separate reward amounts.
    /// </summary>
    [Serializable]
    public class ClubChallengeItemContractData
    {
        public string ItemId { get; set; }

        public ClubChallengeItemType ItemType { get; set; }

        public Content.ContentContractData Tile { get; set; }

        public int Experience { get; set; }

        public int Coins { get; set; }

        public int ClubPoints { get; set; }
    }

    /// <summary>
    /// One member's progress, keyed by FirebaseUid. LockingCompleted and LockingCompletedAt are
    /// stored separately, so the flag can be true with no timestamp.
    /// </summary>
    [Serializable]
    public class ClubChallengeMemberProgressContractData
    {
        public string FirebaseUid { get; set; }

        public bool LockingCompleted { get; set; }

        public DateTime? LockingCompletedAt { get; set; }

        public List<ClubChallengeLockedItemContractData> LockedItems { get; set; } = new List<ClubChallengeLockedItemContractData>();
    }

    /// <summary>
    /// One item a member locked, matched to a goal by ItemId and ItemType. CompletionTime is
    /// nullable and independent of the Completed flag.
    /// </summary>
    [Serializable]
    public class ClubChallengeLockedItemContractData
    {
        public string ItemId { get; set; }

        public ClubChallengeItemType ItemType { get; set; }

        public DateTime? LockedAt { get; set; }

        public bool Completed { get; set; }

        public double? CompletionTime { get; set; }
    }

    /// <summary>
    /// ClubResult is a row outside Results, and Total is stored on its own rather than derived from
    /// Results.Count.
    /// </summary>
    [Serializable]
    public class ClubChallengeLeaderboardContractData
    {
        public ClubChallengeLeaderboardItemContractData ClubResult { get; set; }

        public List<ClubChallengeLeaderboardItemContractData> Results { get; set; } = new List<ClubChallengeLeaderboardItemContractData>();

        public int Total { get; set; }
    }

    /// <summary>
    /// ClubId is kept beside the Club object, so a row still names its club when Club is null.
    /// </summary>
    [Serializable]
    public class ClubChallengeLeaderboardItemContractData
    {
        public string ClubId { get; set; }

        public ClubContractData Club { get; set; }

        public DateTime? CompletedAt { get; set; }

        public int CompletedCount { get; set; }

        public int Position { get; set; }

        public double TimeSecondsSum { get; set; }
    }
}
