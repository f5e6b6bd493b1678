using System;
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Content.Model
{
    /// <summary>
    /// Represents promo tile.
    /// </summary>
    public sealed class PromoTileViewModel : BaseTileViewModel
    {
        /// <inheritdoc cref="BaseTileViewModel.Analytics" />
        public override ITileAnalyticsData Analytics { get; }
        /// <summary>
        /// Promo tile title
        /// </summary>
        public string Title { get; }
        /// <summary>
        /// Promo tile description
        /// </summary>
        public string Description { get; }
        /// <summary>
        /// Represents action that should be executed when the promo tile is clicked by the user.
        /// </summary>
        public RemoteAppAction RemoteAction { get; }
        /// <summary>
        /// Represents action that should be executed when the promo tile button is clicked by the user.
        /// </summary>
        public RemoteAppAction SecondaryRemoteAction { get; }
        /// <summary>
        /// Promo tile background image url
        /// </summary>
        public string BackgroundImageUrl { get; }

        /// <summary>
        /// The base call reads data.Context before the null check below runs. Null data therefore
        /// fails there with NullReferenceException.
        /// </summary>
        public PromoTileViewModel(PromoTileViewModelContractData data, IAddressable address = null)
            : base(data.Context, null)
        {
            if (data == null) { throw new ArgumentNullException(nameof(data), "Contract data cannot be null."); }

            this.Title = data.Title;
            this.Description = data.Description;
            // The primary action is always created. The secondary action stays null when no
            // secondary link is given, so callers must check it.
            this.RemoteAction = new RemoteAppAction(data.Link);
            if (data.SecondaryLink != null)
            {
                this.SecondaryRemoteAction = new RemoteAppAction(data.SecondaryLink);
            }
            this.BackgroundImageUrl = data.BackgroundImageUrl;
            // Without an address, the tile title becomes the analytics id under the "promo-tile"
            // category.
            this.Analytics = address == null
                ? new TileAnalyticsData("promo-tile", data.Title)
                : new AddressableTileAnalyticsData(address);
        }
    }
}
