 /*
  * Turns club challenge data into text, icons, flags and reward values that the UI can show. The
  * phase-based methods map a ClubChallengePhase to localized countdown text, an icon or an
  * extra-info state. Extension methods on ClubChallengeDetailData count members who have completed
  * items, decide whether a member can be poked, and work out the current user's rewards.
  * GetFormatedResults builds a ClubChallengeFormatedResults of display strings from goal counts,
  * progress stats in the user's unit system, the leaderboard time and GetGrantedRewardsForUser.
  * The exception helpers map lock and unlock error reasons to localized messages and fall back to
  * an unknown-error text.
  */
 using System;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public static class ClubChallengeHelper
    {
        /// <summary>
        /// Both icons are loaded once, when the class is first used, and GetPhaseIcon hands out the
        /// same instances on every call.
        /// </summary>
        private static readonly VectorImage CompletedIcon = Resources.Load<VectorImage>("Images/Vector/icon-yes-circle");
        private static readonly VectorImage LockedIcon = Resources.Load<VectorImage>("Images/Vector/icon-route");

        /// <summary>
        /// Upcoming counts down to startDate, while Preparation and Riding count down to
        /// endPhaseDate and pass null as the format argument when it has no value. Both dates are
        /// converted to UTC before DateTime.UtcNow is subtracted, so the span is negative once the
        /// date has passed. An undefined enum value throws.
        /// </summary>
        public static string GetPhaseDescriptionTimeText(ClubChallengePhase phase, DateTime startDate, DateTime? endPhaseDate)
        {
            var result = phase switch
            {
                ClubChallengePhase.Upcoming => I18n.Get("ClubChallengePreparationStartsInLabel",
                    TimeTextHelper.Abbreviate(startDate.ToUniversalTime() - DateTime.UtcNow)),
                ClubChallengePhase.Preparation => I18n.Get("ClubChallengeRidingStartsInLabel",
                    endPhaseDate.HasValue ? TimeTextHelper.Abbreviate(endPhaseDate.Value.ToUniversalTime() - DateTime.UtcNow) : null),
                ClubChallengePhase.Riding => I18n.Get("ClubChallengeEndsInLabel",
                    endPhaseDate.HasValue ? TimeTextHelper.Abbreviate(endPhaseDate.Value.ToUniversalTime() - DateTime.UtcNow) : null),
                ClubChallengePhase.Finished or ClubChallengePhase.Results =>
                    I18n.Get("ClubChallengeCompletedLabel"),
                _ => throw new ArgumentOutOfRangeException(nameof(phase), phase, null)
            };
            return result;
        }

        /// <summary>
        /// Upcoming and Preparation get the locked icon, and Riding, Finished and Results get the
        /// completed icon.
        /// </summary>
        public static VectorImage GetPhaseIcon(ClubChallengePhase phase)
        {
            var result = phase switch
            {
                ClubChallengePhase.Upcoming => LockedIcon,
                ClubChallengePhase.Preparation => LockedIcon,
                ClubChallengePhase.Riding => CompletedIcon,
                ClubChallengePhase.Finished or ClubChallengePhase.Results => CompletedIcon,
                _ => throw new ArgumentOutOfRangeException(nameof(phase), phase, null)
            };
            return result;
        }

        /// <summary>
        /// The checks run in priority order and the first match wins, so Finished or Results gives
        /// None even for a club without enough members. With enough members in Preparation, a user
        /// with 0 locks and 5 of 5 goals locked gets NoLockedItemsAllGoalsLocked. With 3 of 5
        /// locked the result is None, because that branch needs Riding. In Riding, the same 3 of 5
        /// gives NoLockedItemsInRiding.
        /// </summary>
        public static ClubChallengeExtraInfoState GetExtraInfoState(ClubChallengePhase phase, bool hasClubEnoughMembers,
            bool hasQualifiedForRidingPhase, int userGoalsLockedCount, int goalsLockedCount, int goalsCount)
        {
            if (phase == ClubChallengePhase.Finished || phase == ClubChallengePhase.Results) return ClubChallengeExtraInfoState.None;

            if (!hasClubEnoughMembers) return ClubChallengeExtraInfoState.NotEnoughMembers;

            if (phase == ClubChallengePhase.Riding && !hasQualifiedForRidingPhase) return ClubChallengeExtraInfoState.NotQualifiedForRiding;

            // This uses exact equality, so a locked count above goalsCount does not count as all
            // locked here, while CanPokeMember uses >=.
            var allGoalsLocked = goalsLockedCount == goalsCount;
            if (userGoalsLockedCount == 0 && allGoalsLocked) return ClubChallengeExtraInfoState.NoLockedItemsAllGoalsLocked;

            if (userGoalsLockedCount == 0 && phase == ClubChallengePhase.Riding) return ClubChallengeExtraInfoState.NoLockedItemsInRiding;

            return ClubChallengeExtraInfoState.None;
        }

        /// <summary>
        /// Counts members, not items: a member with three completed locked items adds only one.
        /// Null data or a null MembersProgress list gives 0.
        /// </summary>
        public static int MembersCompletedItemsCount(this ClubChallengeDetailData clubDetailData)
        {
            if (clubDetailData?.MembersProgress == null) return 0;

            var completedCount = 0;
            foreach (var memberProgress in clubDetailData.MembersProgress)
            {
                var hasCompletedItem = memberProgress.LockedItems.Any(item => item.Completed);
                if (hasCompletedItem) { completedCount++; }
            }

            return completedCount;
        }

        /// <summary>
        /// In Preparation, a member can be poked while they have not finished locking and the club
        /// has not locked every goal; a null member counts as not finished. In Riding, the club
        /// must have qualified. A member with no locks can then be poked while goals remain
        /// unlocked, and otherwise while any locked item is incomplete. Every other phase returns
        /// false.
        /// </summary>
        public static bool CanPokeMember(this ClubChallengeDetailData clubDetailData, ClubChallengeMemberProgressData memberProgress)
        {
            if (clubDetailData == null) return false;

            // A null memberProgress counts as zero locks, so the Riding branch returns at the
            // numberOfLocks check before memberProgress.LockedItems is read.
            var numberOfLocks = memberProgress?.LockedItems.Count ?? 0;
            // The >= check treats a locked count above GoalsCount as all goals locked.
            var goalsAreLocked = clubDetailData.GoalsLockedCount >= clubDetailData.GoalsCount;
            switch (clubDetailData.Phase)
            {
                case ClubChallengePhase.Preparation:
                {
                    var userHasLockingCompleted = memberProgress?.LockingCompleted ?? false;
                    return !userHasLockingCompleted && !goalsAreLocked;
                }
                case ClubChallengePhase.Riding:
                {
                    if (!clubDetailData.HasQualifiedForRidingPhase) return false;

                    if (numberOfLocks == 0) return !goalsAreLocked;

                    var hasNotCompletedItems = memberProgress.LockedItems.Any(item => !item.Completed);
                    return hasNotCompletedItems;
                }
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only in Preparation or Riding, and only when the current user has locked no goals.
        /// </summary>
        public static bool NoLockedItems(this ClubChallengeDetailData clubDetailData)
        {
            return clubDetailData.UserGoalsLockedCount == 0 && (clubDetailData.Phase == ClubChallengePhase.Preparation || clubDetailData.Phase == ClubChallengePhase.Riding);
        }

        /// <summary>
        /// Lock failures get one message per known reason, and any other reason gets the lock
        /// unknown-error text.
        /// </summary>
        public static string MessageFromLockedException(this ClubChallengeException ex)
        {
            var message = ex.ErrorType switch
            {
                (ClubChallengeExceptionReason.AlreadyLocked) =>
                    I18n.Get("ClubChallengeLockRouteAlreadyLockedErrorMessage"),

                (ClubChallengeExceptionReason.MaxLocksReached) =>
                    I18n.Get("ClubChallengeLockRouteMaxLocksReachedErrorMessage"),

                (ClubChallengeExceptionReason.NotInChallenge) =>
                    I18n.Get("ClubChallengeLockRouteNotInChallengeErrorMessage"),

                (ClubChallengeExceptionReason.NotLockedByUser) =>
                    I18n.Get("ClubChallengeLockRouteNotLockedByUserErrorMessage"),

                (ClubChallengeExceptionReason.WrongPhase) =>
                    I18n.Get("ClubChallengeLockRouteWrongPhaseErrorMessage"),

                _ => I18n.Get("ClubChallengeLockRouteUnknownErrorMessage")
            };
            return message;
        }

        /// <summary>
        /// The NotInChallenge text is the same as for locking. Every other reason without a case
        /// here, AlreadyLocked and MaxLocksReached among them, gets the unlock unknown-error text.
        /// </summary>
        public static string MessageFromUnlockedException(this ClubChallengeException ex)
        {
            var message = ex.ErrorType switch
            {
                (ClubChallengeExceptionReason.NotInChallenge) =>
                    I18n.Get("ClubChallengeLockRouteNotInChallengeErrorMessage"),

                (ClubChallengeExceptionReason.WrongPhase) =>
                    I18n.Get("ClubChallengeUnlockRouteWrongPhaseErrorMessage"),

                _ => I18n.Get("ClubChallengeUnlockRouteUnknownErrorMessage")
            };
            return message;
        }

        /// <summary>
        /// Gets the number of coins, experience and club points the user has been awarded for this challenge.  Assumes the challenge has completed.
        /// </summary>
        /// <param name="challenge">The details of the completed challenge to get the information from.</param>
        /// <param name="firebaseUid">The current user's firebase ID.</param>
        /// <returns>Returns a tuple with (coins, experience, clubPoints) the user has been granted.</returns>
        public static (int coins, int experience, int clubPoints) GetGrantedRewardsForUser(this ClubChallengeDetailData challenge, string firebaseUid)
        {
            // The GoalsCount > 0 guard stops a challenge with no goals from counting as fully
            // completed through 0 >= 0. With 4 of 5 goals completed the coins are 0, and with 5 of
            // 5 they are UserCoins. Club points are passed through whether or not all goals were
            // completed.
            var userAllGoalsCompleted = (challenge.GoalsCount > 0) && (challenge.GoalsCompletedCount >= challenge.GoalsCount);

            var coins = userAllGoalsCompleted ? challenge.UserCoins : 0;
            var points = challenge.EarnedClubPoints;
            var experience = GetUserCompletedGoalsExperience(challenge, firebaseUid);

            return (coins, experience, points);
        }

        /// <summary>
        /// Returns 0 when there are no goals, the uid is empty, the user has no entry in
        /// MembersProgressDictionary, or their LockedItems is null. Otherwise it sums the
        /// Experience of the goal matching each completed locked item. For example, completed items
        /// matching goals worth 100 and 50 give 150. Items whose ItemId matches no goal are
        /// skipped, and if several goals share an ID only the first one counts.
        /// </summary>
        private static int GetUserCompletedGoalsExperience(ClubChallengeDetailData challenge, string firebaseUid)
        {
            if (challenge.Goals == null || string.IsNullOrEmpty(firebaseUid) ||
                !challenge.MembersProgressDictionary.TryGetValue(firebaseUid, out var memberProgress) ||
                memberProgress.LockedItems == null)
                return 0;

            var completedItems = memberProgress.LockedItems
                .Where(item => item.Completed)
                .Select(item => challenge.Goals.FirstOrDefault(goal => goal.GoalId == item.ItemId))
                .Where(goal => goal != null)
                .Sum(goal => goal.Experience);
            return completedItems;
        }

        /// <summary>
        /// The routes text reads as completed over total, for example "3/5". Ascended meters are
        /// cut to an int before formatting. Riding time comes from the leaderboard entry and is 0
        /// seconds when that entry is null.
        /// </summary>
        public static ClubChallengeFormatedResults GetFormatedResults(this ClubChallengeDetailData challengeDetailData, ClubChallengeLeaderboardItemData clubLeaderboardData, string userId)
        {
            var successfullyCompletedGoals = $"{challengeDetailData.GoalsCompletedCount}/{challengeDetailData.GoalsCount}";

            // The unit system comes from the IoC container, so IUserProfileManager must be
            // registered before this method is called.
            var unitSystem = IoC.Get<IUserProfileManager>().GetUser().UnitSystem;

            var totalDistanceInMeters = Units.FormatDistanceParts(challengeDetailData.ProgressStats.CompletedDistanceMeters, unitSystem, null);
            var totalElevationInMeters = Units.FormatClimbParts((int)challengeDetailData.ProgressStats.CompletedAscendedMeters, unitSystem);

            var (coins, experience, points) = challengeDetailData.GetGrantedRewardsForUser(userId);
            var totalDurationSeconds = clubLeaderboardData?.TimeSecondsSum ?? 0;
            var totalRidingTime = TimeFormatter.Format(totalDurationSeconds);

            return new ClubChallengeFormatedResults
            {
                CompletedAndTotalRoutes = successfullyCompletedGoals,
                TotalDistance = UnitsFormatter.Format(totalDistanceInMeters.Item1, totalDistanceInMeters.Item2, UnitsFormatter.SpacingFormat.Space),
                TotalDistanceParts = totalDistanceInMeters,
                TotalElevation = UnitsFormatter.Format(totalElevationInMeters.Item1, totalElevationInMeters.Item2, UnitsFormatter.SpacingFormat.Space),
                TotalElevationParts = totalElevationInMeters,
                TotalRidingTime = totalRidingTime,
                Coins = coins > 0 ? new Coins(coins).GetFormattedValue() : null,
                Points = points > 0 ? new Points(points).GetFormattedValue() : null,
                Experience = experience > 0 ? new Experience(experience).GetFormattedValue() : null
            };
        }

        /// <summary>
        /// The states GetExtraInfoState can return; None means no extra message applies.
        /// </summary>
        public enum ClubChallengeExtraInfoState
        {
            None,
            NotEnoughMembers,
            NotQualifiedForRiding,
            NoLockedItemsInRiding,
            NoLockedItemsAllGoalsLocked
        }

        /// <summary>
        /// The Parts tuples keep the value and the unit apart, while TotalDistance and
        /// TotalElevation join them with a space.
        /// </summary>
        public class ClubChallengeFormatedResults
        {
            public string CompletedAndTotalRoutes { get; set; }
            public string TotalDistance { get; set; }
            public (string Value, string Units) TotalDistanceParts { get; set; }
            public string TotalElevation { get; set; }
            public (string Value, string Units) TotalElevationParts { get; set; }
            public string TotalRidingTime { get; set; }
            [CanBeNull] public string Coins { get; set; }
            [CanBeNull] public string Points { get; set; }
            [CanBeNull] public string Experience { get; set; }
        }
    }
}
