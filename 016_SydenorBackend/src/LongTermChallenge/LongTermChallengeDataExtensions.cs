/*
 * Query helpers over LongTermChallengeData. They pick the current or first-shown stage, tell
 * whether the challenge has started or ended, and give stage-unlock and overall progress as values
 * from 0 to 1. Stage state comes from two lists matched by Id: Stages holds unlock data, and
 * UserData.Stages holds the user's completion. Time checks read DateTime.UtcNow directly.
 */
using System;
using System.Linq;
using Sydenor.Backend.LongTermChallenge.Model;
using PeldaRia.Utils;

namespace Sydenor.Backend.LongTermChallenge
{
    public static class LongTermChallengeDataExtensions
    {
        public static LongTermChallengeStageData GetCurrentStage(this LongTermChallengeData data)
        {
            // The current stage is the first unlocked stage the user has an uncompleted entry for;
            // for example, with A, B and C unlocked, A completed and B open, the result is B.
            var firstUnlocked = data.Stages.FirstOrDefault(stage =>
                stage.IsUnlocked && data.UserData.Stages.Any(userStage =>
                    userStage.Id == stage.Id && !userStage.HasCompleted));
            // If no unlocked stage has an open user entry, the last unlocked stage is returned;
            // with none unlocked, the result is null.
            return firstUnlocked ?? data.Stages.LastOrDefault(stage => stage.IsUnlocked);
        }

        public static bool UserCompletedStage(this LongTermChallengeData challenge, string stageId)
        {
            return challenge.UserData.Stages.Any(
                userStage => userStage.Id == stageId && userStage.HasCompleted);
        }

        public static LongTermChallengeStageData GetNextToUnlockStage(this LongTermChallengeData challenge)
        {
            // Takes the first locked stage whose unlock date is still ahead; a null UnlockDate
            // compares false and is skipped, and a null Stages list gives null.
            return challenge.Stages?.FirstOrDefault(s => !s.IsUnlocked && s.UnlockDate > DateTime.UtcNow);
        }

        public static LongTermChallengeStageData GetInitiallySelectedStage(this LongTermChallengeData challenge)
        {
            var current = challenge.GetCurrentStage();
            // When the current stage is already completed, selection moves to the next stage still
            // to unlock, if there is one.
            if (current != null && challenge.UserCompletedStage(current.Id))
            {
                var next = challenge.GetNextToUnlockStage();
                if (next != null)
                    return next;
            }

            return current;
        }

        public static bool HasEnded(this LongTermChallengeData challenge)
        {
            // EndDate is converted to UTC before comparing. The exact end moment still counts as
            // not ended, while HasStarted counts the exact start moment as started.
            return DateTime.UtcNow > challenge.EndDate.ToUniversalTime();
        }

        public static bool HasStarted(this LongTermChallengeData challenge)
        {
            return DateTime.UtcNow >= challenge.StartDate.ToUniversalTime();
        }

        public static float GetStageUnlockProgressValue(this LongTermChallengeData challenge,
            LongTermChallengeStageData stage)
        {
            if (!stage.UnlockDate.HasValue)
                return 0;
            var now = DateTime.UtcNow;
            // An unlock date already in the past yields 1, whatever IsUnlocked says.
            if (now > stage.UnlockDate)
                return 1;

            var unlockPeriodFromPrevStage = challenge.GetUnlockPeriodFromPreviousStage(stage);
            var timeUnderUnlock = stage.UnlockDate.Value.Subtract(now);
            // For the first stage the period is zero, so any remaining time returns 0 here.
            if (timeUnderUnlock > unlockPeriodFromPrevStage)
                return 0;
            // Gives the share of the gap since the previous stage's unlock that has elapsed; for
            // example, a 10-day gap with 4 days left gives 1 - 4/10 = 0.6.
            return 1 - (float)(timeUnderUnlock.TotalDays / unlockPeriodFromPrevStage.TotalDays);
        }

        public static float GetUserChallengeProgressValue(this LongTermChallengeData challenge)
        {
            var currentStage = challenge.GetCurrentStage();
            if (currentStage == null)
                return 0;
            if (challenge.Stages.IsNullOrEmpty())
                return 0;
            var firstStageUnlockDate = challenge.Stages.FirstOrDefault().UnlockDate;
            var lastStageUnlockDate = challenge.Stages.LastOrDefault().UnlockDate;
            if (!firstStageUnlockDate.HasValue || !lastStageUnlockDate.HasValue)
                return 0;
            // Progress is where the current stage's unlock date sits between the first and last
            // stages' dates; with the first at day 0, the last at day 30 and the current at day
            // 12, the result is 0.4.
            var totalCyclingPeriodSeconds = lastStageUnlockDate.Value.Subtract(firstStageUnlockDate.Value).TotalSeconds;
            // A single stage, or equal first and last dates, gives a zero span, so 0 is returned
            // instead of dividing by it.
            if (totalCyclingPeriodSeconds <= 0)
                return 0;
            var currentStageDateSeconds = currentStage.UnlockDate.Value.Subtract(firstStageUnlockDate.Value).TotalSeconds;
            return (float)(currentStageDateSeconds / totalCyclingPeriodSeconds);
        }

        public static bool UserCompletedAllStages(this LongTermChallengeData challenge)
        {
            return challenge.UserData.Stages.All(s => s.HasCompleted);
        }

        public static bool ShouldShowTile(this LongTermChallengeData challenge)
        {
            // An ended challenge stays visible only to users who joined it.
            return !challenge.HasEnded() || challenge.UserData.HasJoined;
        }

        public static bool ContainsReward(this LongTermChallengeStageRewardData me)
        {
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (me != null)
                return me.Coins > 0 || me.Experience > 0 || me.Parts?.Any(x => x != null) == true;
            return false;
        }

        public static LongTermChallengeStageRewardAvatarPartData GetMainReward(this LongTermChallengeData challenge)
        {
            // The main reward is the first yearly-plan avatar part of the final stage, which ^1
            // indexes.
            return challenge.Stages[^1]?
                .YearlyPlanRewards?.Parts?.FirstOrDefault();
        }

        private static TimeSpan GetUnlockPeriodFromPreviousStage(this LongTermChallengeData challenge,
            LongTermChallengeStageData stage)
        {
            if (challenge.Stages.IsNullOrEmpty() || !stage.UnlockDate.HasValue)
                return TimeSpan.Zero;
            var stageIndex = challenge.Stages.IndexOf(stage);
            if (stageIndex <= 0)
                return TimeSpan.Zero;
            var previous = challenge.Stages[stageIndex - 1];
            if (!previous.UnlockDate.HasValue)
                return TimeSpan.Zero;
            var unlockPeriodFromPrevStage = stage.UnlockDate.Value.Subtract(previous.UnlockDate.Value);
            return unlockPeriodFromPrevStage;
        }
    }
}
