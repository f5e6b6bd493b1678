/*
 * Serializable special-reward block: joined flag, web URL, promo reward, stages and the indices of
 * stages the user completed.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.GlobalChallenge
{
	[Serializable]
	public class GlobalChallengeSpecialRewardViewModelContractData : IContentViewModelContractData
	{
		public bool Joined { get; set; }

		public string WebUrl { get; set; }

		public GlobalChallengeRealRewardsContractData PromoReward { get; set; }

		public List<GlobalChallengeStageContractData> Stages { get; set; }

		/// <summary>
		/// Plain int list; nothing here checks its values against the Stages list.
		/// </summary>
		public List<int> UserCompletedStageIndices { get; set; }
	}
}
