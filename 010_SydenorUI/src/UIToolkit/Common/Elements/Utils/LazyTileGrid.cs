/*
 * A wrap-flow grid that gives each view model a fixed-size slot element, but builds the real tile
 * only for slots that overlap the visible area of a root element, widened by a margin. Layout
 * changes, scrolling of the observed ScrollView, data changes and setting any layout property all
 * run GeometryChanged. It queues slots entering the area into tilesToLoad and unloads slots
 * leaving it at once. A timer started on attach then builds at most one queued tile every 30 ms.
 * data, items and sparseLoadedTiles are kept index-aligned, and SwapTiles reorders all three
 * together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils {
    [UxmlElement]
    public partial class LazyTileGrid : VisualElement, IOrderableTileOwner
    {
        public const string UssClassName = "lazy-tile-grid";
        public const string ItemClassName = UssClassName + "__item";
        /// <summary>
        /// An item carrying this class counts as not loaded, and GeometryChanged reads it as each
        /// slot's load state.
        /// </summary>
        public const string OutOfBoundsItemClassName = ItemClassName + "--out-of-bounds";
        public const string PlaceholderItemClassName = ItemClassName + "--placeholder";

        /// <summary>
        /// Element whose content size defines the visible area; when null, GetRoot supplies the
        /// screen root or the panel's visual tree.
        /// </summary>
        public VisualElement RelativeRoot {
            get;
            set;
        }

        public ScrollView ScrollViewToObserve {
            get => scrollViewToObserve;
            // Moves the scroll subscription from the old view to the new one, so only the current
            // scroller triggers GeometryChanged; the equality check keeps the same handler from
            // being added twice.
            set {
                if (scrollViewToObserve == value)
                    return;
                if (scrollViewToObserve != null)
                    scrollViewToObserve.verticalScroller.valueChanged -= OnScrollValueChanged;
                scrollViewToObserve = value;
                if (scrollViewToObserve != null)
                    scrollViewToObserve.verticalScroller.valueChanged += OnScrollValueChanged;
            }
        }

        public Action<Tile, BaseTileViewModel> OnTileLoaded {
            get;
            set;
        }
        
        /// <summary>
        /// Runs before a loaded tile's own click action, which only runs when this returns false;
        /// with no handler set, the null result is not false, so the original action is skipped.
        /// </summary>
        public Func<Tile, BaseTileViewModel, bool> OnTileClicked {
            get;
            set;
        }

        /// <summary>
        /// Builds a new list on each call from the non-null slots, in grid order.
        /// </summary>
        public List<Tile> LoadedTiles => sparseLoadedTiles.Where(t => t != null).ToList();
        
        /// <summary>
        /// The tile's slot index is also its data index, because the lists stay aligned; an
        /// unloaded or unknown tile gives null.
        /// </summary>
        public BaseTileViewModel GetViewModelForTile(Tile tile) {
            var index = sparseLoadedTiles.IndexOf(tile);
            if (index < 0 || data is null || index >= data.Count)
                return null;
            return data[index];
        }

        [UxmlAttribute]
        public TileSizeType TileSize {
            get => tileSize;
            set {
                if (tileSize == value)
                    return;
                tileSize = value;
                Reload();
            }
        }
        
        [UxmlAttribute]
        public Vector2 Spacing {
            get => spacing;
            set {
                if (spacing == value)
                    return;
                spacing = value;
                Reload();
            }
        }
        
        [UxmlAttribute]
        public int OverdrawMargin {
            get => overdrawMargin;
            set {
                if (overdrawMargin == value)
                    return;
                overdrawMargin = value;
                Reload();
            }
        }
        
        private TileSizeType tileSize = TileSizeType.Large;
        private Vector2 spacing = new Vector2(16f, 16f);
        private int overdrawMargin = 3;
        /// <summary>
        /// Null means no data; Reload then shows three placeholder slots.
        /// </summary>
        private List<BaseTileViewModel> data = null;
        private ScrollView scrollViewToObserve;
        
        /// <summary>
        /// One element per slot, in the same order as this element's children.
        /// </summary>
        private readonly List<VisualElement> items = new List<VisualElement>();
        /// <summary>
        /// Same length as items, holding the built tile of a slot or null while it is unloaded.
        /// </summary>
        private readonly List<Tile> sparseLoadedTiles = new List<Tile>();
        /// <summary>
        /// Slot indices waiting for UpdateTileLoad; a set, so a slot is queued at most once.
        /// </summary>
        private readonly HashSet<int> tilesToLoad = new HashSet<int>();
        
        public LazyTileGrid()
        {
            AddToClassList(UssClassName);
            
            style.flexDirection = FlexDirection.Row;
            style.flexWrap = Wrap.Wrap;

            style.marginRight = -30f;
            
            usageHints = UsageHints.DynamicTransform | UsageHints.GroupTransform;
            
            RegisterCallback<GeometryChangedEvent>(GeometryChanged);
            
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            // Handles an element that already has a panel, which will not receive the attach
            // event.
            if (panel != null)
                OnAttachToPanel(null);

            Reload();
        }
        
        public void ClearData() {
            data = null;
            Reload();
        }

        /// <summary>
        /// Copies the input into a new list, so AddData's AddRange never changes the caller's
        /// collection.
        /// </summary>
        public void SetData(IReadOnlyCollection<BaseTileViewModel> tileModels) {
            data = tileModels.ToList();
            Reload();
        }
        
        /// <summary>
        /// Appends slots for the new models only and keeps loaded tiles; with 10 slots and 5 new
        /// models, AdditiveReload creates items 10 to 14.
        /// </summary>
        public void AddData(IReadOnlyCollection<BaseTileViewModel> tileModels) {
            if (tileModels is null || tileModels.Count == 0)
                return;
            // With no current entries, a full SetData runs instead, which also removes the three
            // placeholder slots.
            if (data.IsNullOrEmpty()) {
                SetData(tileModels);
                return;
            }
            data.AddRange(tileModels);
            AdditiveReload();
        }
        
        public void RefreshActive() {
            GeometryChanged(null);
        }

        private void OnAttachToPanel(AttachToPanelEvent _) {
            // Spreads the cost of building tiles by loading one queued slot per 30 ms tick.
            schedule.Execute(UpdateTileLoad).Every(30);
            GeometryChanged(null);
        }
        
        /// <summary>
        /// Drops every child and all slot state, then rebuilds from data.
        /// </summary>
        private void Reload() {
            Clear();
            items.Clear();
            sparseLoadedTiles.Clear();
            tilesToLoad.Clear();
            
            if (data.IsNullOrEmpty()) {
                for (int i = 0; i < 3; i++) {
                    var item = CreateItem(i);
                    // The three placeholders fade out: opacity 1, 0.7 and 0.4.
                    item.style.opacity = 1f - (i * 0.3f);
                    item.focusable = false;

                    Add(item);
                    items.Add(item);
                    sparseLoadedTiles.Add(null);
                }
            } else {
                for (int i = 0; i < data.Count; i++) {
                    var item = CreateItem(i);
                    
                    Add(item);
                    items.Add(item);
                    sparseLoadedTiles.Add(null);
                }
            }
            // Runs now and again 100 ms later, because GeometryChanged does nothing until layout
            // has been computed.
            GeometryChanged(null);
            
            // After initial layout
            schedule.Execute(() => {
                GeometryChanged(null);
            }).ExecuteLater(100);
        }

        private void AdditiveReload() {
            for (int i = items.Count; i < data.Count; i++) {
                var item = CreateItem(i);
                
                Add(item);
                items.Add(item);
                sparseLoadedTiles.Add(null);
            }
            GeometryChanged(null);
        }
        
        /// <summary>
        /// Each new slot starts with both the placeholder and out-of-bounds classes, so
        /// GeometryChanged treats it as unloaded.
        /// </summary>
        private VisualElement CreateItem(int index) {
            var item = new VisualElement();
            item.AddToClassList(ItemClassName);
            item.AddToClassList(PlaceholderItemClassName);
            item.AddToClassList(OutOfBoundsItemClassName);
            item.name = $"Item-{index}";
            
            // A null view model is passed when there is no data, which is how placeholder slots
            // get their size.
            var size = Elements.Tiles.UitkTileAssets.GetTileSize(data?.ElementAtOrDefault(index), tileSize);
            
            item.style.flexShrink = 0f;
            item.style.width = size.x;
            item.style.height = size.y;
            item.style.marginRight = spacing.x;
            item.style.marginBottom = spacing.y;
            
            item.RegisterCallback<NavigationSubmitEvent>(e => {
                // Ignores submits that bubble up from inside the tile, so a click is sent once.
                if (e.target != item)
                    return;
                // Looks up the slot's current index, since SwapTiles can move it; an unloaded slot
                // does nothing.
                sparseLoadedTiles.ElementAtOrDefault(items.IndexOf(item))?.Click();
                e.StopPropagation();
            });

            item.focusable = true;
            
            return item;
        }

        private void OnScrollValueChanged(float _) {
            GeometryChanged(null);
        }
        
        private void GeometryChanged(GeometryChangedEvent _) {
            if (!this.IsLayouted())
                return;
            
            var root = RelativeRoot ?? GetRoot();
            // This element's content rect in root coordinates.
            var visibility = this.ChangeCoordinatesTo(root, contentRect);
            var rootSize = root.contentRect.size;
            // The root's area expressed in this element's coordinates, which item layouts also
            // use, widened by the margin. For example, scrolled so the grid's top is at y = -500
            // in the root, with a root height of 800 and a margin of 3, it spans y 497 to 1303.
            var surrounding = new Rect(-visibility.xMin - OverdrawMargin, -visibility.yMin - OverdrawMargin, rootSize.x + OverdrawMargin * 2, rootSize.y + OverdrawMargin * 2);
            
            for (var i = 0; i < items.Count; i++) {
                var layout = items[i].layout;
                var contained = layout.Overlaps(surrounding);
                
                var outOfBounds = items[i].ClassListContains(OutOfBoundsItemClassName);
                // Only state changes act. An unloaded slot that now overlaps is queued. A loaded
                // slot that no longer overlaps is unloaded at once and taken off the queue.
                if (outOfBounds && contained) {
                    // load and show item
                    tilesToLoad.Add(i);
                } else if (!outOfBounds && !contained) {
                    // unload and hide item
                    UnloadItem(i);
                    if (tilesToLoad.Contains(i))
                        tilesToLoad.Remove(i);
                }
            }
        }
        
        /// <summary>
        /// Loads one slot per tick; the order among queued slots follows HashSet enumeration, not
        /// grid order.
        /// </summary>
        private void UpdateTileLoad() {
            if (tilesToLoad.Count > 0) {
                var index = tilesToLoad.First();
                tilesToLoad.Remove(index);
                LoadItem(index);
            }
        }

        /// <summary>
        /// Both indices must be valid for items, data and sparseLoadedTiles, and data must be set.
        /// </summary>
        public void SwapTiles(int firstTileIndex, int secondTileIndex) {
            if (firstTileIndex == secondTileIndex)
                return;
            
            // Orders the pair so that firstIndex is less than secondIndex, which the reordering
            // below needs.
            var (firstIndex, secondIndex) = (Math.Min(firstTileIndex, secondTileIndex), Math.Max(firstTileIndex, secondTileIndex));
            var (first, second) = (items[firstIndex], items[secondIndex]);
            
            // Reset transforms
            first.transform.position = Vector3.zero;
            second.transform.position = Vector3.zero;

            // Calculate swap offset
            var (p1, p2) = (first.layout.position, second.layout.position);
            // The offset keeps each element drawn at its old spot after the swap moves it in the
            // layout. With first at (0,0) and second at (200,0), first gets (-200,0); after
            // relayout it sits at 200 but is still drawn at 0, then it slides.
            first.transform.position = new Vector3(p1.x - p2.x, p1.y - p2.y, 0f);
            second.transform.position = new Vector3(p2.x - p1.x, p2.y - p1.y, 0f);

            // Swap data, items and loaded tiles
            (data[firstIndex], data[secondIndex]) = (data[secondIndex], data[firstIndex]);
            (items[firstIndex], items[secondIndex]) = (items[secondIndex], items[firstIndex]);
            (sparseLoadedTiles[firstIndex], sparseLoadedTiles[secondIndex]) = (sparseLoadedTiles[secondIndex], sparseLoadedTiles[firstIndex]);
            // Moving the later element before the earlier one, then the earlier one after the
            // element now preceding its new slot, swaps their flow positions. This relies on
            // firstIndex being less than secondIndex.
            second.PlaceBehind(first);
            // For adjacent slots, items[secondIndex - 1] is now the element second, so first is
            // placed right after it.
            first.PlaceInFront(items[secondIndex - 1]);
            
            // Animate back
            AnimateTransformToZero(first);
            AnimateTransformToZero(second);
        }
        
        /// <summary>
        /// Eases the transform back to zero over 0.2 s of real time, using 1 - (1 - t)²; at t = 0.5
        /// the offset is a quarter of its start. userData holds the running animation so that the
        /// next call can pause it, and it replaces any other userData.
        /// </summary>
        private static void AnimateTransformToZero(VisualElement el) {
            // Kill old animation
            (el.userData as IVisualElementScheduledItem)?.Pause();

            Vector3 start = el.transform.position;
            float startTime = Time.realtimeSinceStartup;

            IVisualElementScheduledItem scheduledItem = null;
            
            scheduledItem = el.schedule.Execute(() => {
                float t = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / 0.2f);
                el.transform.position = Vector3.Lerp(start, Vector3.zero, 1f - (1f - t) * (1f - t));
                
                if (t >= 1f) {
                    // Done - kill animation and clear references
                    scheduledItem?.Pause();
                    el.userData = null;
                }
            }).Every(0);

            // Store reference for cancellation next time
            el.userData = scheduledItem;
        }
        
        private void LoadItem(int i) {
            var item = items[i];
            // Removed before the data check, so a slot with no view model also counts as loaded
            // and is not queued again.
            item.RemoveFromClassList(OutOfBoundsItemClassName);
            if (data is null || i >= data.Count)
                return;
            
            var vm = data![i];
            
            var tile = Elements.Tiles.UitkTileAssets.CreateFromViewModel(vm, tileSize);
            
            item.RemoveFromClassList(PlaceholderItemClassName);
            item.Add(tile.Root);
            
            sparseLoadedTiles[i] = tile;
            
            tile.SetForContainerPlacement();
            var tileOriginalAction = tile.ClickAction;
            
            // Wraps the tile's own click so OnTileClicked can handle the click first.
            tile.ClickAction = () => {
                if (this.OnTileClicked?.Invoke(tile, vm) is false)
                    tileOriginalAction?.Invoke();
            };
            
            OnTileLoaded?.Invoke(tile, vm);
        }

        /// <summary>
        /// Restores both classes and removes the tile, so the slot can be queued again when it
        /// comes back into view.
        /// </summary>
        private void UnloadItem(int i) {
            items[i].AddToClassList(OutOfBoundsItemClassName);
            items[i].AddToClassList(PlaceholderItemClassName);
            items[i].Clear();
            sparseLoadedTiles[i] = null;
        }
        
        /// <summary>
        /// Prefers the screen's root element and falls back to the panel's visual tree; returns
        /// null while detached.
        /// </summary>
        private VisualElement GetRoot() {
            if (panel == null)
                return null;
            
            var screen = UitkScreen.GetScreen(panel);
            return screen?.RootVisualElement ?? panel.visualTree;
        }
        
        Vector2Int IOrderableTileOwner.GetTilePosition(VisualElement tile) {
            var index = sparseLoadedTiles.IndexOf(sparseLoadedTiles.FirstOrDefault(x => x?.Root == tile));
            if (index < 0)
                return new Vector2Int(-1, -1);
            
            // Tile top-left in this element's coordinates, minus its padding.
            var pos = tile.ChangeCoordinatesTo(this, new Vector2(0f, 0f)) - new Vector2(resolvedStyle.paddingLeft, resolvedStyle.paddingTop);
            var size = tile.layout.size + new Vector2(tile.resolvedStyle.marginLeft + tile.resolvedStyle.marginRight, tile.resolvedStyle.marginTop + tile.resolvedStyle.marginBottom);
            
            // Divides by the cell pitch (size plus margins) and rounds. A 200×100 tile with 16
            // right and bottom margins has a 216×116 cell, so a position of (432, 116) gives (2,
            // 1).
            return new Vector2Int(Mathf.RoundToInt(pos.x / size.x), Mathf.RoundToInt(pos.y / size.y));
        }
    }
}
