/*
 * Serializable tile for a challenge in a list, combining the header's schedule and reward fields
 * with a user status, tile context and a click action.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Challenge
{
	[Serializable]
	public class ChallengeTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public string LogoUrl { get; set; }

		public DateTime StartDateTime { get; set; }

		public DateTime EndDateTime { get; set; }

		public int RegisteredCount { get; set; }

		public int Coins { get; set; }

		public int Experience { get; set; }

		public RewardAvatarPartContractData PartRewardsPreview { get; set; }

		/// <summary>
		/// UserStatus sits beside the separate IsSigned and IsCompleted booleans; nothing here
		/// keeps the three consistent.
		/// </summary>
		public ChallengeContractUserStatus UserStatus { get; set; }

		public bool IsSigned { get; set; }

		public bool IsCompleted { get; set; }

		public bool IsCombo { get; set; }

		/// <summary>
		/// Null unless assigned.
		/// </summary>
		public List<ChallengeContractSegmentItemData> ChallengeSegments { get; set; }

		public TileContextContractData Context { get; set; }

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
