/*
 * Lays out a container's tiles as a grid whose column count follows the available width, and
 * creates tile views only for the items a recycling component reports as visible. Initialize wires
 * the recycler's callbacks: CreateTile builds views, SetTile binds data by index,
 * GetItemVerticalRange gives each item's vertical span, and RequestMore loads further items when
 * preloading runs short. Populate updates the recycler's item count, and changes to the visible
 * set trigger LayoutChildren and a navigation rebuild. GetNodes groups the active visible tiles
 * into rows, which GetBorderNodes and Navigation use to link tiles to each other, to the optional
 * info button and to the surrounding page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.LoadMore;
using Sydenor.Backend.Sys;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Content.SwimLane;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Workout.Common;
using NLog;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using Unity.VisualScripting;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews
{
    public class GridContainerView : CompositeDataContainerView<GridContainer, ITileContainer>
    {
        /// <summary>
        /// Rows of tiles to keep preloaded, multiplied by the column count in Start and
        /// OnSizeChanged; e.g. 3 columns times 3 rows gives 9 items.
        /// </summary>
        [SerializeField] [Range(0, 10)] private int startPreloadingRows = 3;
        /// <summary>
        /// Rows of tiles requested per load-more call; e.g. 3 columns times 5 rows asks for 15
        /// items.
        /// </summary>
        [SerializeField] [Range(0, 10)] private int loadMoreRows = 5;

        private const float verticalSpacing = 24;
        private const float horizontalSpacing = 24;

        private GridRecyclingComponent recycling;

        /// <summary>
        /// Containers picked while in edit mode, kept unique by Address.
        /// </summary>
        private readonly List<ITileContainer> editedTiles = new List<ITileContainer>();
        private bool editMode;

        private UIIconButton infoButton;

        private Vector2 tileSize;

        private class GridRecyclingComponent : VerticalRecyclingComponent<TileContainerView> { }

        /// <summary>
        /// Whole columns from GetRatio; 0 when the tile width is not positive.
        /// </summary>
        private int Columns()
        {
            return Mathf.FloorToInt(GetRatio());
        }

        /// <summary>
        /// Row of an item index; e.g. index 7 with 3 columns falls in row 2.
        /// </summary>
        private int GetRow(int index)
        {
            return Mathf.FloorToInt((float)index / Columns());
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Large is used until OnContainerSet applies the container's presentation style.
            UpdateTileSize(TileSizeType.Large);
            LayoutChildrenMode = LayoutChildrenModeType.LockChildrenToParents;

            // The column count depends on width, so a resize of the page has to refresh the
            // preload count.
            if (GetParentContentPage() is UIRect parent)
            {
                parent.SizeChanged += OnSizeChanged;
            }

            recycling = AddComponent<GridRecyclingComponent>();
            recycling.CreateItem = CreateTile;
            recycling.SetItem += SetTile;

            recycling.NeedsPreloadItems += RequestMore;
            // Vertical span measured from the first row, without margins; e.g. tile height 200,
            // index 7 with 3 columns is in row 2, so top is 2 * 224 = 448 and bottom is 648.
            recycling.GetItemVerticalRange = (index) =>
            {
                float top = GetRow(index) * (tileSize.y + verticalSpacing);
                float bottom = top + tileSize.y;
                return (top, bottom);
            };

            // A changed visible set needs new tile positions and new navigation links.
            recycling.VisibleItemsChanged += () =>
            {
                NeedsLayoutChildren = true;
                NeedsNavigationUpdate?.Invoke();
            };
        }

        protected override void Start()
        {
            // Sets the preload count from the current column count and gives the recycler the
            // parent page as its viewport.
            recycling.StartPreloading = Columns() * startPreloadingRows;

            if (GetParentContentPage() is UIRect parent)
            {
                recycling.ViewportRect = parent;
            }
        }

        protected override void OnContainerSet(GridContainer container)
        {
            base.OnContainerSet(container);
            UpdateTileSize(container.PresentationStyle);
            SetTitles(container.MetaData?.Title, container.MetaData?.Description);
            // Only the first remote action of type Info gets a button; missing MetaData or
            // controls yield null, which removes any existing button.
            SetInfoButton(container.MetaData?.RemoteControls?.FirstOrDefault(a => a.ActionType == RemoteAppActionType.Info));
        }

        private void SetInfoButton(RemoteAppAction appAction)
        {
            if (appAction == null)
            {
                if (infoButton != null)
                {
                    UnityEngine.Object.Destroy(infoButton.gameObject);
                    infoButton = null;
                    NeedsLayoutChildren = true;
                }
                return; // No info button if there are no remote control
            }

            // An existing button is reused with its old listener replaced, so a click runs the
            // newest action.
            if (infoButton != null)
            {
                infoButton.OnClick.RemoveAllListeners();
                infoButton.OnClick.AddListener(() => appAction.Process().AsyncCall());
            }
            else
            {
                // A new 24 by 24 button needs a layout pass to be placed beside the title.
                infoButton = ButtonFactory.CreateIconButton(transform, Resources.Load<Sprite>("Images/Design3/icon-info-outline"), new Vector2(24, 24));
                infoButton.OnClick.AddListener(() => appAction.Process().AsyncCall());
                NeedsLayoutChildren = true;
            }

        }

        protected override void Populate(bool loadingMore)
        {
            base.Populate(loadingMore);
            // A fresh load, unlike appending more items, flags the recycler to clear what it holds
            // before binding again.
            if (!loadingMore)
            {
                recycling.ClearIsNeeded = true;
            }
            recycling.TotalItemCount = CurrentDataContainers.Count;
        }

        private void RequestMore(int offset)
        {
            // The offset comes from the recycler; the count is whole rows, e.g. 3 columns times 5
            // rows requests 15.
            LoadMore(new RangeLoadMoreContext(offset, Columns() * loadMoreRows));
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Without a width no column count can be worked out, so layout waits for a pass that
            // has one.
            if (Width == 0)
            {
                return;
            }

            LayoutInfoButton();

            Vector2 pos = new Vector2(LeftMargin, TopMargin);
            // An active error view replaces the grid: it spans the horizontal space at one tile
            // height, and the view's height is that plus 80.
            if (errorView != null && errorView.Active)
            {
                errorView.Position = pos;
                errorView.Size = new Vector2(HorizontalSpace, tileSize.y);
                Height = tileSize.y + 80;
                return;
            }

            var visibleItems = recycling.VisibleItems.Values.ToList();
            if (visibleItems.Count == 0)
            {
                return;
            }

            // A zero ratio means no column fits or the tile width is unset, and the row math below
            // would divide by it.
            if (GetRatio() == 0)
            {
                return; // Don't layout this when input is invalid
            }

            int itemsInRow = Columns();
            float tileWidth = tileSize.x;
            float tileHeight = tileSize.y;

            // Visible tiles fill rows of itemsInRow; e.g. 8 tiles in 3 columns make 3 rows, the
            // last holding min(3, 8 - 6) = 2.
            int rows = Mathf.CeilToInt((float)visibleItems.Count / itemsInRow);

            for (int row = 0; row < rows; row++)
            {
                int count = Mathf.Min(itemsInRow, visibleItems.Count - row * itemsInRow);

                // Each row is offset by the row of the first visible item, so the recycled window
                // lands at its place in the full grid.
                float rowTop = (GetRow(recycling.FirstVisibleItem) + row) * (tileHeight + verticalSpacing);
                for (int col = 0; col < count; col++)
                {
                    visibleItems[row * itemsInRow + col].Position = pos + new Vector2(col * (tileWidth + horizontalSpacing), rowTop);
                }
            }

            // The grid's height follows the lowest tile bottom plus 80.
            Height = GetLowestItemBottom() + 80;
        }

        private void LayoutInfoButton()
        {
            if (infoButton == null)
            {
                return;
            }

            if (headerTitleLabel == null)
            {
                // Without a title label the button stays at the origin.
                infoButton.Position = Vector2.zero;
                return;
            }

            // Trimming first makes headerTitleLabel.Right the end of the text, so the button sits 16 units
            // after it.
            headerTitleLabel.TrimWidth();

            infoButton.Left = headerTitleLabel.Right + 16;
            infoButton.CenterY = headerTitleLabel.CenterY;
        }

        private TileContainerView CreateTile()
        {
            TileContainerView tile = Create<TileContainerView>(transform);
            tile.Margin = 0;
            tile.Size = tileSize;
            // Tiles call these delegates when needed, so they read the grid's current edit state
            // and selection.
            tile.EditMode = () => editMode;
            tile.EditModeSelected = (address) => editMode && editedTiles.Any(x => x.Address.Equals(address));
            // Selection changes are ignored outside edit mode; selecting adds a container once per
            // Address, and deselecting removes every entry with that Address.
            tile.OnSelected = (selected, container) =>
            {
                if (!editMode)
                {
                    return;
                }

                if (selected && !editedTiles.Any(x => x.Address.Equals(container.Address)))
                {
                    editedTiles.Add(container);
                }
                else if (!selected)
                {
                    editedTiles.RemoveAll(x => x.Address.Equals(container.Address));
                }
            };
            return tile;
        }

        private void SetTile(TileContainerView tile, int index)
        {
            // Binds only a tile already in the visible map at that index, and an index past the
            // loaded data binds null. E.g. index 7 with 3 columns gets column 1, row 2; with no
            // columns ColumnIndex takes the raw index and RowIndex is left unchanged.
            if (recycling.VisibleItems.ContainsKey(index))
            {
                var vt = recycling.VisibleItems[index];
                vt.Set(CurrentDataContainers.Count > index ? CurrentDataContainers[index] : null);
                int columns = Columns();
                if ( columns > 0 )
                {
                    vt.ColumnIndex = index % columns;
                    vt.RowIndex = index / columns;
                }
                else
                {
                    vt.ColumnIndex = index;
                }
            }
        }

        private void OnSizeChanged()
        {
            // The width can change the column count, so the preload count is worked out again.
            recycling.StartPreloading = Columns() * startPreloadingRows;
        }

        /// <summary>
        /// Columns that fit in HorizontalSpace. The last tile needs no trailing gap, so a leftover
        /// of a full tile width after the counted tiles and their gaps adds one more. E.g. width
        /// 948, tile 300, spacing 24: 948/324 gives 2, and 2*300+2*24 = 648 leaves 300, so the
        /// result is 3.
        /// </summary>
        private float GetRatio()
        {
            // Keeps the division below from using a zero or negative tile width.
            if (tileSize.x <= 0)
            {
                return 0;
            }

            float width = HorizontalSpace;
            float tileWidthWithSpacing = tileSize.x + horizontalSpacing;

            int count = (int)(width / tileWidthWithSpacing);
            if ((width - ((count * tileSize.x) + (count * horizontalSpacing)) >= tileSize.x))
            {
                count++;
            }
            return count;
        }

        public override bool HasNodes()
        {
            // Reports nodes even before any tile is visible; the navigation methods below return
            // early when GetNodes is empty.
            return true;
        }

        private List<List<Node>> GetNodes(UINavigation navigation)
        {
            var result = new List<List<Node>>();
            // Rows come from each tile's place in this filtered list, not from its data index;
            // tiles whose node is falsy are skipped, and rows left empty are dropped.
            var tiles = recycling.VisibleItems.Values.NotNull().Where(tile => tile.Active).ToList();
            for (int i = 0; i < tiles.Count; i++)
            {
                var tile = tiles[i];
                int row = GetRow(i);
                var node = navigation.Add(tile.SelectableComponent);
                if (node)
                {
                    while (result.Count <= row)
                    {
                        result.Add(new List<Node>());
                    }

                    result[row].Add(node);
                }
            }

            return result.NotNull().Where(r => r.Count > 0).ToList();
        }

        public override Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            var navBorders = base.GetBorderNodes(navigation);
            var nodes = GetNodes(navigation);
            // Check if empty
            if (nodes.Count == 0 || nodes[0].Count == 0)
            {
                return navBorders;
            }

            // Get start/end nodes
            var headerNode = infoButton != null ? navigation.Add(infoButton.ButtonComponent) : null;
            var startNode = headerNode ?? nodes[0][0];
            var endNode = nodes[0][^1];
            var bottomCenter = nodes.Last()[0];
            var topCenter = nodes[0][0];
            // Create border node lists
            var left = nodes.Select(row => row[0]).ToList();
            var top = nodes[0];

            return new Node.NavBox(startNode, endNode, bottomCenter, topCenter, null, null, null, null, navBorders, top, null, null, left);
        }

        public override void Navigation(UINavigation navigation, Node.NavBox surroundings)
        {
            var nodes = GetNodes(navigation);
            var allInner = nodes.SelectMany(list => list).ToList();
            // Check if empty
            if (nodes.Count == 0 || nodes[0].Count == 0)
            {
                return;
            }

            // Each tile first links to the nearest inner tiles in every direction; the border
            // links below then send edge tiles out to the surroundings.
            for (int row = 0; row < nodes.Count; row++)
            {
                for (int col = 0; col < nodes[row].Count; col++)
                {
                    // Set horizontal navigation
                    nodes[row][col].Left(allInner).Right(allInner).Up(allInner).Down(allInner);
                    // Set on border
                    if (col == 0)
                    {
                        nodes[row][col].Left(surroundings.LeftRect);
                    }
                    if (row == 0)
                    {
                        nodes[row][col].Up(surroundings.TopRect);
                    }
                    if (row >= nodes.Count - 1 || nodes[row + 1].Count <= col) // Last row (might not be completed, hence the check for the next item)
                    {
                        // E.g. rows of 3, 3 and 2 tiles: column 2 of the second row has no tile
                        // below it, so Down goes to the bottom border.
                        nodes[row][col].Down(surroundings.BottomRect);
                    }
                }
            }

            // The info button sits above the first tile, so the two are linked vertically and Up
            // from the button leaves the grid.
            if (infoButton != null)
            {
                var node = navigation.Add(infoButton.ButtonComponent);
                node.Down(nodes[0][0]);
                nodes[0][0].Up(node);
                node.Up(surroundings.Top);
            }
        }

        public override void OnPageReappeared()
        {
            // Only tiles that are visible now are told the page reappeared.
            recycling.VisibleItems.Values.ToList().ForEach(x => { x.OnPageReappeared(); });
        }

        private void UpdateTileSize(TileSizeType style)
        {
            // The size comes from the swim-lane sizing for the same style, so grid and lane tiles
            // share sizes.
            tileSize = SwimLaneView.GetTileSize(style);
            NeedsLayoutChildren = true;
        }
    }
}
