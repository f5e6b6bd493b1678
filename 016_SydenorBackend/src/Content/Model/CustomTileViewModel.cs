/*
 * Converts CustomTileViewModelContractData into display-ready tile values. Hex color strings
 * become Unity colors, some with defaults when missing, and the app action URL becomes a
 * RemoteAppAction. Analytics data is chosen by whether a content address was supplied. The base
 * view model gets nulls for both of its constructor arguments.
 */
using SoldeTia.Bff.Model.Content.Response.Common;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Content.Container;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Utils;
using UnityEngine;

namespace Sydenor.Backend.Content.Model
{
    /// <summary>
    /// Represents generic tile with custom content
    /// </summary>
    public sealed class CustomTileViewModel : BaseTileViewModel
    {
        public string Id { get; }
        /// <summary>
        /// Color for the background when tap on tile
        /// </summary>
        public Color BackgroundHighlightColor { get; }
        /// <summary>
        /// Unlike the other values, this one stays settable after construction.
        /// </summary>
        public bool BackgroundBright { get; set; }
        public string TitleText { get; }
        public string TitleIconUrl { get; }
        public Color TitleColor { get; }
        public string DescriptionText { get; }
        public string DescriptionIconUrl { get; }
        public Color DescriptionColor { get; }
        public Color DescriptionBackgroundColor { get; }
        /// <summary>
        /// Icon shown at the top of the tile
        /// </summary>
        public string TopIconUrl { get; }
        /// <inheritdoc cref="BaseTileViewModel.Analytics" />
        public override ITileAnalyticsData Analytics { get; }
        /// <summary>
        /// Represents action that should be executed when the tile is clicked by the user.
        /// </summary>
        public RemoteAppAction RemoteAction { get; }

        /// <summary>
        /// data must be non-null: its members are read directly with no check.
        /// </summary>
        public CustomTileViewModel(CustomTileViewModelContractData data, IAddressable address = null)
            : base(null, null)
        {
            this.Id = data.Id;
            // No default applies here; the highlight string goes straight to FromHex even when
            // empty.
            this.BackgroundHighlightColor = ColorUtils.FromHex(data.BackgroundHighlightColor);
            this.BackgroundBright = data.BackgroundBright;
            this.TitleText = data.TitleText;
            this.TitleIconUrl = data.TitleIconUrl;
            // A null or empty title color falls back to white, as the description color does; the
            // description background falls back to clear, which is fully transparent.
            this.TitleColor = string.IsNullOrEmpty(data.TitleColor) ? Color.white : ColorUtils.FromHex(data.TitleColor);
            this.DescriptionText = data.DescriptionText;
            this.DescriptionIconUrl = data.DescriptionIconUrl;
            this.DescriptionColor = string.IsNullOrEmpty(data.DescriptionColor) ? Color.white : ColorUtils.FromHex(data.DescriptionColor);
            this.DescriptionBackgroundColor = string.IsNullOrEmpty(data.DescriptionBackgroundColor) ? Color.clear : ColorUtils.FromHex(data.DescriptionBackgroundColor);
            this.TopIconUrl = data.TopIconUrl;
            this.RemoteAction = new RemoteAppAction(data.AppActionUrl);
            // Without an address the analytics record uses the fixed kind "custom-tile" and the
            // tile Id, such as ("custom-tile", "t1"); with one it is derived from the address.
            this.Analytics = address == null
                ? new TileAnalyticsData("custom-tile", this.Id)
                : new AddressableTileAnalyticsData(address);
        }
    }
}
