/*
 * A grid of tiles for a GridContainer, with an optional title row and an info button driven by a
 * remote action of type Info. Set clears and rebuilds every tile from the container's view models
 * using the container's presentation style. GetTilePosition turns a child tile's layout position
 * into a column and row for IOrderableTileOwner, so it only gives meaningful results after layout
 * has resolved.
 */
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Sys;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class TileGrid : DetailContainerScript, IOrderableTileOwner
    {
        private readonly Label title;
        private readonly Button info;
        private readonly VisualElement tiles;

        public TileGrid(VisualElement root, GridContainer container)
            : this(root)
        {
            InitContainer(container);
        }

        public TileGrid(VisualElement root)
            : base(root)
        {
            RegisterContainerLoaded<GridContainer>(Set);
            root.Q<ScrollView>();
            title = root.AssertQ<Label>("Title");
            info = root.AssertQ<Button>("Info");
            tiles = root.AssertQ("Tiles");
            title.parent.SetDisplay(false);
            info.SetDisplay(false);
            tiles.Clear();
        }

        public void Set(GridContainer container)
        {
            SetDisplay(container.Containers.Count > 0);
            tiles.Clear();
            // The title's parent row is hidden as a whole when the title is null or empty.
            if (string.IsNullOrEmpty(container.MetaData?.Title))
            {
                title.parent.SetDisplay(false);
            }
            else
            {
                title.parent.SetDisplay(true);
                title.text = container.MetaData.Title.ToUpper();
            }

            var infoAction = container.MetaData?.RemoteControls?.FirstOrDefault(r => r.ActionType == RemoteAppActionType.Info);
            if (infoAction != null)
            {
                info.SetDisplay(true);
                info.Clicked(() => infoAction.Process().AsyncCall());
            }
            else
            {
                info.SetDisplay(false);
            }

            var style = container.PresentationStyle;
            foreach (var tileModel in container.Containers.Cast<ITileContainer>().ToList().Select(x => x.ViewModel).ToList())
            {
                AddTile(tileModel, style);
            }
        }

        /// <summary>
        /// A tile that fails to build is logged and skipped, so the rest of the grid is still
        /// filled.
        /// </summary>
        private void AddTile(Backend.ContentProvider.Model.BaseTileViewModel tileModel, TileSizeType style)
        {
            try
            {
                var tile = UitkTileAssets.CreateFromViewModel(tileModel, style);
                tile.SetGridMargins();
                tiles.Add(tile.Root);
            }
            catch (System.Exception e)
            {
                Log.Warn($"Failed to create tile for model {tileModel?.GetType()}: {e.Message}");
            }
        }

        Vector2Int IOrderableTileOwner.GetTilePosition(VisualElement tile)
        {
            // Only direct children of the tiles container count; any other element yields (-1,
            // -1).
            if (tiles.IndexOf(tile) < 0)
            {
                return new Vector2Int(-1, -1);
            }
            // Offset of the tile inside the grid's content box, with the grid's left and top
            // padding removed.
            var position = tile.ChangeCoordinatesTo(tiles, Vector2.zero) - new Vector2(tiles.resolvedStyle.paddingLeft, tiles.resolvedStyle.paddingTop);
            var tileSize = tile.layout.size + new Vector2(tile.resolvedStyle.marginLeft + tile.resolvedStyle.marginRight,
                tile.resolvedStyle.marginTop + tile.resolvedStyle.marginBottom);
            // Every cell is taken to share this tile's outer size; for example, x 230 with width
            // 100 and margins 5 and 5 gives 230 / 110 ≈ 2.09, rounded to column 2.
            return new Vector2Int(Mathf.RoundToInt(position.x / tileSize.x), Mathf.RoundToInt(position.y / tileSize.y));
        }
    }
}
