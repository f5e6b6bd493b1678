/*
 * Serializable promo tile with title, description, a primary and a secondary action, a background
 * image and tile context.
 */
using System;
using SoldeTia.Bff.Model.Basic;

namespace SoldeTia.Bff.Model.Content.Response.Common
{
	[Serializable]
	public class PromoTileViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		public string Description { get; set; }

		public RemoteAppActionContractData Link { get; set; }

		/// <summary>
		/// Null unless set; nothing requires it.
		/// </summary>
		public RemoteAppActionContractData SecondaryLink { get; set; }

		public string BackgroundImageUrl { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
