/*
 * Serializable response shapes for a shared distance challenge: the challenge with its stages and
 * rewards, the current user's own standing in it, and a leaderboard of riders. The types hold data
 * only and run no logic. They nest, so one challenge object carries its stages, each stage carries
 * its virtual and real rewards, and UserData carries the user's per-stage progress. A stage and a
 * user stage each have a string Id, and that Id is the only shown field that links the two.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;
    using SoldeTia.Bff.Model.Basic;

    /// <summary>
    /// The global challenge: distance ridden by all riders together towards staged targets.
    /// </summary>
    [Serializable]
    public class GlobalChallengeContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string LogoUrl { get; set; }

        public string WebUrl { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// Meters gathered so far for the challenge, in the same unit as each stage's TargetMeters.
        /// </summary>
        public double CurrentMeters { get; set; }

        public double MetersPerTierToQualify { get; set; }

        public int RegisteredUsersCount { get; set; }

        public string GradientStartColor { get; set; }

        public string GradientStopColor { get; set; }

        public string TrophyBadgeUrl { get; set; }

        /// <summary>
        /// A promotion prize reuses the real-reward shape of title, text and picture.
        /// </summary>
        public GlobalChallengeRealRewardsContractData PromoReward { get; set; }

        public GlobalChallengeVirtualRewardsContractData VirtualRewards { get; set; }

        /// <summary>
        /// Challenge-level rewards sit here, beside the ones each stage lists in its own
        /// VirtualRewards and RealRewards.
        /// </summary>
        public List<GlobalChallengeRealRewardsContractData> RealRewards { get; set; }

        public List<GlobalChallengeStageContractData> Stages { get; set; }

        /// <summary>
        /// The current user's standing in the challenge.
        /// </summary>
        public GlobalChallengeUserContractData UserData { get; set; }
    }

    [Serializable]
    public class GlobalChallengeStageContractData
    {
        public string Id { get; set; }

        public string BadgeUrl { get; set; }

        /// <summary>
        /// The stage's state arrives as an enum value, so a reader switches on it instead of
        /// comparing text.
        /// </summary>
        public GlobalChallengeStageStateContractType State { get; set; }

        /// <summary>
        /// Distance in meters that marks this stage.
        /// </summary>
        public double TargetMeters { get; set; }

        public GlobalChallengeVirtualRewardsContractData VirtualRewards { get; set; }

        public List<GlobalChallengeRealRewardsContractData> RealRewards { get; set; }
    }

    [Serializable]
    public class GlobalChallengeUserContractData
    {
        public bool Joined { get; set; }

        public bool Completed { get; set; }

        public bool RewardClaimed { get; set; }

        /// <summary>
        /// Match each entry to its challenge stage by Id, since no other field ties the two lists
        /// together.
        /// </summary>
        public List<GlobalChallengeUserStageContractData> Stages { get; set; }
    }

    [Serializable]
    public class GlobalChallengeUserStageContractData
    {
        public string Id { get; set; }

        /// <summary>
        /// The user's meters counted towards this stage.
        /// </summary>
        public double Meters { get; set; }

        public bool Completed { get; set; }

        public bool RewardClaimed { get; set; }
    }

    /// <summary>
    /// In-app rewards: coins, experience and avatar parts.
    /// </summary>
    [Serializable]
    public class GlobalChallengeVirtualRewardsContractData
    {
        public int Coins { get; set; }

        public int Experience { get; set; }

        public List<GlobalChallengeRewardAvatarPartContractData> Parts { get; set; }
    }

    [Serializable]
    public class GlobalChallengeRewardAvatarPartContractData
    {
        public string Id { get; set; }

        public string ImageUrl { get; set; }
    }

    /// <summary>
    /// A physical prize, described by title, text and picture.
    /// </summary>
    [Serializable]
    public class GlobalChallengeRealRewardsContractData
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }
    }

    [Serializable]
    public class GlobalChallengeLeaderboardContractData
    {
        /// <summary>
        /// The current user's own row; null when the user is not on the board.
        /// </summary>
        public GlobalChallengeLeaderboardEntryContractData UserEntry { get; set; }

        public List<GlobalChallengeLeaderboardEntryContractData> Entries { get; set; }
    }

    [Serializable]
    public class GlobalChallengeLeaderboardEntryContractData
    {
        public string FirebaseUid { get; set; }

        /// <summary>
        /// Rank on the board, kept apart from where the row sits in Entries.
        /// </summary>
        public int Position { get; set; }

        public string UserName { get; set; }

        public string AvatarUrl { get; set; }

        public UserGender Gender { get; set; }

        public string AgeGroup { get; set; }

        public string CountryCode { get; set; }

        /// <summary>
        /// Whether this rider is a friend of the current user.
        /// </summary>
        public bool IsFriend { get; set; }

        public string Team { get; set; }

        /// <summary>
        /// Unlike the meter fields of the challenge and its stages, this field names no unit.
        /// </summary>
        public double Distance { get; set; }
    }
}
