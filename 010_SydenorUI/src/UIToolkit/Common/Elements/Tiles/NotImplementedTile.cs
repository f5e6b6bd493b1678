/*
 * Builds a placeholder tile in code for when a real tile is missing or failed to build. The
 * constructor sizes a self-made root like the requested tile, records analytics under a fixed tile
 * name and logs an error. The explanatory message appears only in debug builds; other builds show
 * an empty label.
 */
using System;
using Sydenor.Backend.Sys;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.AnalyticsNew.Common;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class NotImplementedTile : Tile
    {
        const string UnknownViewModelName = "unknown";
        
        public NotImplementedTile(TileSizeType sizeType, BaseTileViewModel data = null, Exception ex = null)
            : base(CreateMockVE())
        {
            // Only an ArgumentException whose ParamName is "uitk_tile_not_implemented" counts as a
            // missing tile. Any other exception, or a null ex, is reported as thrown.
            var reason = ex is ArgumentException { ParamName: "uitk_tile_not_implemented" } ? "is not implemented" : "has thrown an exception";
            Analytics = new TileAnalyticsData("not-implemented-tile", data?.GetType().Name ?? UnknownViewModelName);
            // The size comes from the view model and the requested size type, so the placeholder
            // fills the same space as the real tile would.
            var size = UitkTileAssets.GetTileSize(data, sizeType);
            Root.style.width = size.x;
            Root.style.height = size.y;

            var label = Root.AssertQ<Label>();

            if (!UIController.Instance.BuildConfig.IsDebug)
            {
                label.text = string.Empty;
            }
            else
            {
                label.text = $"Tile <b>{data?.GetType()?.Name}</b> for size <b>{sizeType:G}</b> {reason}";    
            }
            
            // The error is logged in every build, not only debug builds, and ex may be null here.
            Log.Error(ex, "Tile for view model type {ViewModelType} and size {SizeType} {ErrorType}.",
                data?.GetType()?.Name, sizeType, reason);
        }

        /// <summary>
        /// Builds the root with a centered, wrapping label and an empty element named
        /// TileBackground. The constructor replaces the label's default text.
        /// </summary>
        private static VisualElement CreateMockVE()
        {
            var ve = new VisualElement
            {
                name = nameof(NotImplementedTile)
            };
            ve.AddToClassList("background-canvas");
            ve.style.paddingBottom = 16;
            ve.style.paddingTop = 16;
            ve.style.paddingLeft = 16;
            ve.style.paddingRight = 16;
            ve.style.alignItems = Align.Center;
            ve.style.justifyContent = Justify.Center;
            var notImplementedLabel = new Label("Tile not implemented");
            notImplementedLabel.style.whiteSpace = WhiteSpace.Normal;
            notImplementedLabel.style.unityTextAlign = TextAnchor.MiddleCenter;
            notImplementedLabel.AddToClassList("default", "bold16", "rich-text-label");
            ve.Add(notImplementedLabel);
            ve.Add(new VisualElement
            {
                name = "TileBackground"
            });

            return ve;
        }
    }
}
