/*
 * Serializable tile for a garage item: id, texts, promo image, optional price, ownership,
 * category, physical properties and context.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.NewContent
{
	[Serializable]
	public class GarageItemTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string PromoImageUrl { get; set; }

		/// <summary>
		/// Nullable, so an item can have no price, which differs from a price of zero.
		/// </summary>
		public int? Price { get; set; }

		public bool Owned { get; set; }

		public string Category { get; set; }

		public PhysicalPropertiesContractData PhysicalProperties { get; set; }

		public TileContextContractData Context { get; set; }
	}
}
