/*
 * Serializable reward tile with id, texts, image, context and a lock flag.
 */
using System;

namespace SoldeTia.Bff.Model.Content.Response.Common
{
	[Serializable]
	public class RewardTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string ImageUrl { get; set; }

		public TileContextContractData Context { get; set; }

		/// <summary>
		/// Initialized to true, so a new instance starts locked until set to false.
		/// </summary>
		public bool IsLocked { get; set; } = true;
	}
}
