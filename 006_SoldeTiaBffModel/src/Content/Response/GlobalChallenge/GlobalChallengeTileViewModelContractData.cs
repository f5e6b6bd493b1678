/*
 * Serializable tile for a global challenge: ids and images, joined and finished flags, registered
 * users, meter figures, stages, tile context and a click action.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.GlobalChallenge
{
	[Serializable]
	public class GlobalChallengeTileViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		public string ChallengeId { get; set; }

		public string ImageUrl { get; set; }

		public string LogoUrl { get; set; }

		public bool Joined { get; set; }

		public bool Finished { get; set; }

		public int RegisteredUsersCount { get; set; }

		public double CurrentStageUserContributedMeters { get; set; }

		public double CurrentMeters { get; set; }

		public double MetersPerTierToQualify { get; set; }

		/// <summary>
		/// Read-only list type, so consumers cannot add stages through it, though the property
		/// itself can be replaced.
		/// </summary>
		public IReadOnlyList<GlobalChallengeStageContractData> Stages { get; set; }

		public TileContextContractData Context { get; set; }

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
