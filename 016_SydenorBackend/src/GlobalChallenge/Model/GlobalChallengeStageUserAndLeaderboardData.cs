/*
 * Plain settable data classes describing a challenge: its stages with target meters and rewards, a
 * user's progress per stage, and leaderboard rows. Collection and nested-object properties start
 * as empty instances, so a freshly created object can be read or filled without null checks unless
 * a caller assigns null.
 */
using Sydenor.Backend.User;
using System.Collections.Generic;

namespace Sydenor.Backend.GlobalChallenge.Model
{
    public class GlobalChallengeVirtualRewardAvatarPartData
    {
        public string Id { get; set; }
        public string ImageUrl { get; set; }
    }

    /// <summary>
    /// Used for the stage lists of both the progress and special-reward view models; VirtualRewards
    /// and RealRewards start non-null so they can be filled or iterated straight away.
    /// </summary>
    public class GlobalChallengeStageData
    {
        public string Id { get; set; }

        public string BadgeUrl { get; set; }

        public GlobalChallengeStageState State { get; set; }

        public double TargetMeters { get; set; }

        public GlobalChallengeVirtualRewardsData VirtualRewards { get; set; } = new GlobalChallengeVirtualRewardsData();

        public List<GlobalChallengeRealRewardsData> RealRewards { get; set; } = new List<GlobalChallengeRealRewardsData>();
    }

    public class GlobalChallengeRealRewardsData
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }
    }

    public class GlobalChallengeUserData
    {
        public bool Joined { get; set; }

        public bool Completed { get; set; }

        public bool RewardClaimed { get; set; }

        public List<GlobalChallengeUserStageData> Stages { get; set; } = new List<GlobalChallengeUserStageData>();
    }

    public class GlobalChallengeUserStageData
    {
        public string Id { get; set; }

        public double Meters { get; set; }

        public bool Completed { get; set; }

        public bool RewardClaimed { get; set; }
    }

    public class GlobalChallengeLeaderboardData
    {
        /// <summary>
        /// Defaults to an empty entry, but GlobalChallengeLeaderboardViewModel overwrites it with
        /// null when the contract has no user entry.
        /// </summary>
        public GlobalChallengeLeaderboardEntryData UserEntry { get; set; } = new GlobalChallengeLeaderboardEntryData();

        public List<GlobalChallengeLeaderboardEntryData> Entries { get; set; } = new List<GlobalChallengeLeaderboardEntryData>();
    }

    public class GlobalChallengeLeaderboardEntryData
    {
        public string FirebaseUid { get; set; }

        public int Position { get; set; }

        public string UserName { get; set; }

        public string AvatarUrl { get; set; }

        public UserGender Gender { get; set; }

        public string AgeGroup { get; set; }

        public string CountryCode { get; set; }

        public bool IsFriend { get; set; }
        
        public string Team { get; set; }

        public double Distance { get; set; }
    }
}
