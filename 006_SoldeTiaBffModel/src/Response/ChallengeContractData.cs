/*
 * Response shape for a challenge with its time window, rewards, status and ordered list of
 * segments. ChallengeContractSegmentItemData describes the target and progress of one segment and
 * can copy itself.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ChallengeContractData
    {
        public string Id { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Logo { get; set; }

        public int RegisteredCount { get; set; }

        public int Coins { get; set; }

        public int Experience { get; set; }

        public bool IsCombo { get; set; }

        /// <summary>
        /// Starts as an empty list so rewards can be added without a null check, though the setter
        /// still accepts null.
        /// </summary>
        public List<RewardAvatarPartContractData> PartRewards { get; set; } = new List<RewardAvatarPartContractData>();

        public ChallengeContractStatus Status { get; set; }

        public ChallengeContractUserStatus UserStatus { get; set; }

        public DateTime? LastProgressAt { get; set; }

        /// <summary>
        /// Also starts empty, so a challenge with no segments has a zero-length list rather than
        /// null.
        /// </summary>
        public List<ChallengeContractSegmentItemData> ChallengeSegments { get; set; } = new List<ChallengeContractSegmentItemData>();
    }

    [Serializable]
    public class ChallengeContractSegmentItemData
    {
        public ChallengeContractSegmentType ContractSegmentType { get; set; }

        /// <summary>
        /// Target and Value are both nullable, and no code here derives IsCompleted from them.
        /// </summary>
        public int? Target { get; set; }

        public int? Value { get; set; }

        public string Unit { get; set; }

        public bool IsCompleted { get; set; }

        public int? RouteId { get; set; }

        public int? WorkoutId { get; set; }

        /// <summary>
        /// Returns a shallow copy made by MemberwiseClone: each property value is copied into a new
        /// object, and references are shared rather than duplicated. Changing Value or IsCompleted
        /// on the copy leaves the original untouched. The cast is needed because MemberwiseClone
        /// returns object.
        /// </summary>
        public ChallengeContractSegmentItemData Clone()
        {
            return (ChallengeContractSegmentItemData)MemberwiseClone();
        }
    }
}
