/*
 * Serializable header for a challenge: texts, logo, user flags, time window, registration count,
 * rewards, a part reward preview and segments.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Challenge
{
	[Serializable]
	public class ChallengeHeaderViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		public string Description { get; set; }

		public string LogoUrl { get; set; }

		public bool IsSigned { get; set; }

		public bool IsCompleted { get; set; }

		/// <summary>
		/// Start and end are plain DateTime values, so their Kind, local or UTC, is whatever the
		/// producer sets.
		/// </summary>
		public DateTime StartDateTime { get; set; }

		public DateTime EndDateTime { get; set; }

		public int RegisteredCount { get; set; }

		public int Experience { get; set; }

		public int Coins { get; set; }

		public RewardAvatarPartContractData PartRewardsPreview { get; set; }

		public List<ChallengeContractSegmentItemData> ChallengeSegments { get; set; }

		public bool IsCombo { get; set; }
	}
}
