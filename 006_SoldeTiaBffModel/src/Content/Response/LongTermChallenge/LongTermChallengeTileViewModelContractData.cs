/*
 * Serializable tile for a long-term challenge: id, title, image, end date, registered users,
 * joined flag and a click action.
 */
using System;
using SoldeTia.Bff.Model.Basic;

namespace SoldeTia.Bff.Model.Content.Response.LongTermChallenge
{
	[Serializable]
	public class LongTermChallengeTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public string ImageUrl { get; set; }

		/// <summary>
		/// Non-nullable, defaulting to DateTime.MinValue when unset.
		/// </summary>
		public DateTime EndDate { get; set; }

		public int RegisteredUsersCount { get; set; }

		public bool HasJoined { get; set; }

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
