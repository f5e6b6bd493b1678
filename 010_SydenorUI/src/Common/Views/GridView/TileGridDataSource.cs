/*
 * Supplies GridView with tile views built from a list of tile containers, and tracks which tiles
 * are picked while edit mode is on. Each new tile gets callbacks that read the current edit flag
 * and selection, so tiles created before StartEditing still follow it. The selection is keyed by
 * address, and FinishEditing hands it back and resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using PeldaRia.UI;
using Sydenor.UI.Common.Content.SwimLane;
using UnityEngine;

namespace Sydenor.UI.Common.Views.GridView
{
    public class TileGridDataSource : IGridViewDataSource
    {
        /// <summary>
        /// Set by the owner; GetItemCount reads it directly, so it must be non-null before the grid
        /// asks for a count.
        /// </summary>
        public List<ITileContainer> Data;
        public Action<TileContainerView> OnTileCreate { get; set; }
        public TileSizeType TileStyle { get; set; } = TileSizeType.Large;
        /// <summary>
        /// Tiles picked during edit mode, with at most one entry per address.
        /// </summary>
        private readonly List<ITileContainer> editedTiles = new List<ITileContainer>();

        private bool editMode;
        private int tileCount;

        #region IGridViewDataSource

        public UIRect CreateItem(Transform transform)
        {
            // The counter only makes object names unique, such as TileContainer_0 and
            // TileContainer_1.
            var item = UIRect.Create<TileContainerView>(transform, $"TileContainer_{tileCount++}");
            item.Margin = 0;

            item.EditMode = () => editMode;
            item.EditModeSelected = address => editMode && editedTiles.Any(x => x.Address.Equals(address));
            // Selecting adds the container once per address, and deselecting removes every entry
            // with that address; outside edit mode both are ignored.
            item.OnSelected = (selected, container) =>
            {
                if (!editMode) return;

                if (selected && !editedTiles.Any(x => x.Address.Equals(container.Address)))
                {
                    editedTiles.Add(container);
                }
                else if (!selected)
                {
                    editedTiles.RemoveAll(x => x.Address.Equals(container.Address));
                }
            };

            OnTileCreate?.Invoke(item);
            return item;
        }

        /// <summary>
        /// An index past the end of Data sets the tile to null instead of throwing; items that are
        /// not tile views are left untouched.
        /// </summary>
        public void SetData(UIRect item, int index)
        {
            if (item is not TileContainerView) return;
            
            item.Size = TileSize();
            ((TileContainerView) item).Set(Data.Count > index ? Data[index] : null);
        }

        public void SetAnalytics(UIRect item, int row, int column)
        {
            if (item is not TileContainerView) return;
            ((TileContainerView) item).ColumnIndex = column;
            ((TileContainerView) item).RowIndex = row;
        }

        public int GetItemCount()
        {
            return Data.Count;
        }

        public Vector2 TileSize()
        {
            return SwimLaneView.GetTileSize(TileStyle);
        }

        #endregion

        public void StartEditing()
        {
            editMode = true;
        }

        /// <summary>
        /// Leaves edit mode and copies the picked tiles into an array before clearing the list, so
        /// the returned result stays intact.
        /// </summary>
        public ITileContainer[] FinishEditing()
        {
            editMode = false;
            var selected = editedTiles.ToArray();
            editedTiles.Clear();
            return selected;
        }
    }
}
