/*
 * Serializable tile for one stage of a global challenge: texts, state, target meters, optional
 * end, badge and web URLs, virtual and real rewards, user progress flags, its position among the
 * stages and context.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.GlobalChallenge
{
	[Serializable]
	public class GlobalChallengeStageTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public GlobalChallengeStageStateContractType State { get; set; }

		public double TargetMeters { get; set; }

		/// <summary>
		/// Nullable, so a stage can have no end time.
		/// </summary>
		public DateTime? EndDateTime { get; set; }

		public string BadgeUrl { get; set; }

		public string WebUrl { get; set; }

		public GlobalChallengeVirtualRewardsContractData VirtualRewards { get; set; }

		public List<GlobalChallengeRealRewardsContractData> RealRewards { get; set; }

		public bool UserCompleted { get; set; }

		public bool UserRewardClaimed { get; set; }

		public bool IsFinalStage { get; set; }

		/// <summary>
		/// No check ties StageIndex to StageCount or IsFinalStage; the producer sets each.
		/// </summary>
		public int StageIndex { get; set; }

		public int StageCount { get; set; }

		public int UserCompletedStagesCount { get; set; }

		public bool HasUserJoined { get; set; }

		public double MetersContributed { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
