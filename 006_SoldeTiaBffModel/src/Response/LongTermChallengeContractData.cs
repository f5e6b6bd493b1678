namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;
    using SoldeTia.Bff.Model.Basic;

    /// <summary>
    /// A challenge that runs over a long period, laid out as stages on a map.
    /// </summary>
    [Serializable]
    public class LongTermChallengeContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int RegisteredUsersCount { get; set; }

        public string ImageUrl { get; set; }

        public string MapImageUrl { get; set; }

        public string CompletedStageBadgeUrl { get; set; }

        public List<LongTermChallengeStageContractData> Stages { get; set; }

        /// <summary>
        /// The current user's progress through the stages.
        /// </summary>
        public LongTermChallengeUserContractData UserData { get; set; }
    }

    [Serializable]
    public class LongTermChallengeStageContractData
    {
        public string Id { get; set; }

        /// <summary>
        /// Sent as text; readers turn it into a number.
        /// </summary>
        public string TaskId { get; set; }

        public string BadgeUrl { get; set; }

        public string CompletedBadgeUrl { get; set; }

        /// <summary>
        /// Where the stage badge sits on the map image, as fractions of its width and height.
        /// </summary>
        public double RelativeBadgePositionX { get; set; }

        public double RelativeBadgePositionY { get; set; }

        /// <summary>
        /// The stage unlocks at this UTC time; null when no date is set.
        /// </summary>
        public DateTime? UnlockDateUtc { get; set; }

        public LongTermChallengeStageRewardContractData Rewards { get; set; }

        public LongTermChallengeStageRewardContractData YearlyPlanRewards { get; set; }

        public RemoteAppActionContractData TaskOnClickAction { get; set; }
    }

    [Serializable]
    public class LongTermChallengeStageRewardContractData
    {
        public int Coins { get; set; }

        public int Experience { get; set; }

        public List<LongTermChallengeStageRewardAvatarPartContractData> Parts { get; set; }
    }

    [Serializable]
    public class LongTermChallengeStageRewardAvatarPartContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }
    }

    [Serializable]
    public class LongTermChallengeUserContractData
    {
        public bool HasJoined { get; set; }

        public List<LongTermChallengeUserStageContractData> Stages { get; set; }
    }

    [Serializable]
    public class LongTermChallengeUserStageContractData
    {
        public string Id { get; set; }

        public bool HasCompleted { get; set; }
    }
}
