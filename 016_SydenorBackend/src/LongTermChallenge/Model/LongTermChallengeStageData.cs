/*
 * Models one stage: its task, badge images with their relative position, Rewards and
 * YearlyPlanRewards, unlock date and state, and the action run on tap. Both reward objects start
 * as empty instances, so they are non-null unless someone assigns null.
 */
using System;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeStageData
    {
        public string Id { get; set; }
        public int TaskId { get; set; }
        public string BadgeUrl { get; set; }
        public string CompletedBadgeUrl { get; set; }
        public double RelativeBadgePositionX { get; set; }
        public double RelativeBadgePositionY { get; set; }
        public LongTermChallengeStageRewardData Rewards { get; set; } = new LongTermChallengeStageRewardData();
        public LongTermChallengeStageRewardData YearlyPlanRewards { get; set; } = new LongTermChallengeStageRewardData();
        public DateTime? UnlockDate { get; set; }
        public bool IsUnlocked { get; set; }
        public RemoteAppAction TaskOnClickAction { get; set; }
    }
}
