/*
 * Serializable view wrapping one long-term challenge's data with the unit system, a
 * yearly-subscription flag, tile context and a click action.
 */
using System;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.LongTermChallenge
{
	[Serializable]
	public class LongTermChallengeViewModelContractData : IContentViewModelContractData
	{
		public LongTermChallengeContractData Data { get; set; }

		public UnitSystemType UnitSystem { get; set; }

		public bool HasYearlySubscription { get; set; }

		public TileContextContractData Context { get; set; }

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
