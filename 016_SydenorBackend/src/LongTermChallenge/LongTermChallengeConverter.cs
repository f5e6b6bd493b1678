/*
 * Extension methods that map the long-term challenge contract objects into the backend's model
 * types. The top-level ConvertToModel calls the nested overloads for stages, user data, rewards
 * and avatar parts, so one call converts the whole tree. Collections are copied into new lists,
 * and a few fields are derived during conversion rather than copied.
 */
namespace Sydenor.Backend.LongTermChallenge
{
    using System;
    using System.Linq;
    using SoldeTia.Bff.Model.Response;
    using LongTermChallenge.Model;
    using Sydenor.Backend.Sys;

    public static class LongTermChallengeConverter
    {
        /// <summary>
        /// Stages and UserData are converted through the overloads below, so a null Stages or
        /// UserData on the contract throws here.
        /// </summary>
        public static LongTermChallengeData ConvertToModel(this LongTermChallengeContractData data)
        {
            return new LongTermChallengeData
            {
                Id = data.Id,
                Title = data.Title,
                Description = data.Description,
                StartDate = data.StartDate,
                EndDate = data.EndDate,
                RegisteredUsersCount = data.RegisteredUsersCount,
                ImageUrl = data.ImageUrl,
                MapImageUrl = data.MapImageUrl,
                CompletedStageBadgeUrl = data.CompletedStageBadgeUrl,
                Stages = data.Stages.Select(s => s.ConvertToModel()).ToList(),
                UserData = data.UserData.ConvertToModel()
            };
        }

        /// <summary>
        /// Converts one stage and derives the fields that the contract does not carry directly.
        /// </summary>
        public static LongTermChallengeStageData ConvertToModel(this LongTermChallengeStageContractData data)
        {
            return new LongTermChallengeStageData
            {
                Id = data.Id,
                TaskId = int.TryParse(data.TaskId, out int taskId) ? taskId : 0,
                BadgeUrl = data.BadgeUrl,
                CompletedBadgeUrl = data.CompletedBadgeUrl,
                RelativeBadgePositionX = data.RelativeBadgePositionX,
                RelativeBadgePositionY = data.RelativeBadgePositionY,
                UnlockDate = data.UnlockDateUtc,
                IsUnlocked = data.UnlockDateUtc <= DateTime.UtcNow,
                Rewards = data.Rewards.ConvertToModel(),
                YearlyPlanRewards = data.YearlyPlanRewards.ConvertToModel(),
                TaskOnClickAction = data.TaskOnClickAction != null ? new RemoteAppAction(data.TaskOnClickAction) : default
            };
        }

        /// <summary>
        /// Carries only the join flag and the per-stage completion flags for the user.
        /// </summary>
        public static LongTermChallengeUserData ConvertToModel(this LongTermChallengeUserContractData data)
        {
            return new LongTermChallengeUserData
            {
                HasJoined = data.HasJoined,
                Stages = data.Stages.Select(s => s.ConvertToModel()).ToList()
            };
        }

        public static LongTermChallengeUserStageData ConvertToModel(this LongTermChallengeUserStageContractData data)
        {
            return new LongTermChallengeUserStageData
            {
                Id = data.Id,
                HasCompleted = data.HasCompleted
            };
        }

        /// <summary>
        /// Both Rewards and YearlyPlanRewards on a stage go through this overload, and each avatar
        /// part is converted in turn.
        /// </summary>
        public static LongTermChallengeStageRewardData ConvertToModel(this LongTermChallengeStageRewardContractData data)
        {
            return new LongTermChallengeStageRewardData
            {
                Coins = data.Coins,
                Experience = data.Experience,
                Parts = data.Parts.Select(p => p.ConvertToModel()).ToList()
            };
        }

        public static LongTermChallengeStageRewardAvatarPartData ConvertToModel(this LongTermChallengeStageRewardAvatarPartContractData data)
        {
            return new LongTermChallengeStageRewardAvatarPartData
            {
                Id = data.Id,
                Title = data.Title,
                Description = data.Description,
                ImageUrl = data.ImageUrl
            };
        }
    }
}
