/*
 * Serializable state the challenge action buttons need: id, time window, signed and completed
 * flags, and the segment list.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Challenge
{
	[Serializable]
	public class ChallengeButtonsViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public DateTime StartDateTime { get; set; }

		public DateTime EndDateTime { get; set; }

		public bool IsSigned { get; set; }

		public bool IsCompleted { get; set; }

		/// <summary>
		/// No initializer, so the list is null until assigned.
		/// </summary>
		public List<ChallengeContractSegmentItemData> ChallengeSegments { get; set; }
	}
}
