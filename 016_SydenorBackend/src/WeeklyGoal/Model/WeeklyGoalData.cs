/*
 * Read-only view of one weekly goal, built by copying each field of the backend contract. Id,
 * Title, Description and IsClaimable come from GoalData.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Goal.Model;
using System;

namespace Sydenor.Backend.WeeklyGoal.Model
{
    public class WeeklyGoalData : GoalData
    {
        public int ExperienceForCompletion { get; }

        public int CoinsForCompletion { get; }

        public string DeepLinkUrl { get; }

        public GoalType GoalType { get; }

        public ProgressType ProgressType { get; }

        public int TargetValue { get; }

        public float ValueProgress { get; }

        /// <summary>
        /// The last moment the goal is offered, as sent by the backend; nothing here compares it to
        /// the current time.
        /// </summary>
        public DateTime AvailableTo { get; }

        /// <summary>
        /// DateTime.MinValue here means the goal is not completed, and IsComplete compares against
        /// that value.
        /// </summary>
        public DateTime CompletedAt { get; }

        public WeeklyGoalData(WeeklyGoalContractData contract)
        {
            // A null contract fails at once instead of leaving a half-filled goal.
            if (contract == null)
            {
                throw new ArgumentNullException(nameof(contract));
            }

            Id = contract.Id;
            Title = contract.Title;
            Description = contract.Description;

            IsClaimable = contract.IsClaimable;
            ExperienceForCompletion = contract.ExperienceForCompletion;
            CoinsForCompletion = contract.CoinsForCompletion;
            DeepLinkUrl = contract.DeepLinkUrl;
            GoalType = contract.GoalType;

            ProgressType = contract.ProgressType;
            TargetValue = contract.TargetValue;
            ValueProgress = contract.ValueProgress;

            AvailableTo = contract.AvailableTo;
            CompletedAt = contract.CompletedAt;
        }
    }
}
