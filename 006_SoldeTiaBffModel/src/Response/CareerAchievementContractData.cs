namespace SoldeTia.Bff.Model.Response
{
    using System;

    /// <summary>
    /// Goal target as the server sends it; Value is nullable, so a goal may carry no number at all.
    /// </summary>
    [Serializable]
    public class CareerAchievementGoalContractData
    {
        public string Id { get; set; }

        public double? Value { get; set; }
    }

    /// <summary>
    /// Progress entries are matched to goal definitions by Id, not by position in the array.
    /// </summary>
    [Serializable]
    public class CareerAchievementGoalProgressContractData
    {
        public string Id { get; set; }

        public double? Value { get; set; }
    }

    [Serializable]
    public class AchievementCountryProgressContractData
    {
        /// <summary>
        /// Items may be null when the server omits the field; readers should check before
        /// iterating.
        /// </summary>
        public AchievementCountryProgressItemContractData[] Items { get; set; }
    }

    [Serializable]
    public class AchievementCountryProgressItemContractData
    {
        public string CountryCode { get; set; }

        public bool Done { get; set; }
    }

    [Serializable]
    public class AchievementContractData
    {
        public string Id { get; set; }

        /**
         * This is used to determine whether to show different views in app flow
         */
        public AchievementType Type { get; set; }

        /**
         * Id of the achievement that user has unlocked to be able to achieve this one (can be null)
         */
        public string PreviousAchievementId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// A notification-only achievement may arrive without a Badge, so Badge must be
        /// null-checked whenever this is true.
        /// </summary>
        public bool NotificationOnly { get; set; }

        public bool IsOutdoor { get; set; }

        /**
         * Badge response object can be null for some Notification only achievements
         */
        public CareerBadgeContractData Badge { get; set; }

        /**
         * if this is empty then there is no reward
         */
        public string RewardItemId { get; set; }

        public string RewardPresetId { get; set; }

        /**
         * reward experience will be sent only after the goal is achieved
         */
        public int ExperienceReward { get; set; }

        public int CoinsReward { get; set; }

        public int AchievementPoints { get; set; }

        /// <summary>
        /// Both dates are nullable: null StartedAt means not started yet, null UnlockedAt means not
        /// unlocked yet.
        /// </summary>
        public DateTime? StartedAt { get; set; }

        public DateTime? UnlockedAt { get; set; }

        /**
         * multiple goals could be achieved to be able to complete this achievement
         */
        public CareerAchievementGoalContractData[] GoalsDefinitions { get; set; }

        /**
         * Progress overview of each goal. Id's of the goals should be corresponding with the definitions above
         */
        public CareerAchievementGoalProgressContractData[] GoalsProgress { get; set; }
    }
}
