/*
 * Lays out a recycled set of tile views in a fixed-width grid and links them for directional
 * navigation. A GridRecyclingComponent keeps only the live tiles; the grid tells it each index's
 * vertical span, and the data source set through DataSource creates tiles and fills them with
 * data. The column count comes from the current Width and the tile width, so row math, preload
 * thresholds and tile positions all change when the view is resized. Initialize must run before
 * DataSource is set, and the data source must be set before layout, sizing or navigation read
 * TileSize or Columns.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.Common.Content.SwimLane;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Views;
using PeldaRia.UI;
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Content.Layouts;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using static Sydenor.UI.Common.Content.SwimLane.SwimLaneView;

namespace Sydenor.UI.Common.Views.GridView
{
    public class GridView : UIRect, INavigable
    {
        /// <summary>
        /// Gap in points, used between columns as well as between rows.
        /// </summary>
        private const float VerticalSpacing = 24;
        /// <summary>
        /// Rows of items to preload ahead; Start and OnSizeChanged multiply it by the column count.
        /// </summary>
        [SerializeField, Range(0, 10)] private int startPreloadingRows = 3;
        /// <summary>
        /// Rows asked for in each load-more request: with 4 columns, 5 rows asks for 20 items.
        /// </summary>
        [SerializeField, Range(0, 10)] private int loadMoreRows = 5;
        private GridRecyclingComponent recycling;
        private IGridViewDataSource dataSource;
        /// <summary>
        /// Invoked with the recycler's offset and the number of items wanted when more data should
        /// be fetched.
        /// </summary>
        public Action<int, int> RequestMore;
        /// <summary>
        /// Raised after each height change made by layout, so owners can re-layout around the grid.
        /// </summary>
        public Action HeightChanged;
        
        #region Properties

        public UIRect ViewPortRect
        {
            get => recycling.ViewportRect;
            set => recycling.ViewportRect = value;
        }

        private Vector2 TileSize => DataSource.TileSize();

        public UIRect ViewPort
        {
            set => recycling.ViewportRect = value;
        }

        public Action<TileContainerView> OnTileCreate { get; set; }

        /// <summary>
        /// Setting this binds the recycler's fill and create callbacks to the new source, so the
        /// value must be non-null and Initialize must already have created the recycler.
        /// </summary>
        public IGridViewDataSource DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                recycling.SetItem = dataSource.SetData;
                recycling.CreateItem = () => (TileContainerView) DataSource.CreateItem(transform);
            }
        }

        /// <summary>
        /// A new list built from the recycler's live tiles; changing this list does not change the
        /// recycler.
        /// </summary>
        public List<TileContainerView> VisibleItems => recycling.VisibleItems.Values.ToList();

        #endregion

        /// <summary>
        /// Call after the data changes so the recycler knows how many indices exist.
        /// </summary>
        public void UpdateDataCount()
        {
            recycling.TotalItemCount = DataSource.GetItemCount();
        }

        /// <summary>
        /// Only raises a flag on the recycler; nothing is removed here.
        /// </summary>
        public void Clear()
        {
            recycling.ClearIsNeeded = true;
        }

        /// <summary>
        /// Layout mode is set to OwnManager because LayoutChildren below places every tile itself.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            LayoutChildrenMode = LayoutChildrenModeType.OwnManager;
            recycling = AddComponent<GridRecyclingComponent>();
            // Maps an item index to its top and bottom in the content: index 7 with 3 columns and
            // 200-high tiles is row 2, spanning 448 to 648.
            recycling.GetItemVerticalRange = index =>
            {
                float tileHeight = DataSource.TileSize().y;
                var start = GetRow(index) * (tileHeight + VerticalSpacing);
                var end = start + tileHeight;

                return (start, end);
            };

            // Tile positions and navigation links both depend on which tiles are live, so both are
            // redone when that set changes.
            recycling.VisibleItemsChanged += () =>
            {
                NeedsLayoutChildren = true;
                NeedsNavigationUpdate?.Invoke();
            };
        }

        /// <summary>
        /// Column counts here depend on Width and DataSource, so both must be ready by Start;
        /// OnSizeChanged recomputes the preload threshold on later resizes.
        /// </summary>
        protected override void Start()
        {
            recycling.NeedsPreloadItems = offset => RequestMore?.Invoke(offset, Columns() * loadMoreRows);

            recycling.StartPreloading = Columns() * startPreloadingRows;
        }

        /// <summary>
        /// Places the live tiles in row-major order, starting from the row of FirstVisibleItem,
        /// then sets the height to the lowest tile's bottom plus 80.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (Width == 0) return;

            var tiles = recycling.VisibleItems.Values.ToList();

            // we don't have any allocated items yet
            if (tiles.Count == 0) return;

            var columns = Columns();
            // transform container is not initialised yet
            if (columns == 0) return;

            var tileWidth = TileSize.x;
            var tileHeight = TileSize.y;
            
            // Rows needed for the live tiles: 7 tiles in 3 columns gives 3 rows, the last holding
            // only 1.
            int rows = Mathf.CeilToInt((float) tiles.Count / columns);
            for (int row = 0; row < rows; row++)
            {
                // The final row holds only the tiles that are left.
                int columnCount = Mathf.Min(columns, tiles.Count - row*columns);

                // Adding the first visible item's row puts recycled tiles at their place in the
                // full content instead of at the top.
                var rowY = (GetRow(recycling.FirstVisibleItem) + row) * (tileHeight + VerticalSpacing);
                for (int column = 0; column < columnCount; column++)
                {
                    tiles[row * columns + column].Position = new Vector2(column * (tileWidth + VerticalSpacing), rowY);
                }
            }

            SetHeight(GetLowestItemBottom() + 80);
        }

        /// <summary>
        /// Grows in steps of tile plus gap while another tile still fits, then drops the trailing
        /// gap: with 300-wide tiles and maxWidth 1000, three steps reach 972, so Width becomes 948.
        /// </summary>
        public float SetPreferredWidth(float maxWidth)
        {
            float width = 0;
            while (width + TileSize.x <= maxWidth)
            {
                width += TileSize.x + VerticalSpacing;
            }

            Width = width - VerticalSpacing;
            return Width;
        }
        
        /// <summary>
        /// The column count drives preloading and each tile's row and column, so both are refreshed
        /// on resize: item key 7 with 3 columns is reported as row 2, column 1.
        /// </summary>
        private void OnSizeChanged()
        {
            int columns = Columns();
            if (columns <= 0 || recycling == null) return;

            recycling.StartPreloading = columns * startPreloadingRows;
            // update visible columns
            if (recycling.VisibleItems.Count > 0)
            {
                recycling.VisibleItems.ForEach(kv => DataSource.SetAnalytics(kv.Value, kv.Key / columns, kv.Key % columns));
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            // Unity can call this before the rect or the data source exist, so the method returns
            // early until both are set.
            if (RectTransform == null || dataSource == null) return;
            
            OnSizeChanged();
        }

        /// <summary>
        /// Counts the whole tiles that fit in Width, where the last tile needs no trailing gap:
        /// with 300-wide tiles, 948 holds 2 full 324 steps and leaves 324, enough for a third, so
        /// it returns 3. Returns 0 when the tile width is not positive.
        /// </summary>
        private float GetRatio()
        {
            var tileWidth = TileSize.x;
            if (tileWidth <= 0f) return 0;
            
            var columnWidth = tileWidth + VerticalSpacing;
            var columns = (int) (Width / columnWidth);
            
            // if there's space for another one
            if (Width - (columns*tileWidth + (columns-1)*VerticalSpacing) >= tileWidth)
            {
                columns++;
            }

            return columns;
        }
        
        private int Columns() => Mathf.FloorToInt(GetRatio());

        /// <summary>
        /// Row of an index for the current column count: index 5 with 3 columns is row 1.
        /// </summary>
        private int GetRow(int index) => Mathf.FloorToInt(index / (float) Columns());
        
        /// <summary>
        /// Registers each active live tile with the navigation and groups the returned nodes into
        /// rows. A tile's row comes from its place in the filtered list, and tiles that yield no
        /// node are skipped.
        /// </summary>
        private List<List<Node>> GetNodes(UINavigation navigation)
        {
            var nodeRows = new List<List<Node>>();

            var items = recycling.VisibleItems.Values.NotNull().Where(tile => tile.Active).ToList();
            for (var i = 0; i < items.Count; i++)
            {
                var tile = items[i];

                var row = GetRow(i);
                
                var node = navigation.Add(tile.SelectableComponent);
                if (!node) continue;
                
                if (nodeRows.Count <= row)
                {
                    nodeRows.Add(new List<Node>());
                }

                nodeRows[row].Add(node);
            }

            return nodeRows.NotNull().ToList();
        }

        /// <summary>
        /// Keeps the height change and its notification together, so listeners always see the new
        /// height.
        /// </summary>
        private void SetHeight(float height)
        {
            Height = height;
            HeightChanged?.Invoke();
        }

        /// <summary>
        /// Inactive tiles also drop out of navigation, since GetNodes keeps only active tiles.
        /// </summary>
        public void ToggleVisibility(bool visible)
        {
            VisibleItems.ForEach(item =>
            {
                item.Active = visible;
            });
        }
        
        /// <summary>
        /// Describes the grid's edges to the enclosing navigation: corner nodes, the first row as
        /// the top edge and each row's first node as the vertical list. An empty grid yields an
        /// empty box.
        /// </summary>
        public Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            var nodes = GetNodes(navigation);
            if (nodes.Count == 0 || nodes[0].Count == 0)
            {
                return new Node.NavBox();
            }
            
            var topLeft = nodes[0][0];
            var topRight = nodes[0][^1];
            var bottomRight = nodes[^1][0];
            var bottomLeft = nodes[0][0];
            var verticalSelectables = nodes.Select(row => row[0]).ToList();

            return new Node.NavBox(topLeft, topRight, bottomRight, bottomLeft, null, null, null, null, null, nodes[0], null, null, verticalSelectables);
        }

        /// <summary>
        /// Links every node to its neighbours among all grid nodes, then hooks the edge nodes to
        /// the surrounding rects.
        /// </summary>
        public void Navigation(UINavigation navigation, Node.NavBox surroundings)
        {
            var nodes = GetNodes(navigation);
            var allNodes = nodes.SelectMany(list => list).ToList();

            if (nodes.Count == 0 || nodes[0].Count == 0) return;
            
            for (int i = 0; i < nodes.Count; i++)
            {
                for (int j = 0; j < nodes[i].Count; j++)
                {
                    nodes[i][j]
                        .Left(allNodes)
                        .Right(allNodes)
                        .Up(allNodes)
                        .Down(allNodes);
                    
                    if (j == 0) nodes[i][j].Left(surroundings.LeftRect);
                    if (i == 0) nodes[i][j].Up(surroundings.TopRect);
                    // A node leads down out of the grid when it is in the last row, or when the
                    // next row is too short to have a node below it.
                    if (i >= nodes.Count - 1 || nodes[i+1].Count <= j) nodes[i][j].Down(surroundings.BottomRect);
                }
            }
        }

        /// <summary>
        /// Set by the owner; invoked whenever the set of live tiles changes.
        /// </summary>
        public Action NeedsNavigationUpdate { get; set; }

        /// <summary>
        /// The generic vertical recycler, specialised for tile views.
        /// </summary>
        private class GridRecyclingComponent : VerticalRecyclingComponent<TileContainerView>
        {
        }
    }
}
