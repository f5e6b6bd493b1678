/*
 * Holds the reward for finishing every weekly goal, copied from the backend contract when built
 * and read-only afterwards. AllComplete reads a CompletedAt of DateTime.MinValue as meaning the
 * reward is not yet completed.
 */
using SoldeTia.Bff.Model.Response;
using System;

namespace Sydenor.Backend.WeeklyGoal.Model
{
    public class AllGoalsRewardData
    {
        public int ExperienceForCompletion { get; }

        public int CoinsForCompletion { get; }

        public DateTime CompletedAt { get; }

        public bool IsClaimable { get; }

        public AllGoalsRewardData(WeeklyGoalsFullCompletionRewardContractData contract)
        {
            if (contract == null)
            {
                throw new ArgumentNullException(nameof(contract));
            }

            ExperienceForCompletion = contract.ExperienceForCompletion;
            CoinsForCompletion = contract.CoinsForCompletion;
            CompletedAt = contract.CompletedAt;
            IsClaimable = contract.IsClaimable;
        }
    }
}
