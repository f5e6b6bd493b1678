namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A quest of the quest log: a set of goals with a reward for completing them all.
    /// </summary>
    [Serializable]
    public class QuestContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public bool IsClaimable { get; set; }

        public int Experience { get; set; }

        public int Coins { get; set; }

        public BadgeContractData BadgeToReward { get; set; }

        /// <summary>
        /// Id of the avatar part awarded by this quest; empty for quests that award none.
        /// </summary>
        public string RewardItemId { get; set; }

        public List<QuestGoalContractData> Goals { get; set; }

        public DateTime StartedAt { get; set; }

        /// <summary>
        /// DateTime.MinValue while the quest is still locked.
        /// </summary>
        public DateTime UnlockedAt { get; set; }
    }

    [Serializable]
    public class QuestGoalContractData
    {
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Where the app takes the user to work on this goal.
        /// </summary>
        public string DeepLinkUrl { get; set; }
    }
}
