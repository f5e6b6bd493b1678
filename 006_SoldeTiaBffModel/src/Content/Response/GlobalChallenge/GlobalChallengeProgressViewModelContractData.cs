/*
 * Serializable overall progress of a global challenge: meters covered so far and the list of
 * stages.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.GlobalChallenge
{
	[Serializable]
	public class GlobalChallengeProgressViewModelContractData : IContentViewModelContractData
	{
		public double CurrentMeters { get; set; }

		public List<GlobalChallengeStageContractData> Stages { get; set; }
	}
}
