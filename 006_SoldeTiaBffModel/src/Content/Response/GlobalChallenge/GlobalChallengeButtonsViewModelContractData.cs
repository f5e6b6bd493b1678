/*
 * Serializable button state for a global challenge: joined and completed flags, web and badge
 * URLs, meter figures for the current stage and the unit system.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.GlobalChallenge
{
	[Serializable]
	public class GlobalChallengeButtonsViewModelContractData : IContentViewModelContractData
	{
		public bool IsJoined { get; set; }

		public bool IsCompleted { get; set; }

		public string WebUrl { get; set; }

		public string StageBadgeUrl { get; set; }

		public double MetersPerTierToQualify { get; set; }

		public double CurrentStageUserContributedMeters { get; set; }

		public UnitSystemType UnitSystem { get; set; }
	}
}
