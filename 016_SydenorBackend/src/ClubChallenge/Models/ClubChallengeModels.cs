/*
 * Model types that club challenge responses are converted into, plus the mapping of reason strings
 * onto ClubChallengeExceptionReason. ClubChallengeDetailData extends the summary with goals,
 * per-member progress keyed by uid, and the attached profiles and poked uids. It is the only type
 * here that decides whether the user or a member has finished. The other types are plain data, and
 * their list and dictionary properties mostly start as empty instances rather than null, though
 * Goals does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.User.Model;
using PeldaRia.Utils;

namespace Sydenor.Backend.ClubChallenge.Models
{
    /// <summary>
    /// Limits that come with a challenge; MaxCountOfItemsLockedByUser is the cap that HasFinished
    /// compares a member's lock count against.
    /// </summary>
    public class ClubChallengeRulesData
    {
        public int MinActiveMembersToCompleteChallenge { get; set; }
        public int MinCountOfItemsLockedToCompleteChallenge { get; set; }
        public int MaxCountOfItemsLockedByUser { get; set; }
    }

    public class ClubChallengeData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LogoImageUrl { get; set; }
        public string BackgroundImageUrl { get; set; }
        public string HeaderBackgroundImageUrl { get; set; }
        public DateTime AvailableFrom { get; set; }
        public DateTime AvailableTo { get; set; }
        public DateTime PreparationPhaseAvailableFrom { get; set; }
        public DateTime PreparationPhaseAvailableTo { get; set; }
        public DateTime RidingPhaseAvailableFrom { get; set; }
        public DateTime RidingPhaseAvailableTo { get; set; }
        public ClubChallengeState State { get; set; }
        public ClubChallengePhase Phase { get; set; }
        public ClubChallengeRulesData Rules { get; set; }

        /// <summary>
        /// Counts for the club and the current user. HasUserFinished reads UserGoalsLockedCount and
        /// UserGoalsCompletedCount, and HasFinished compares GoalsLockedCount with GoalsCount.
        /// </summary>
        public int GoalsCount { get; set; }
        public bool IsUserParticipating { get; set; }
        public bool HasClubEnoughMembers { get; set; }
        public int MembersWithLockedItemsCount { get; set; }
        public int GoalsLockedCount { get; set; }
        public int UserGoalsLockedCount { get; set; }
        public int GoalsCompletedCount { get; set; }
        public int UserGoalsCompletedCount { get; set; }
        public bool HasQualifiedForRidingPhase { get; set; }

        public int ClubPoints { get; set; }
        public int TotalClubPoints { get; set; }
    }

    public class ClubChallengeDetailData : ClubChallengeData
    {
        public List<RewardAvatarPartData> UserPartRewards { get; set; } = new List<RewardAvatarPartData>();
        public int UserCoins { get; set; }
        /// <summary>
        /// Left null unless set. GetUserLockedGoalsAsync treats a null Goals as nothing to show and
        /// otherwise searches it by GoalId.
        /// </summary>
        public ClubChallengeGoalData[] Goals { get; set; }
        public int EarnedClubPoints { get; set; }
        
        public List<ClubChallengeMemberProgressData> MembersProgress { get; set; } = new List<ClubChallengeMemberProgressData>();
        public ClubChallengeProgressStatsData ProgressStats { get; set; } = new ClubChallengeProgressStatsData();
        /// <summary>
        /// Keyed by member uid. GetMembersProfileAsync takes its uids from these keys and
        /// GetUserLockedGoalsAsync looks the user up here, so this dictionary, not MembersProgress,
        /// is what those methods rely on.
        /// </summary>
        public Dictionary<string, ClubChallengeMemberProgressData> MembersProgressDictionary { get; set; } = new Dictionary<string, ClubChallengeMemberProgressData>();
        public Dictionary<string, IPublicUserProfile> MembersProfilesDictionary { get; set; } = new Dictionary<string, IPublicUserProfile>();
        public HashSet<string> PokedFirebaseUids { get; set; } = new HashSet<string>();

        public bool HasUserFinished()
        {
            return HasFinished(UserGoalsLockedCount, UserGoalsCompletedCount);
        }

        /// <summary>
        /// A null memberProgress counts as zero locked and zero completed, so it is never finished.
        /// </summary>
        public bool HasMemberFinished(ClubChallengeMemberProgressData memberProgress)
        {
            var lockedCount = memberProgress?.LockedItems.Count ?? 0;
            var completedCount = memberProgress?.LockedItems.Count(item => item.Completed) ?? 0;
            return HasFinished(lockedCount, completedCount);
        }

        /// <summary>
        /// Finished means the riding phase, at least one lock, every lock completed, and either the
        /// per-user lock cap reached or every club goal locked. Example: riding with 3 locked, 3
        /// completed and a cap of 3 gives true; with a cap of 5 it is true only if GoalsLockedCount
        /// is at least GoalsCount, such as 10 of 10.
        /// </summary>
        private bool HasFinished(int lockedCount, int completedCount)
        {
            if (Phase != ClubChallengePhase.Riding)
            {
                return false;
            }

            // Zero locks never counts as finished, even though zero completed equals it.
            if (lockedCount == 0 || completedCount < lockedCount)
            {
                return false;
            }
            
            var isLimitReached = lockedCount >= Rules.MaxCountOfItemsLockedByUser;
            var areAllGoalsLocked = GoalsLockedCount >= GoalsCount;

            return isLimitReached || areAllGoalsLocked;
        }
    }

    public class ClubChallengeProgressStatsData
    {
        public double CompletedDistanceMeters { get; set; }
        public double CompletedAscendedMeters { get; set; }
    }

    public class ClubChallengeGoalData
    {
        public string GoalId { get; set; }
        public ClubChallengeItemType GoalType { get; set; }
        public IContentData Tile { get; set; }
        public int Experience { get; set; }
        public int Coins { get; set; }
        public int ClubPoints { get; set; }
    }

    public class RewardAvatarPartData
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
    }

    public class ClubChallengeMemberProgressData
    {
        public string FirebaseUid { get; set; }
        public bool LockingCompleted { get; set; }
        public DateTime LockingCompletedAt { get; set; }
        /// <summary>
        /// Starts as an empty list. HasMemberFinished counts its completed items, and
        /// GetUserLockedGoalsAsync turns each entry into a route view model.
        /// </summary>
        public List<ClubChallengeLockedItemData> LockedItems { get; set; } = new List<ClubChallengeLockedItemData>();
    }

    public class ClubChallengeLockedItemData
    {
        public string ItemId { get; set; }
        public ClubChallengeItemType ItemType { get; set; }
        public DateTime LockedAt { get; set; }
        public bool Completed { get; set; }
        public double? CompletionTime { get; set; }
    }

    public static class ClubChallengeExceptionReasonExtension
    {
        /// <summary>
        /// Maps known reason strings to the enum; the lookup is exact and case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, ClubChallengeExceptionReason> DenialReasons = new Dictionary<string, ClubChallengeExceptionReason>()
        {
            { "already_locked", ClubChallengeExceptionReason.AlreadyLocked },
            { "max_locks_reached", ClubChallengeExceptionReason.MaxLocksReached },
            { "not_in_challenge", ClubChallengeExceptionReason.NotInChallenge },
            { "not_locked_by_user", ClubChallengeExceptionReason.NotLockedByUser },
            { "wrong_phase", ClubChallengeExceptionReason.WrongPhase },
            { "already_poked", ClubChallengeExceptionReason.AlreadyPoked },
            { "target_done_picking", ClubChallengeExceptionReason.TargetDonePicking },
        };

        /// <summary>
        /// Null, empty and unknown strings all map to NotApplicable, so the caller always gets a
        /// value. The empty check comes first because the dictionary lookup throws on a null key.
        /// </summary>
        public static ClubChallengeExceptionReason ToClubChallengeExceptionReason(this string reason)
        {
            if (string.IsNullOrEmpty(reason))
            {
                return ClubChallengeExceptionReason.NotApplicable;
            }
            
            return DenialReasons.GetValueOrDefault(reason, ClubChallengeExceptionReason.NotApplicable);
        }
    }

    public class ClubChallengeLeaderboardData
    {
        public ClubChallengeLeaderboardItemData ClubResult { get; set; }
        public int Total { get; set; }
        public List<ClubChallengeLeaderboardItemData> Results { get; set; } = new List<ClubChallengeLeaderboardItemData>();
    }

    public class ClubChallengeLeaderboardItemData
    {
        public string ClubId { get; set; }
        public ClubData Club { get; set; }
        public DateTime? CompletedAt { get; set; }
        public int CompletedCount { get; set; }
        public int Position { get; set; }
        public double TimeSecondsSum { get; set; }
    }
}
